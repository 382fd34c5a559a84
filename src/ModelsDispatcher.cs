/*
 * Shows one hangar vehicle model at a time and keeps the camouflage and decal each vehicle wears.
 * When no vehicle entries are loaded yet, it loads them from Resources and fills camoDict and
 * decalDict from each entry's installed consumables in slots 0 and 1. DisplayModel records the id
 * for each ViewType, hides the previous model, shows a cached or newly instantiated one, then
 * applies stored body art. Reaction turns UI and Store messages into display changes, try-on
 * previews, and commits or removals of body art keyed by the displayed vehicle id. Awake registers
 * the instance before Start subscribes it to the UI and Store senders.
 */
using UnityEngine;
using System.Collections.Generic;
using RENRELOR;

    public class ModelsDispatcher : MonoBehaviour, IModelsDispatcher
    {
        [SerializeField]
        private string pathToEntities = "Entities/HangarVehicles/Tanks";

        [SerializeField]
        private IModelEntity[] entities = new IModelEntity[0];

        [SerializeField]
        private bool debug;

        /// <summary>
        /// Last id from CamouflageSelected, reused by CamouflageType to try the same camouflage
        /// under another location; -1 until one is chosen.
        /// </summary>
        private int currentCamoID = -1;
        /// <summary>
        /// Last id from UnitHangarSelected; it is shown again in the Own view when the Shop window
        /// closes.
        /// </summary>
        private int currentModelID = -1;

        [SerializeField]
        private ViewType currentView;

        /// <summary>
        /// Id of the vehicle now shown; it is the key for committing or dropping body art in
        /// camoDict and decalDict.
        /// </summary>
        [SerializeField]
        private int currentID = -1;
        public IModel SelectedModel
        {
            get
            {
                return currentModel;
            }
        }

        /// <summary>
        /// Prefers the id stored for the current view and falls back to currentID only when that
        /// view has no entry yet.
        /// </summary>
        public int SelectedUnit
        {
            get
            {
                if (viewsDict.ContainsKey(currentView))
                {
                    return viewsDict[currentView];
                }
                return currentID;
            }
        }

        /// <summary>
        /// Null until the first DisplayModel; ConsumableDeath and the consumable store callback
        /// return early while it is null.
        /// </summary>
        private IModel currentModel;

        /// <summary>
        /// Last id requested for each view, written by ChangeDict on every DisplayModel and read
        /// when a view is re-entered or when id 0 is passed.
        /// </summary>
        private Dictionary<ViewType, int> viewsDict = new Dictionary<ViewType, int>();

        /// <summary>
        /// Instantiated models by vehicle id; a model is hidden with SetActive(false) when another
        /// is shown and reused later, not destroyed.
        /// </summary>
        private Dictionary<int, IModel> loadedModels = new Dictionary<int, IModel>();
        /// <summary>
        /// Installed camouflage and decal per vehicle id, seeded by LoadModelsInfo and applied to a
        /// model only when it has none of its own; entries are replaced on install and removed on
        /// sale or ConsumableDeath.
        /// </summary>
        private Dictionary<int, ICamouflage> camoDict = new Dictionary<int, ICamouflage>();
        private Dictionary<int, IDecal> decalDict = new Dictionary<int, IDecal>();

        /// <summary>
        /// True once entities holds at least one entry; if the Resources folder yields none, every
        /// DisplayModel loads again.
        /// </summary>
        private bool Loaded
        {
            get
            {
                return entities.Length > 0;
            }
        }

        #region IStatic implementation
        public bool IsEmpty
        {
            get
            {
                return false;
            }
        }

        public StaticType StaticType
        {
            get
            {
                return StaticType.ModelsDispatcher;
            }
        }

        /// <summary>
        /// Called from Awake so other components can find this instance through StaticContainer
        /// during their Start.
        /// </summary>
        public void SaveInstance()
        {
            StaticContainer.Set(StaticType, this);
        }

        public void DeleteInstance()
        {
            StaticContainer.Set(StaticType, null);
        }
        #endregion

        #region ISender implementation
        /// <summary>
        /// Setting the description renames the GameObject; reading it adds the prefix.
        /// </summary>
        public string Description
        {
            get
            {
                return "[ModelsDispatcher] " + name;
            }

            set
            {
                name = value;
            }
        }

        /// <summary>
        /// Created on first access so the list is usable even though the field starts null.
        /// </summary>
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

        private List<ISubscriber> subscribers = null;

        /// <summary>
        /// Duplicates are ignored, so a subscriber gets one Reaction per Event.
        /// </summary>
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

        /// <summary>
        /// Calls each subscriber's Reaction in list order with the same message and parameters.
        /// </summary>
        public void Event(Message message, params object[] _parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(message, _parameters);
            }
        }
        #endregion

        #region MonoBehaviour implementation

        private void Awake()
        {
            SaveInstance();
        }

        /// <summary>
        /// Subscribes to UI and Store messages, then shows the vehicle already selected in
        /// MainData, if any, in the Own view.
        /// </summary>
        private void Start()
        {
            StaticType.UI.Instance().AddSubscriber(this);
            StaticType.Store.Instance().AddSubscriber(this);
            if (debug)
            {
                Debug.LogErrorFormat(this, "{0} start!", name);
            }
            if (StaticType.MainData.Instance<IMainData>().SelectedHangarUnit != null)
            {
                DisplayModel(StaticType.MainData.Instance<IMainData>().SelectedHangarUnit.ID, ViewType.Own);
            }
        }
        #endregion

        #region ISubscriber implementation

        /// <summary>
        /// Loads all VehicleHangar assets under pathToEntities and, for each, stores the camouflage
        /// from slot 0 and the decal from slot 1 under the vehicle ID; an empty slot leaves no
        /// entry for that vehicle.
        /// </summary>
        private void LoadModelsInfo()
        {
            entities = Resources.LoadAll<VehicleHangar>(pathToEntities);
            for (int i = 0; i < entities.Length; i++)
            {
                VehicleHangar current = (VehicleHangar)entities[i];
                IConsumable camo = current.InstalledConsumables.GetBySlot(0);
                IConsumable decal = current.InstalledConsumables.GetBySlot(1);
                if (camo != null)
                {
                    // The stored value is the object MainData returns for the consumable ID; the
                    // as-cast stores null if that object does not implement ICamouflage (or IDecal
                    // below).
                    camo = (IConsumable)StaticContainer.MainData.GetCamouflageByID(camo.ID);
                    camoDict[current.ID] = camo as ICamouflage;
                }
                if (decal != null)
                {
                    decal = StaticContainer.MainData.GetDecalByID(decal.ID);
                    decalDict[current.ID] = decal as IDecal;
                }
            }
        }

        /// <summary>
        /// Commits the previewed camouflage or decal whose ID equals consID to the shown model and
        /// records it for currentID, so later displays restore it; camouflage is checked first, so
        /// at most one is committed per call, and an ID matching neither preview does nothing.
        /// </summary>
        private void InstallBodyArt(int consID)
        {
            if (currentModel.PreviewCamouflage != null && currentModel.PreviewCamouflage.ID == consID)
            {
                camoDict[currentID] = currentModel.PreviewCamouflage;
                currentModel.CurrentCamouflage = currentModel.PreviewCamouflage;
                currentModel.Refresh();
            }
            else if (currentModel.PreviewDecal != null && currentModel.PreviewDecal.ID == consID)
            {
                decalDict[currentID] = currentModel.PreviewDecal;
                currentModel.CurrentDecal = currentModel.PreviewDecal;
                currentModel.Refresh();
            }
        }
        /// <summary>
        /// Id -1 is logged and ignored; id 0 means the id last stored for view, which must already
        /// be in viewsDict or the indexer throws. The id is stored for view first, so a view change
        /// re-enters this method. Example: DisplayModel(6, TankTreePreview) while currentView is
        /// Own stores 6 for TankTreePreview, then OnChangeView sets currentView and calls
        /// DisplayModel(6, TankTreePreview), which shows the model; the outer call then resets
        /// try-ons and returns.
        /// </summary>
        private void DisplayModel(int id, ViewType view = ViewType.Own)
        {
            if(debug)
            {
                Debug.LogErrorFormat(this, "{0} try to display model: '{1}'; view: {2}", name, id, view);
            }
            if (id == -1)
            {
                Debug.LogError("O__o DisplayModel: " + id + ", " + view);
                return;
            }
            if (!Loaded)
            {
                LoadModelsInfo();
            }
            if (id == 0)
            {
                id = viewsDict[view];
            }
            ChangeDict(id, view);
            // OnChangeView is reached only when the view differs, and because ChangeDict has just
            // stored the id it always re-enters DisplayModel and returns true; the nested call
            // does the actual display.
            if (currentView != view && OnChangeView(view))
            {
                ResetBodyKit();
                return;
            }
            // Hidden rather than destroyed so loadedModels can show it again.
            if (currentModel != null)
            {
                currentModel.SetActive(false);
            }
            currentID = id;
            if (loadedModels.ContainsKey(id))
            {
                currentModel = loadedModels[id];
                currentModel.SetActive(true);
            }
            else
            {
                // The prefab path comes from the entity's ModelPath; id must match an entity in
                // entities, since GetEntity returns null otherwise.
                currentModel = Instantiate(Resources.Load<Model>("Armada2/HangarVehicles/" + GetEntity(id).ModelPath));
                loadedModels.Add(id, currentModel);
            }

            // Stored body art is applied only if the model wears none, so a cached model keeps
            // what it already has; applied camouflage is set to the Grass location.
            if (currentModel.CurrentCamouflage == null && camoDict.ContainsKey(id))
            {
                currentModel.CurrentCamouflage = camoDict[id];
                currentModel.CurrentCamouflage.CurrentType = FXLocation.Grass;
            }
            if (currentModel.CurrentDecal == null && decalDict.ContainsKey(id))
            {
                currentModel.CurrentDecal = decalDict[id];
            }
            ResetBodyKit();
        }

        /// <summary>
        /// Dereferences currentModel, so it must run only after DisplayModel has assigned one, as
        /// both of its call sites do.
        /// </summary>
        private void ResetBodyKit()
        {
            currentModel.TryOnCamouflage(-1, FXLocation.Grass);
            currentModel.TryOnDecal(-1);
        }

        private void ChangeDict(int id, ViewType view)
        {
            if (!viewsDict.ContainsKey(view))
            {
                viewsDict.Add(view, id);
            }
            else
            {
                viewsDict[view] = id;
            }
        }

        /// <summary>
        /// Returns true only when it has switched currentView and displayed the id stored for the
        /// new view; a view with no stored id still becomes currentView but returns false.
        /// </summary>
        private bool OnChangeView(ViewType view)
        {
            if (currentView == view)
            {
                return false;
            }
            currentView = view;
            if (viewsDict.ContainsKey(view))
            {
                DisplayModel(viewsDict[view], view);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns -1 for a view never displayed, the same value DisplayModel rejects.
        /// </summary>
        public int GetSelectedUnit(ViewType view)
        {
            if (viewsDict.ContainsKey(view))
            {
                return viewsDict[view];
            }
            return -1;
        }
        /// <summary>
        /// Linear search by ID; logs the id and current view and returns null when nothing matches.
        /// </summary>
        private IModelEntity GetEntity(int id)
        {
            for (int i = 0; i < entities.Length; i++)
            {
                if (entities[i].ID == id)
                {
                    return entities[i];
                }
            }
            Debug.LogError("Не найдена модель, id: " + id + ", mode: " + currentView);
            return null;
        }
        /// <summary>
        /// Maps a location index to FXLocation: 0 Grass, 1 Desert, 2 Winter, and anything else
        /// Common, so 7 gives Common.
        /// </summary>
        private FXLocation GetLocationType(int ndx)
        {
            switch (ndx)
            {
                case 0:
                    return FXLocation.Grass;
                case 1:
                    return FXLocation.Desert;
                case 2:
                    return FXLocation.Winter;
            }
            return FXLocation.Common;
        }

        public void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.SideSelected:
                    // Side index 0, 1 and 2 show fixed vehicle ids 1, 6 and 999 in the Own view;
                    // other indexes do nothing.
                    switch (parameters.Get<int>(0))
                    {
                        case 0:
                            DisplayModel(1, ViewType.Own);
                            break;
                        case 1:
                            DisplayModel(6, ViewType.Own);
                            break;
                        case 2:
                            DisplayModel(999, ViewType.Own);
                            break;
                    }
                    break;
                case Message.UnitHangarSelected:
                    // Kept so closing the Shop window can return to this vehicle.
                    currentModelID = parameters.Get<int>(0);
                    DisplayModel(currentModelID, parameters.Get<ViewType>(0));
                    break;
                case Message.CamouflageSelected:
                    // Kept so a later CamouflageType can try this camouflage again under another
                    // location.
                    currentCamoID = parameters.Get<int>(0);
                    currentModel.TryOnCamouflage(currentCamoID, FXLocation.Grass);
                    break;
                case Message.DecalSelected:
                    currentModel.TryOnDecal(parameters.Get<int>(0));
                    break;
                case Message.ConsumableDeath:
                    // temp is the consumable ID; if it is the shown model's camouflage that is
                    // cleared, otherwise the decal is checked, and the entry for currentID is
                    // removed so the next display does not restore it.
                    int temp = parameters.Get<int>(0);
                    if (currentModel == null)
                    {
                        return;
                    }
                    if (currentModel.CurrentCamouflage != null && currentModel.CurrentCamouflage.ID == temp)
                    {
                        camoDict.Remove(currentID);
                        currentModel.CurrentCamouflage = null;
                        currentModel.Refresh();
                    }
                    else if (currentModel.CurrentDecal != null && currentModel.CurrentDecal.ID == temp)
                    {
                        decalDict.Remove(currentID);
                        currentModel.CurrentDecal = null;
                        currentModel.Refresh();
                    }
                    break;
                case Message.CamouflageType:
                    // Uses the last CamouflageSelected id, or -1 if none was selected.
                    currentModel.TryOnCamouflage(currentCamoID, GetLocationType(parameters.Get<int>(0)));
                    break;
                case Message.TankTreePreview:
                    // The bool picks TankTreePreview when true and Own when false.
                    DisplayModel(parameters.Get<int>(0), parameters.Get<bool>(0) ? ViewType.TankTreePreview : ViewType.Own);
                    break;
                case Message.WindowClosed:
                    // Leaving the Shop shows the vehicle from the last UnitHangarSelected in the
                    // Own view; if none came yet, currentModelID is -1 and DisplayModel logs and
                    // returns.
                    if (parameters.Get<PSYWindow>(0) == PSYWindow.Shop)
                    {
                        DisplayModel(currentModelID, ViewType.Own);
                    }
                    break;
                case Message.StoreCallBack:
                    StoreActionType actionType = parameters.Get<StoreActionType>(0);
                    StoreItemType storeItemType = parameters.Get<StoreItemType>(0);
                    switch (storeItemType)
                    {
                        case StoreItemType.Consumable:
                            if (currentModel == null)
                            {
                                return;
                            }
                            // Each row's first int is a consumable ID; a missing table ends the
                            // reaction.
                            List<UniversalParams> table = parameters.Get<List<UniversalParams>>(0);
                            if (table == null)
                            {
                                return;
                            }
                            for (int i = 0; i < table.Count; i++)
                            {
                                int consumableID = table[i].Get<int>(0);
                                switch (actionType)
                                {
                                    // Buying and installing both commit the matching preview
                                    // through InstallBodyArt; selling clears the consumable from
                                    // the shown model the same way ConsumableDeath does.
                                    case StoreActionType.SuccessBuy:
                                        InstallBodyArt(consumableID);
                                        break;
                                    case StoreActionType.Install:
                                        InstallBodyArt(consumableID);
                                        break;
                                    case StoreActionType.SuccessSell:
                                        if (currentModel.CurrentCamouflage != null && currentModel.CurrentCamouflage.ID == consumableID)
                                        {
                                            camoDict.Remove(currentID);
                                            currentModel.CurrentCamouflage = null;
                                            currentModel.Refresh();
                                        }
                                        else if (currentModel.CurrentDecal != null && currentModel.CurrentDecal.ID == consumableID)
                                        {
                                            decalDict.Remove(currentID);
                                            currentModel.CurrentDecal = null;
                                            currentModel.Refresh();
                                        }
                                        break;
                                }
                            }
                            break;
                        case StoreItemType.Tank:
                            if (actionType == StoreActionType.SuccessSell)
                            {
                                // This int is used as the vehicle key: the vehicle's stored body
                                // art is dropped and its cached model is Reset, so a later display
                                // starts without it.
                                int consumableID = parameters.Get<int>(0);
                                camoDict.Remove(consumableID);
                                decalDict.Remove(consumableID);
                                IModel temporary = null;
                                loadedModels.TryGetValue(consumableID, out temporary);
                                if (temporary != null)
                                {
                                    loadedModels[consumableID].Reset();
                                }
                            }
                            break;
                    }
                    break;
            }
        }
        #endregion
        /// <summary>
        /// Clears the StaticContainer entry and stops receiving UI and Store messages.
        /// </summary>
        private void OnDestroy()
        {
            DeleteInstance();
            StaticContainer.Get(StaticType.UI).RemoveSubscriber(this);
            StaticContainer.Get(StaticType.Store).RemoveSubscriber(this);
        }
    }
