/*
 * Holds a unit's modules and finds them by ModuleType, creating a module whenever a requested type
 * is missing. Init binds the list to its unit, fills in five default modules when the list is
 * empty, and gives each module the unit's ID. Apply then adds each module's current level into the
 * unit's Settings, so Init must come before Apply.
 */
using UnityEngine;
using System.Collections.Generic;
using RENRELOR.UI;
using RENRELOR.Childs;

namespace RENRELOR {
    [System.Serializable]
    public class VehicleModules {

        [SerializeField]
        List<VehicleModule> modules = new List<VehicleModule>();

        IUnitHangar myVehicle;
        public IUnitHangar Vehicle { get { return myVehicle; } }
        public List<VehicleModule> Modules { get { return modules; } }

        /// <summary>
        /// Get module by type
        /// </summary>
        public VehicleModule this[ModuleType type] {
            // Returns the first module of the requested type. When none exists, a new module of
            // that type is appended and returned, so reading this indexer can grow the list.
            get {
                for (int i = 0; i < modules.Count; i++) {
                    if (modules[i].Type == type) {
                        return modules[i];
                    }
                }
                modules.Add(new VehicleModule(type));
                return modules[modules.Count - 1];
            }
        }

        public IUIModule[] GetUIArray() {
            // Always returns five entries in a fixed order, and adds any missing type through the
            // indexer. Modules added here have not gone through Init.
            var res = new IUIModule[5];
            res[0] = this[ModuleType.Cannon];
            res[1] = this[ModuleType.Reloader];
            res[2] = this[ModuleType.Armor];
            res[3] = this[ModuleType.Engine];
            res[4] = this[ModuleType.Tracks];
            return res;
        }

        public void Init(IUnitHangar veh) {

            myVehicle = veh;
            //если перемещали файлы в игре и они лежат в старых директориях - вылетают ошибки. 
            //Поэтому создадим перечень деталей заново
            if (modules.Count == 0) {
                modules.Add(new VehicleModule(ModuleType.Cannon));
                modules.Add(new VehicleModule(ModuleType.Reloader));
                modules.Add(new VehicleModule(ModuleType.Armor));
                modules.Add(new VehicleModule(ModuleType.Engine));
                modules.Add(new VehicleModule(ModuleType.Tracks));
            }

            for (int i = 0; i < modules.Count; i++) {
                // Every module gets the owning unit's ID, which it later uses to find that unit in
                // StaticContainer.MainData.
                modules[i].Init(Vehicle.ID);
            }
        }
        public void Apply() {
            // Logs an error and changes nothing when Init has not set the vehicle.
            if (myVehicle == null) {
                Debug.LogError("Apply(), myVehicle == null ");
                return;
            }

            for (int i = 0; i < modules.Count; i++) {
                modules[i].Apply(myVehicle.Settings);
            }
        }
    }
}
