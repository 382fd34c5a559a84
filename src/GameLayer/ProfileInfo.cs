/*
 * The player's profile: name, country, id, VIP and newbie flags, clan, the vehicles with double
 * experience, the state of each vehicle (VehicleUpgrades) and the selected vehicle. There is no game
 * server here: the profile is kept in a JSON file under Application.persistentDataPath, and a new
 * player starts from the profile shipped in Resources/GameData/profile.json.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MiniJSON;
using RENRELOR;
using UnityEngine;

public static class ProfileInfo
{
    /// <summary>
    /// A price as the data gives it: {"currency": CurrencyType, "value": amount}.
    /// </summary>
    [Serializable]
    public class Price
    {
        [SerializeField]
        private CurrencyValue value;

        public static Price FromDictionary(Dictionary<string, object> dict)
        {
            return new Price { value = dict.GetPrice() };
        }

        public CurrencyValue ToCurrencyValue()
        {
            return value.Clone();
        }
    }

    public class ClanInfo
    {
        public string Name;
    }

    private static readonly ModuleType[] Modules = { ModuleType.Cannon, ModuleType.Reloader, ModuleType.Armor, ModuleType.Engine, ModuleType.Tracks };

    private const string FileName = "ProfileInfo.json";
    private const string DefaultProfilePath = "GameData/profile.json";

    public static int playerId;

    public static string PlayerName = string.Empty;

    public static string CountryCode = string.Empty;

    public static bool IsNewbie;

    public static bool IsPlayerVip;

    public static bool isHideMyFlag;

    /// <summary>
    /// Null when the player is in no clan.
    /// </summary>
    public static ClanInfo Clan;

    public static List<int> doubleExpVehicles = new List<int>();

    public static Dictionary<int, VehicleUpgrades> vehicleUpgrades = new Dictionary<int, VehicleUpgrades>();

    /// <summary>
    /// The vehicle last selected in the hangar; -1 when none was.
    /// </summary>
    public static int selectedVehicleId = -1;

    private static string FilePath
    {
        get { return Path.Combine(Application.persistentDataPath, FileName); }
    }

    /// <summary>
    /// Reads the profile kept on this machine, or the shipped starting profile when there is none.
    /// </summary>
    public static void Load()
    {
        string text = File.Exists(FilePath) ? File.ReadAllText(FilePath) : GameData.ReadResource(DefaultProfilePath);

        FromDictionary(Json.Deserialize(text) as Dictionary<string, object>);
    }

    /// <summary>
    /// Keeps the profile on this machine, then calls back with an empty answer and true.
    /// </summary>
    public static void SaveToServer(Action<Http.Response, bool> callback)
    {
        File.WriteAllText(FilePath, Json.Serialize(ToDictionary()));

        if (callback != null)
        {
            callback(new Http.Response(200, "{}"), true);
        }
    }

    private static void FromDictionary(Dictionary<string, object> dict)
    {
        JsonPrefs prefs = new JsonPrefs(dict);

        playerId = prefs.ValueInt("playerId");
        PlayerName = ReadString(dict, "playerName");
        CountryCode = ReadString(dict, "countryCode");
        IsNewbie = prefs.ValueBool("isNewbie");
        IsPlayerVip = prefs.ValueBool("isPlayerVip");
        isHideMyFlag = prefs.ValueBool("isHideMyFlag");
        selectedVehicleId = prefs.ValueInt("selectedVehicleId", -1);

        Dictionary<string, object> clan = prefs.Contains("clan") ? prefs.ValueObjectDict("clan") : null;

        Clan = clan == null || clan.Count == 0 ? null : new ClanInfo { Name = ReadString(clan, "name") };

        doubleExpVehicles = new List<int>();

        foreach (object id in prefs.ValueObjectList("doubleExpVehicles"))
        {
            doubleExpVehicles.Add(Convert.ToInt32(id));
        }

        vehicleUpgrades = new Dictionary<int, VehicleUpgrades>();

        foreach (object item in prefs.ValueObjectList("vehicleUpgrades"))
        {
            Dictionary<string, object> vehicleDict = item as Dictionary<string, object>;
            JsonPrefs vehicle = new JsonPrefs(vehicleDict);
            VehicleUpgrades upgrades = new VehicleUpgrades();

            upgrades.Status = ReadEnum(vehicleDict, "status", Status.Bought);
            upgrades.awaitedModule = ReadEnum(vehicleDict, "awaitedModule", ModuleType.None);
            upgrades.moduleReadyTime = vehicle.ValueDouble("moduleReadyTime");
            upgrades.DecalId = vehicle.ValueInt("decalId", -1);
            upgrades.CamouflageId = vehicle.ValueInt("camouflageId", -1);

            JsonPrefs levels = new JsonPrefs(vehicle.ValueObjectDict("moduleLevels"));

            foreach (ModuleType module in Modules)
            {
                upgrades.ModuleLevels[module] = levels.ValueInt(module.ToString());
            }

            foreach (object owned in vehicle.ValueObjectList("ownedCamouflages"))
            {
                JsonPrefs pattern = new JsonPrefs(owned as Dictionary<string, object>);

                upgrades.OwnedCamouflages.Add(new PurchasedPattern { id = pattern.ValueInt("id"), Deathtime = pattern.ValueDouble("deathtime") });
            }

            foreach (object owned in vehicle.ValueObjectList("ownedDecals"))
            {
                JsonPrefs decal = new JsonPrefs(owned as Dictionary<string, object>);

                upgrades.OwnedDecals.Add(new PurchasedDecal { id = decal.ValueInt("id"), Deathtime = decal.ValueDouble("deathtime") });
            }

            vehicleUpgrades[vehicle.ValueInt("vehicleId")] = upgrades;
        }
    }

    private static Dictionary<string, object> ToDictionary()
    {
        List<object> vehicles = new List<object>();

        foreach (KeyValuePair<int, VehicleUpgrades> pair in vehicleUpgrades)
        {
            VehicleUpgrades upgrades = pair.Value;
            Dictionary<string, object> levels = new Dictionary<string, object>();
            List<object> camouflages = new List<object>();
            List<object> decals = new List<object>();

            foreach (KeyValuePair<ModuleType, int> level in upgrades.ModuleLevels)
            {
                levels[level.Key.ToString()] = level.Value;
            }

            foreach (PurchasedPattern pattern in upgrades.OwnedCamouflages)
            {
                camouflages.Add(new Dictionary<string, object> { { "id", pattern.id }, { "deathtime", pattern.Deathtime } });
            }

            foreach (PurchasedDecal decal in upgrades.OwnedDecals)
            {
                decals.Add(new Dictionary<string, object> { { "id", decal.id }, { "deathtime", decal.Deathtime } });
            }

            vehicles.Add(new Dictionary<string, object>
            {
                { "vehicleId", pair.Key },
                { "status", upgrades.Status.ToString() },
                { "moduleLevels", levels },
                { "awaitedModule", upgrades.awaitedModule.ToString() },
                { "moduleReadyTime", upgrades.moduleReadyTime },
                { "ownedCamouflages", camouflages },
                { "ownedDecals", decals },
                { "decalId", upgrades.DecalId },
                { "camouflageId", upgrades.CamouflageId }
            });
        }

        List<object> doubleExp = new List<object>();

        foreach (int id in doubleExpVehicles)
        {
            doubleExp.Add(id);
        }

        return new Dictionary<string, object>
        {
            { "playerId", playerId },
            { "playerName", PlayerName },
            { "countryCode", CountryCode },
            { "isNewbie", IsNewbie },
            { "isPlayerVip", IsPlayerVip },
            { "isHideMyFlag", isHideMyFlag },
            { "clan", Clan == null ? null : new Dictionary<string, object> { { "name", Clan.Name } } },
            { "doubleExpVehicles", doubleExp },
            { "selectedVehicleId", selectedVehicleId },
            { "vehicleUpgrades", vehicles }
        };
    }

    private static string ReadString(Dictionary<string, object> dict, string key)
    {
        object value;

        return dict != null && dict.TryGetValue(key, out value) && value != null ? value.ToString() : string.Empty;
    }

    /// <summary>
    /// An enum value given by name ("Bought") or by number.
    /// </summary>
    private static T ReadEnum<T>(Dictionary<string, object> dict, string key, T defaultValue) where T : struct
    {
        object value;
        T parsed;

        if (dict == null || !dict.TryGetValue(key, out value) || value == null)
        {
            return defaultValue;
        }

        if (value is string)
        {
            return Enum.TryParse((string)value, out parsed) ? parsed : defaultValue;
        }

        return (T)Enum.ToObject(typeof(T), Convert.ToInt32(value));
    }
}
