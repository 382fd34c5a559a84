/*
 * Holds one UI notification's state and the windows tied to it, with two modes chosen by its type.
 * For ItemSelected the state is worked out on demand from the selected hangar unit and a per-unit
 * warning list, and persistence stores one PlayerPrefs flag per owned unit. Every other type keeps
 * a single stored state, saved under a key built from the type name. Callers change state through
 * SetState or SetWarning and restore it with Load, which reuses SetState for the single-state
 * case.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

namespace RENRELOR
{
    [System.Serializable]
    public class Notification : INotification
    {
        [SerializeField]
        private NotificationType type;
        [SerializeField]
        private float floatValue;
        [SerializeField]
        private int intValue;
        
        /// <summary>
        /// Used only by types other than ItemSelected; ItemSelected reads and writes per-unit data
        /// instead.
        /// </summary>
        private NotificationState state;

        [SerializeField]
        private List<PSYWindow> uiWindowsShow = new List<PSYWindow>();
        [SerializeField]
        private List<PSYWindow> uiWindowsHide = new List<PSYWindow>();

        [SerializeField]
        private Clamper clamperValue = new Clamper(0.0f);
        
        private bool isDefaultState = true;
        /// <summary>
        /// Per-unit states written by SetState for ItemSelected and read back by GetStateByUnit;
        /// the State property does not consult this dictionary.
        /// </summary>
        private Dictionary<int, NotificationState> unitsDict = new Dictionary<int, NotificationState>();
        /// <summary>
        /// IDs of units flagged with a warning; SetWarning and Load both keep it free of
        /// duplicates.
        /// </summary>
        private List<int> unitsWarning = new List<int>();

        public NotificationType Type
        {
            get
            {
                return type;
            }
        }

        public NotificationState State
        {
            get
            {
                // For ItemSelected the checks run in priority order: no selected unit gives
                // Inactive, a warning flag wins over a pending module, and a unit with all modules
                // upgraded ends as Inactive. Example: a flagged unit that is also waiting on a
                // module reports Warning.
                switch (type)
                {
                    case NotificationType.ItemSelected:
                        IUnitHangar unit = StaticContainer.MainData.SelectedHangarUnit;
                        if (unit == null)
                            return NotificationState.Inactive;
                        if (WarningByUnit(unit.ID))
                            return NotificationState.Warning;
                        if (unit.WaitingModuleType != ModuleType.None)
                            return NotificationState.InProgress;
                        if (!StaticContainer.MainData.SelectedHangarUnit.FullModulesUpgrade)
                            return NotificationState.Default;
                        return NotificationState.Inactive;
                    default:
                        return state;
                }
            }
        }

        public float FloatValue
        {
            get
            {
                return floatValue;
            }
        }

        public int IntValue
        {
            get
            {
                return intValue;
            }
        }

        public float Progress
        {
            get
            {
                return clamperValue.Percent;
            }
        }

        public Clamper ClamperValue
        {
            get
            {
                return clamperValue;
            }
        }

        /// <summary>
        /// Returns the serialized list itself, so changes made by a caller affect this
        /// notification.
        /// </summary>
        public List<PSYWindow> UIWindowShow
        {
            get
            {
                return uiWindowsShow;
            }
        }

        public List<PSYWindow> UIWindowHide
        {
            get
            {
                return uiWindowsHide;
            }
        }

        /// <summary>
        /// Units never set through SetState read as Inactive.
        /// </summary>
        public NotificationState GetStateByUnit(int unitID)
        {
            if (!unitsDict.ContainsKey(unitID))
                return NotificationState.Inactive;
            else
                return unitsDict[unitID];
        }

        public void SetState(NotificationState val)
        {
            switch (type)
            {
                // Without a selected unit the call is ignored and nothing is stored.
                case NotificationType.ItemSelected:
                    if (StaticContainer.MainData.SelectedHangarUnit == null)
                        return;
                    int unitID = StaticContainer.MainData.SelectedHangarUnit.ID;
                    if (!unitsDict.ContainsKey(unitID))
                        unitsDict.Add(unitID, val);
                    unitsDict[unitID] = val;
                    break;
                default:
                    state = val;
                    break;
            }
        }

        /// <summary>
        /// Saves only when the list actually changes: flagging an already flagged ID or clearing an
        /// absent one writes nothing.
        /// </summary>
        public void SetWarning(int unitId, bool val)
        {
            if (unitsWarning.Contains(unitId))
                if (val)
                {
                    return;
                }
                else
                {
                    unitsWarning.Remove(unitId);
                    Save();
                    return;
                }
            if (val)
            {
                unitsWarning.Add(unitId);
                Save();
            }
        }

        private bool WarningByUnit(int unitId)
        {
            return unitsWarning.Contains(unitId);
        }
        
        public void SetFloat(float val)
        {
            floatValue = val;
        }

        public void SetClamper(Clamper val)
        {
            clamperValue = val;
        }

        public void Save()
        {
            switch (type)
            {
                case NotificationType.ItemSelected:
                    // Writes 1 or 0 for every owned unit, so unflagged units are overwritten with
                    // 0; unit 7 uses the key "Notification_Module_7".
                    for (int i = 0; i < StaticContainer.MainData.MyUnits.Count; i++)
                        PlayerPrefs.SetInt("Notification_Module_" + StaticContainer.MainData.MyUnits[i].ID,
                            WarningByUnit(StaticContainer.MainData.MyUnits[i].ID) ? 1 : 0);
                    break;
                default:
                    // The key uses the enum value's name, so renaming a NotificationType value
                    // leaves its earlier saved state unread.
                    PlayerPrefs.SetInt("Notification_" + Type, (int)State);
                    break;
            }
        }

        public void Load()
        {
            switch (type)
            {
                case NotificationType.ItemSelected:
                    for (int i = 0; i < StaticContainer.MainData.MyUnits.Count; i++)
                    {
                        int unitId = StaticContainer.MainData.MyUnits[i].ID;
                        // A missing key reads as 0, which clears any in-memory flag for that unit.
                        if (PlayerPrefs.GetInt("Notification_Module_" + unitId, 0) == 1)
                        {
                            if (!unitsWarning.Contains(unitId))
                                unitsWarning.Add(unitId);
                        }
                        else
                        {
                            unitsWarning.Remove(unitId);
                        }
                    }
                    break;
                default:
                    // A missing key yields the NotificationState whose numeric value is 0.
                    SetState((NotificationState)PlayerPrefs.GetInt("Notification_" + Type, 0));
                    break;
            }
        }
    }
}
