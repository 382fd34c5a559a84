/*
 * The in-game shop. It takes the player's purchases (BuyUnit, BuySlot, ChangeNick, BuyStickerKit,
 * the paid TaskUpdate, and the StoreAction of the selected vehicle for consumables and modules),
 * checks the balance (NotEnoughMoney with the shortfall) and the hangar slots, and asks the server
 * with the key of each action. On a successful answer it charges the profile, keeps the vehicle's
 * state in ProfileInfo and raises what the screens wait for (StoreCallBack, UnitBought,
 * SlotBought, TaskUpdate). The selected vehicle is its subscriber, and it listens to every vehicle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
    public class Store : MonoBehaviour, IStore
    {
        /// <summary>
        /// A request sent to the server and what to do when it is answered.
        /// </summary>
        private class Request
        {
            public DataKey key;
            public Action success;
            public Action fail;
        }

        private List<ISubscriber> subscribers;
        private readonly List<Request> requests = new List<Request>();
        private readonly List<IUnitHangar> listened = new List<IUnitHangar>();
        private int currentUnitID = -1;
        private IUnitHangar currentUnit;

        #region IStatic

        public bool IsEmpty
        {
            get { return false; }
        }

        public StaticType StaticType
        {
            get { return StaticType.Store; }
        }

        public void SaveInstance()
        {
            StaticContainer.Set(StaticType, this);
        }

        public void DeleteInstance()
        {
            StaticContainer.Set(StaticType, null);
        }

        #endregion

        #region ISender

        public string Description
        {
            get { return "[Store] " + name; }
            set { name = value; }
        }

        public List<ISubscriber> Subscribers
        {
            get
            {
                if (subscribers == null)
                {
                    subscribers = new List<ISubscriber>();
                }
                return subscribers;
            }
        }

        public void AddSubscriber(ISubscriber subscriber)
        {
            if (Subscribers.Contains(subscriber))
            {
                return;
            }
            Subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            Subscribers.Remove(subscriber);
        }

        public void Event(Message message, params object[] parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(message, parameters);
            }
        }

        #endregion

        #region IStore

        /// <summary>
        /// The selected vehicle; it is the store's subscriber, so the store's answers reach it.
        /// </summary>
        public int CurrentUnitID
        {
            get { return currentUnitID; }
            set
            {
                if (currentUnit != null)
                {
                    RemoveSubscriber(currentUnit);
                }
                currentUnitID = value;
                currentUnit = value < 0 ? null : StaticContainer.MainData.GetUnitHangar(value);
                if (currentUnit != null)
                {
                    AddSubscriber(currentUnit);
                }
            }
        }

        public int CurrentConsumableID { get; set; }

        public IUnitHangar CurrentUnit
        {
            get { return currentUnit; }
        }

        /// <summary>
        /// Tells the player that the price is short by the given value.
        /// </summary>
        public void NotEnoughMoney(CurrencyValue price)
        {
            Event(Message.LockUI, false);
            Event(Message.MessageBox, MessageBoxType.NotEnoughMoney, "UI_MB_NotEnoughMoney_Title", "UI_MB_NotEnoughMoney_Text", "UI_OK", "UI_Cancel", price);
        }

        #endregion

        #region ISubscriber

        public void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.DataInited:
                    ListenToUnits();
                    if (StaticContainer.MainData.SelectedHangarUnit != null)
                    {
                        CurrentUnitID = StaticContainer.MainData.SelectedHangarUnit.ID;
                    }
                    break;

                case Message.UnitHangarSelected:
                    {
                        ListenToUnits();
                        int id = parameters.Get<int>(0);
                        if (id < 0)
                        {
                            id = StaticContainer.Get<IModelsDispatcher>(StaticType.ModelsDispatcher).SelectedUnit;
                        }
                        if (id != currentUnitID)
                        {
                            CurrentUnitID = id;
                            Send(DataKey.SelectUnit, null, null, "unitId", id);
                        }
                    }
                    break;

                case Message.BuyUnit:
                    BuyUnit(parameters.Get<int>(0));
                    break;

                case Message.BuySlot:
                    BuySlot();
                    break;

                case Message.ChangeNick:
                    ChangeNick(parameters.Get<CurrencyValue>(0), parameters.Get<string>(0));
                    break;

                case Message.BuyStickerKit:
                    BuyStickerKit(parameters.Get<int>(0));
                    break;

                case Message.TaskUpdate:
                    if (!parameters.Get<bool>(0))
                    {
                        UpdateTask(parameters.Get<int>(0));
                    }
                    break;

                case Message.StoreAction:
                    switch (parameters.Get<StoreItemType>(0))
                    {
                        case StoreItemType.Consumable:
                            StoreConsumables(parameters.Get<StoreActionType>(0), parameters.Get<int>(0), parameters.Get<List<UniversalParams>>(0));
                            break;
                        case StoreItemType.Module:
                            StoreModule(parameters.Get<StoreActionType>(0), parameters.Get<int>(0), parameters.Get<List<UniversalParams>>(0));
                            break;
                    }
                    break;

                case Message.ModuleBought:
                    if (!parameters.Get<bool>(1))
                    {
                        SaveModule(parameters.Get<int>(0), parameters.Get<VehicleModule>(0));
                    }
                    break;

                case Message.DataResponse:
                    if (parameters.Get<DataType>(0) == DataType.Server)
                    {
                        Answer(parameters.Get<DataKey>(0), parameters.Get<bool>(0), parameters);
                    }
                    break;
            }
        }

        #endregion

        #region Vehicles

        private void BuyUnit(int id)
        {
            IUnitHangar unit = StaticContainer.MainData.GetUnitHangar(id);
            if (unit == null)
            {
                Event(Message.LockUI, false);
                return;
            }
            switch (unit.Status)
            {
                case Status.Unlocked:
                    Research(unit);
                    break;
                case Status.Examined:
                    Buy(unit);
                    break;
                case Status.Bought:
                    Sell(unit);
                    break;
                default:
                    Event(Message.LockUI, false);
                    break;
            }
        }

        /// <summary>
        /// Research with experience: the vehicle becomes Examined and the vehicles it leads to are
        /// unlocked when the server confirms them (UnlockVehicle).
        /// </summary>
        private void Research(IUnitHangar unit)
        {
            CurrencyValue price = unit.CurrentPrice.Clone();
            if (!CanPay(price))
            {
                return;
            }
            Send(DataKey.ResearchUnit, () =>
            {
                StaticContainer.Profile.ChangeBalance(price);
                unit.Research();
                SaveUnit(unit);
                Event(Message.UnitBought, (IUIUnit)unit);
            }, null, "unitId", unit.ID);
        }

        private void Buy(IUnitHangar unit)
        {
            if (StaticContainer.Profile.EmptySlots <= 0)
            {
                Event(Message.LockUI, false);
                Event(Message.MessageBox, MessageBoxType.UnitMax, "UI_MB_UnitMax_Title", "UI_MB_UnitMax_Text", "UI_OK");
                return;
            }
            IUIUnit offer = unit as IUIUnit;
            CurrencyValue price = (unit.SalePercent > 0 && offer != null && offer.SalePrice != null ? offer.SalePrice : unit.CurrentPrice).Clone();
            if (unit.SalePercent > 0 && (offer == null || offer.SalePrice == null))
            {
                // A vehicle offer without a bank product: the discounted price the bank lists.
                price.SetAmount((int)(price.Amount - price.Amount * unit.SalePercent));
            }
            if (!CanPay(price))
            {
                return;
            }
            Send(DataKey.BuyUnit, () =>
            {
                StaticContainer.Profile.ChangeBalance(price);
                unit.ChangeStatus(Status.Bought);
                SaveUnit(unit);
                Event(Message.StoreCallBack, StoreActionType.SuccessBuy, StoreItemType.Unit, unit.ID);
                Event(Message.UnitBought, (IUIUnit)unit);
                Event(Message.SlotBought);
            }, null, "unitId", unit.ID);
        }

        private void Sell(IUnitHangar unit)
        {
            CurrencyValue price = unit.SellPrice.Clone();
            Send(DataKey.SellUnit, () =>
            {
                StaticContainer.Profile.ChangeBalance(new CurrencyValue(price.Type, -price.Amount));
                unit.ChangeStatus(Status.Examined);
                SaveUnit(unit);
                Event(Message.StoreCallBack, StoreActionType.SuccessSell, StoreItemType.Tank, unit.ID);
                Event(Message.UnitBought, (IUIUnit)unit);
                Event(Message.SlotBought);
            }, null, "unitId", unit.ID);
        }

        /// <summary>
        /// The server confirmed the vehicles that a research opens.
        /// </summary>
        private void Unlock(Dictionary<string, object> request)
        {
            object ids;
            if (request == null || !request.TryGetValue("unitId", out ids) || !(ids is List<int>))
            {
                return;
            }
            foreach (int id in (List<int>)ids)
            {
                IUnitHangar unit = StaticContainer.MainData.GetUnitHangar(id);
                if (unit == null || unit.Status != Status.Locked)
                {
                    continue;
                }
                unit.Unlock();
                SaveUnit(unit);
                Event(Message.UnitBought, (IUIUnit)unit);
            }
        }

        private void BuySlot()
        {
            IProfile profile = StaticContainer.Profile;
            if (profile.HasMaxSlots)
            {
                return;
            }
            CurrencyValue price = profile.HangarSlotPrice.Clone();
            if (!CanPay(price))
            {
                return;
            }
            Send(DataKey.BuyHangarSlot, () =>
            {
                profile.ChangeBalance(price);
                Profile own = profile as Profile;
                if (own != null)
                {
                    own.AddHangarSlot();
                }
                Event(Message.SlotBought);
            }, null, "slot", profile.HangarSlots);
        }

        /// <summary>
        /// The vehicle's state kept in the profile: a vehicle the profile does not list yet gets its
        /// entry with its present module levels.
        /// </summary>
        public static VehicleUpgrades Upgrades(IUnitHangar unit)
        {
            VehicleUpgrades upgrades;
            if (!ProfileInfo.vehicleUpgrades.TryGetValue(unit.ID, out upgrades))
            {
                upgrades = new VehicleUpgrades();
                List<VehicleModule> modules = unit.Modules.Modules;
                for (int i = 0; i < modules.Count; i++)
                {
                    upgrades.ModuleLevels[modules[i].Type] = (int)modules[i].CurrentLevel.Current + 1;
                }
                ProfileInfo.vehicleUpgrades[unit.ID] = upgrades;
            }
            return upgrades;
        }

        public static void SaveUnit(IUnitHangar unit)
        {
            Upgrades(unit).Status = unit.Status;
            ProfileInfo.SaveToServer(null);
        }

        private void ListenToUnits()
        {
            IUnitHangar[] units = StaticContainer.MainData.HangarUnits;
            if (units == null)
            {
                return;
            }
            for (int i = 0; i < units.Length; i++)
            {
                if (!listened.Contains(units[i]))
                {
                    units[i].AddSubscriber(this);
                    listened.Add(units[i]);
                }
            }
        }

        #endregion

        #region Modules

        /// <summary>
        /// A module upgrade (Buy) starts the delivery, a boost (Boost) ends it at once.
        /// </summary>
        private void StoreModule(StoreActionType action, int unitID, List<UniversalParams> parameters)
        {
            IUnitHangar unit = StaticContainer.MainData.GetUnitHangar(unitID);
            if (unit == null || parameters == null || parameters.Count == 0)
            {
                return;
            }
            if (unitID != currentUnitID)
            {
                CurrentUnitID = unitID;
            }
            ModuleType type = parameters[0].Get<ModuleType>(0);
            VehicleModule module = unit.Modules[type];
            CurrencyValue price = module.CurrentPrice.Clone();
            bool boost = action == StoreActionType.Boost;
            if (!CanPay(price))
            {
                Event(Message.StoreCallBack, StoreActionType.BuyFail, StoreItemType.Module, type, unitID);
                return;
            }
            Dictionary<string, int> request = new Dictionary<string, int>();
            request["unitId"] = unitID;
            request["module"] = (int)type;
            Send(boost ? DataKey.BoostModule : DataKey.UpgradeModule, () =>
            {
                StaticContainer.Profile.ChangeBalance(price);
                VehicleUpgrades upgrades = Upgrades(unit);
                upgrades.awaitedModule = boost ? ModuleType.None : type;
                upgrades.moduleReadyTime = boost ? 0d : GameData.CurrentTimeStamp + module.NextLevel.UpgradeTime.Current;
                ProfileInfo.SaveToServer(null);
                if (boost)
                {
                    // The server's answer to a boost raises the level; VehicleModule.Boost then ends the delivery.
                    module.LevelUp();
                }
                Event(Message.StoreCallBack, boost ? StoreActionType.SuccessBoost : StoreActionType.SuccessBuy, StoreItemType.Module, type, unitID);
            }, () =>
            {
                Event(Message.StoreCallBack, StoreActionType.BuyFail, StoreItemType.Module, type, unitID);
            }, request);
        }

        /// <summary>
        /// A finished upgrade: the module's level is kept in the profile.
        /// </summary>
        private void SaveModule(int unitID, VehicleModule module)
        {
            IUnitHangar unit = StaticContainer.MainData.GetUnitHangar(unitID);
            if (unit == null || module == null)
            {
                return;
            }
            VehicleUpgrades upgrades = Upgrades(unit);
            upgrades.ModuleLevels[module.Type] = (int)module.CurrentLevel.Current + 1;
            if (upgrades.awaitedModule == module.Type)
            {
                upgrades.awaitedModule = ModuleType.None;
            }
            ProfileInfo.SaveToServer(null);
        }

        #endregion

        #region Consumables

        /// <summary>
        /// Each entry is (consumable id, slot id, count): a positive count buys, a negative one sells
        /// and Install puts a bought one in its slot.
        /// </summary>
        private void StoreConsumables(StoreActionType action, int unitID, List<UniversalParams> parameters)
        {
            IUnitHangar unit = StaticContainer.MainData.GetUnitHangar(unitID);
            if (unit == null || parameters == null || parameters.Count == 0)
            {
                return;
            }
            if (unitID != currentUnitID)
            {
                CurrentUnitID = unitID;
            }
            IConsumableEntity first = StaticContainer.MainData.GetConsumableByID(parameters[0].Get<int>(0));
            if (first == null)
            {
                return;
            }
            List<Dictionary<string, object>> json = new List<Dictionary<string, object>>();
            for (int i = 0; i < parameters.Count; i++)
            {
                Dictionary<string, object> item = new Dictionary<string, object>();
                foreach (KeyValuePair<string, int> pair in parameters[i].ToConsumableJson())
                {
                    item[pair.Key] = pair.Value;
                }
                json.Add(item);
            }
            Dictionary<string, string> request = new Dictionary<string, string>();
            request["unitId"] = unitID.ToString();
            request["json"] = ExtensionMethods.Serialize(json);

            if (action == StoreActionType.Install)
            {
                DataKey installKey = first.SlotType == ConsumableSlotType.Camouflages ? DataKey.InstallCamouflage
                    : first.SlotType == ConsumableSlotType.Decals ? DataKey.InstallDecal : DataKey.InstallConsumable;
                Send(installKey, () =>
                {
                    SaveConsumables(unit, parameters, StoreActionType.Install);
                    Event(Message.StoreCallBack, StoreActionType.Install, StoreItemType.Consumable, unitID, parameters);
                }, null, request);
                return;
            }

            bool sell = parameters.TrueForAll(p => p.Get<int>(2) < 0);
            List<CurrencyValue> prices = new List<CurrencyValue>();
            for (int i = 0; i < parameters.Count; i++)
            {
                int count = parameters[i].Get<int>(2);
                IConsumableEntity entity = StaticContainer.MainData.GetConsumableByID(parameters[i].Get<int>(0));
                if (entity == null || count == 0)
                {
                    continue;
                }
                CurrencyValue price = entity.GetPrice(unitID, count < 0);
                AddPrice(prices, new CurrencyValue(price.Type, price.Amount * count));
            }
            for (int i = 0; i < prices.Count; i++)
            {
                if (prices[i].Amount > 0 && !CanPay(prices[i]))
                {
                    Event(Message.StoreCallBack, StoreActionType.BuyFail, StoreItemType.Consumable, unitID, parameters);
                    return;
                }
            }
            StoreActionType success = sell ? StoreActionType.SuccessSell : StoreActionType.SuccessBuy;
            Send(sell ? DataKey.SellConsumable : first.DataKey, () =>
            {
                for (int i = 0; i < prices.Count; i++)
                {
                    StaticContainer.Profile.ChangeBalance(prices[i]);
                }
                SaveConsumables(unit, parameters, success);
                Event(Message.StoreCallBack, success, StoreItemType.Consumable, unitID, parameters);
            }, () =>
            {
                Event(Message.StoreCallBack, StoreActionType.BuyFail, StoreItemType.Consumable, unitID, parameters);
            }, request);
        }

        /// <summary>
        /// Camouflages and decals are kept in the profile: the ones bought, with the time they run
        /// out, and the one installed.
        /// </summary>
        private static void SaveConsumables(IUnitHangar unit, List<UniversalParams> parameters, StoreActionType action)
        {
            bool changed = false;
            for (int i = 0; i < parameters.Count; i++)
            {
                IConsumableEntity entity = StaticContainer.MainData.GetConsumableByID(parameters[i].Get<int>(0));
                if (entity == null || (entity.SlotType != ConsumableSlotType.Camouflages && entity.SlotType != ConsumableSlotType.Decals))
                {
                    continue;
                }
                bool camouflage = entity.SlotType == ConsumableSlotType.Camouflages;
                VehicleUpgrades upgrades = Upgrades(unit);
                int count = parameters[i].Get<int>(2);
                double deathtime = GameData.CurrentTimeStamp + entity.LifeTime;
                changed = true;
                switch (action)
                {
                    case StoreActionType.SuccessBuy:
                        if (camouflage)
                        {
                            upgrades.OwnedCamouflages.RemoveAll(x => x.id == entity.ID);
                            upgrades.OwnedCamouflages.Add(new PurchasedPattern { id = entity.ID, Deathtime = deathtime });
                            upgrades.CamouflageId = entity.ID;
                        }
                        else
                        {
                            upgrades.OwnedDecals.RemoveAll(x => x.id == entity.ID);
                            upgrades.OwnedDecals.Add(new PurchasedDecal { id = entity.ID, Deathtime = deathtime });
                            upgrades.DecalId = entity.ID;
                        }
                        break;
                    case StoreActionType.SuccessSell:
                        if (camouflage)
                        {
                            upgrades.OwnedCamouflages.RemoveAll(x => x.id == entity.ID);
                            upgrades.CamouflageId = upgrades.CamouflageId == entity.ID ? -1 : upgrades.CamouflageId;
                        }
                        else
                        {
                            upgrades.OwnedDecals.RemoveAll(x => x.id == entity.ID);
                            upgrades.DecalId = upgrades.DecalId == entity.ID ? -1 : upgrades.DecalId;
                        }
                        break;
                    case StoreActionType.Install:
                        if (camouflage)
                        {
                            upgrades.CamouflageId = count == 0 ? entity.ID : upgrades.CamouflageId;
                        }
                        else
                        {
                            upgrades.DecalId = count == 0 ? entity.ID : upgrades.DecalId;
                        }
                        break;
                }
            }
            if (changed)
            {
                ProfileInfo.SaveToServer(null);
            }
        }

        private static void AddPrice(List<CurrencyValue> prices, CurrencyValue price)
        {
            for (int i = 0; i < prices.Count; i++)
            {
                if (prices[i].Type == price.Type)
                {
                    prices[i].ChangeAmount(price.Amount);
                    return;
                }
            }
            prices.Add(price);
        }

        #endregion

        #region Other purchases

        private void ChangeNick(CurrencyValue price, string nickname)
        {
            if (!Profile.IsValidNickname(nickname))
            {
                Event(Message.MessageBox, MessageBoxType.Notification, "UI_MB_IncorrectNickTitle", "UI_MB_IncorrectNickText", "UI_Ok");
                return;
            }
            price = price == null ? null : price.Clone();
            if (price != null && !CanPay(price))
            {
                return;
            }
            Send(DataKey.ChangeNickName, () =>
            {
                StaticContainer.Profile.ChangeBalance(price);
            }, null, "nickName", nickname);
        }

        /// <summary>
        /// A paid replacement of a task: on success the task manager gets the paid TaskUpdate.
        /// </summary>
        private void UpdateTask(int taskID)
        {
            ITaskManager tasks = StaticContainer.Get<ITaskManager>(StaticType.TaskManager);
            if (tasks == null)
            {
                return;
            }
            CurrencyValue price = tasks.TaskUpdatePrice.Clone();
            if (!CanPay(price))
            {
                return;
            }
            Send(DataKey.TaskUpdate, () =>
            {
                StaticContainer.Profile.ChangeBalance(price);
                Event(Message.TaskUpdate, taskID, true);
            }, null, "taskId", taskID);
        }

        /// <summary>
        /// Only the balance is checked: the game names no server key for sticker kits, and a kit's
        /// status is data it cannot change.
        /// </summary>
        private void BuyStickerKit(int index)
        {
            IChatController chat = StaticContainer.Get<IChatController>(StaticType.ChatController);
            if (chat == null || chat.SmileKits == null || index < 0 || index >= chat.SmileKits.Length)
            {
                return;
            }
            if (CanPay(chat.SmileKits[index].Price))
            {
                Debug.LogWarning(Description + " sticker kit " + chat.SmileKits[index].ID + " cannot be bought: no server key for it.");
            }
        }

        #endregion

        #region Server

        /// <summary>
        /// True when the balance covers the price; otherwise the player is told the shortfall.
        /// </summary>
        private bool CanPay(CurrencyValue price)
        {
            Currency balance = StaticContainer.Profile.Balance;
            if (price == null || price.Amount <= 0 || balance.Enough(price))
            {
                return true;
            }
            CurrencyValue shortfall = price.Clone();
            shortfall.SetAmount(price.Amount - balance[price.Type].Amount);
            NotEnoughMoney(shortfall);
            return false;
        }

        private void Send(DataKey key, Action success, Action fail, params object[] parameters)
        {
            if (success != null || fail != null)
            {
                requests.Add(new Request { key = key, success = success, fail = fail });
            }
            object[] request = new object[parameters.Length + 2];
            request[0] = DataType.Server;
            request[1] = key;
            Array.Copy(parameters, 0, request, 2, parameters.Length);
            StaticContainer.Get(StaticType.DataHandler).Reaction(Message.DataRequest, request);
        }

        private void Answer(DataKey key, bool ok, object[] parameters)
        {
            if (key == DataKey.UnlockVehicle)
            {
                if (ok)
                {
                    Unlock(parameters.Get<Dictionary<string, object>>(0));
                }
                return;
            }
            int index = requests.FindIndex(x => x.key == key);
            if (index < 0)
            {
                return;
            }
            Request request = requests[index];
            requests.RemoveAt(index);
            Event(Message.LockUI, false);
            Action action = ok ? request.success : request.fail;
            if (action != null)
            {
                action();
            }
        }

        #endregion

        private void Awake()
        {
            DontDestroyOnLoad(this);
            SaveInstance();
        }

        private void Start()
        {
            ExtensionMethods.AddSubscriber(StaticType.UI, this);
            ExtensionMethods.AddSubscriber(StaticType.DataHandler, this);
            AddSubscriber(ExtensionMethods.Instance(StaticType.UI));
        }

        private void OnDestroy()
        {
            for (int i = 0; i < listened.Count; i++)
            {
                listened[i].RemoveSubscriber(this);
            }
            ExtensionMethods.RemoveSubscriber(StaticType.UI, this);
            ExtensionMethods.RemoveSubscriber(StaticType.DataHandler, this);
            DeleteInstance();
        }
    }
}
