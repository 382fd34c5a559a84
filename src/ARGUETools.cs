/*
 * Helpers the game's windows share: prices as text and icons, sprites by name, UI sounds, the
 * cursor, the controls a tutorial step points at, and data requests sent from a window.
 * Sprites come from Resources: LoadSprite(name) from "UI/Sprites/Common/Q2/", LoadSprite(folder,
 * name) from "UI/Sprites/<folder>/", LoadResourceSprite(folder, name) from "UI/Textures/<folder>/".
 * A sprite that is not there is a blank placeholder carrying its name, except for TryGetSprite, which
 * reports whether the art is there (blank placeholder files under Resources/UI/Sprites stand for the art
 * it is asked about: the chat's stickers and the Money_<currency> icons; a chat text is not art).
 */
using System.Collections.Generic;
using RENRELOR;
using UnityEngine;

public static class ARGUETools
{
    private const string SpritesRoot = "UI/Sprites/";
    private const string CommonFolder = "Common/Q2";
    private const string TexturesRoot = "UI/Textures/";

    private static readonly Dictionary<string, Sprite> placeholders = new Dictionary<string, Sprite>();

    #region Prices

    public static string CurrencyFormat(float value, bool separator = true)
    {
        return PSYTools.CurrencyFormat(value, separator);
    }

    public static Sprite GetPriceIcon(CurrencyType type)
    {
        return LoadSprite("Money", "Money_" + type);
    }

    /// <summary>An icon is the price's currency or the given sprite; the text is the amount, or the localized text when there is no price.</summary>
    public static void ShowPriceInfo(PSYWidget icon, PSYWidget value, object price, string text)
    {
        CurrencyValue currency = price as CurrencyValue;
        if (currency != null)
        {
            icon.Set(GetPriceIcon(currency.Type));
            value.Set(CurrencyFormat(currency.Amount), false);
            return;
        }
        icon.Set(price as Sprite);
        value.Set(text);
    }

    #endregion Prices

    #region Sprites

    /// <summary>A blank sprite, for an icon with nothing to show.</summary>
    public static Sprite EmptySprite
    {
        get { return Placeholder("EmptySprite"); }
    }

    public static Sprite LoadSprite(string name, bool silent = false)
    {
        return LoadSprite(CommonFolder, name, silent);
    }

    public static Sprite LoadSprite(string folder, string name, bool silent = false)
    {
        bool found;
        Sprite sprite = LoadSprite(folder, name, out found);
        if (!found && !silent)
        {
            Debug.LogWarning("Sprite not found: " + folder + "/" + name);
        }
        return sprite;
    }

    public static Sprite LoadSprite(string folder, string name, out bool found)
    {
        Sprite sprite = Resources.Load<Sprite>(SpritesRoot + folder + "/" + name);
        found = sprite != null;
        return found ? sprite : Placeholder(name);
    }

    public static Sprite LoadResourceSprite(string folder, string name)
    {
        Sprite sprite = Resources.Load<Sprite>(TexturesRoot + (string.IsNullOrEmpty(folder) ? string.Empty : folder + "/") + name);
        return sprite != null ? sprite : Placeholder(name);
    }

    /// <summary>True only when the art is there (in the common folder).</summary>
    public static bool TryGetSprite(string name, out Sprite sprite, bool silent = true)
    {
        sprite = Resources.Load<Sprite>(SpritesRoot + CommonFolder + "/" + name);
        if (sprite == null && !silent)
        {
            Debug.LogWarning("Sprite not found: " + name);
        }
        return sprite != null;
    }

    private static Sprite Placeholder(string name)
    {
        Sprite sprite;
        if (!placeholders.TryGetValue(name ?? string.Empty, out sprite) || sprite == null)
        {
            sprite = new Sprite();
            sprite.name = name ?? string.Empty;
            placeholders[sprite.name] = sprite;
        }
        return sprite;
    }

    #endregion Sprites

    #region Windows

    public static void PlaySound(int sound)
    {
        PSYGUI.Event(PSYEvent.SoundRequestUI, PSYTools.ToParam(sound));
    }

    public static void EnableCursor(bool enable)
    {
        PSYGUI.Event(PSYEvent.EnableCursor, PSYParams.New(enable));
    }

    /// <summary>A request from a window (DataKey, DataType.UI and its values): the UI passes it on as Message.DataRequest.</summary>
    public static void DataRequest(params object[] parameters)
    {
        PSYGUI.Event(PSYEvent.DataRequest, PSYParams.New(parameters));
    }

    /// <summary>The active controls that a tutorial step points at.</summary>
    public static List<ARController> GetTutorialController(int tutorialID)
    {
        List<ARController> found = new List<ARController>();
        foreach (ARController controller in Object.FindObjectsOfType<ARController>())
        {
            if (controller.tutorialID == tutorialID)
            {
                found.Add(controller);
            }
        }
        return found;
    }

    #endregion Windows
}
