/*
 * MonoBehaviour holding the hangar or battle state that ARGUEStatic reads: the current unit, the
 * inspected template module and its parameters, the module equipped in the current slot, the
 * unit's modules, the players and the per-window indicators. Each setter stores the new value and
 * writes a Model-source debug log line. Start registers this component through
 * ARGUEStatic.SetData, and OnDestroy passes null to it, so the data is registered only while this
 * object lives.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
    // @see ARGUEStatic class for more info
    public class ARGUEHangarData : MonoBehaviour
    {
        public bool isBattle;       // Is this a battle or a hangar 
        
        #region Properties implementation for ARGUEStatic
        
        // Current unit in a hangar

        private IUIUnit _CurrentUnit;
        
        public IUIUnit CurrentUnit
        {
            get { return _CurrentUnit; }
            set
            {
                // Reassigning the same unit returns before logging; a different value must be
                // non-null because its ID and Name are read for the log.
                if (_CurrentUnit == value) return;
                
                _CurrentUnit = value;
                
                PSYDebug.Log(PSYDebug.Source.Model, "CurrentUnit set to {0} {1}", value.ID, value.Name);
            }
        }
        
        // Aka Current module in module's inspection mode

        private IUIConsumable _CurrentTemplateConsumable;

        public IUIConsumable CurrentTemplateConsumable
        {
            get { return _CurrentTemplateConsumable; }
            set
            {
                _CurrentTemplateConsumable = value;

                // Unlike the unit setter, this assigns and logs even when the value is unchanged,
                // and the value must be non-null since its Name is read.
                PSYDebug.Log(PSYDebug.Source.Model, "CurrentTemplateConsumable set to {0}", value.Name);
            }
        }

        // Parameters of the current module in module's inspection mode
        
        private List<IUIParameter> _CTCParameters;

        public List<IUIParameter> CTCParameters
        {
            get { return _CTCParameters; }
            set
            {
                _CTCParameters = value;

                PSYDebug.Log(PSYDebug.Source.Model, "CTCParameters count {0}", value.Count);
            }
        }
        
        // Installed unit module equipped in current slot

        private IUIConsumable _CurrentUnitConsumable;

        public IUIConsumable CurrentUnitConsumable
        {
            get { return _CurrentUnitConsumable; }
            set
            {
                _CurrentUnitConsumable = value;

                // The only setter here that accepts null, logging NULL in place of a name.
                PSYDebug.Log(PSYDebug.Source.Model, "CurrentUnitConsumable set to {0}", value != null ? value.Name : "NULL");
            }
        }
            
        // Modules in current unit    

        private IUIConsumable[] _UnitConsumables;
        
        public IUIConsumable[] UnitConsumables
        {
            get { return _UnitConsumables; }
            set
            {
                _UnitConsumables = value;

                PSYDebug.Log(PSYDebug.Source.Model, "Received {0} UnitConsumables", value.Length);
            }
        }

        // All in-game players

        private List<IUIPlayer> _Players = new List<IUIPlayer>();
        
        public List<IUIPlayer> Players
        {
            get { return _Players; }
            set
            {
                _Players = value;

                PSYDebug.Log(PSYDebug.Source.Model, "Received {0} Players", value.Count);
            }
        }

        /// <summary>
        /// Keyed by window; it starts empty, and the setter replaces the whole map without logging.
        /// </summary>
        private Dictionary<PSYWindow, List<IIndicator>> unitIndicators = new Dictionary<PSYWindow, List<IIndicator>>();
        public Dictionary<PSYWindow, List<IIndicator>> UnitIndicators
        {
            get { return unitIndicators; }
            set { unitIndicators = value; }
        }

        #endregion

        private void Start() // Sets on start if is attached to a gameobject
        {
            ARGUEStatic.SetData(this);
        }

        private void OnDestroy() // Unsets on destroy
        {
            ARGUEStatic.SetData(null);
        }
    }
}
