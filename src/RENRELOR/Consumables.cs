/*
 * A collection of consumables indexed two ways: by consumable ID in Dict and by slot number in
 * SlotsDict, both created lazily on first access. The constructors fill Dict from the input and
 * add a slot entry only for slotted items whose slot is still free, so the first item listed keeps
 * the slot. AddBySlot and RemoveBySlot keep the two maps in step. GetList, GetArray and the
 * type-filtered queries read only Dict, so their order follows dictionary enumeration. Init
 * re-slots every battle consumable and sets its owning vehicle.
 */
namespace RENRELOR
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using UnityEngine;

    [Serializable]
    public class Consumables
    {
        private Dictionary<int, IConsumable> dict;
        private Dictionary<int, IConsumable> slotsDict;

        /// <summary>
        /// A duplicate ID throws from Dictionary.Add. Unlike the list constructors, which need
        /// SlotID &gt;= 0, this one only leaves out SlotID -1.
        /// </summary>
        public Consumables(IConsumable[] cons)
        {
            foreach (IConsumable consumable in cons)
            {
                this.Dict.Add(consumable.ID, consumable);
                if ((consumable.SlotID != -1) && !this.SlotsDict.ContainsKey(consumable.SlotID))
                {
                    this.SlotsDict.Add(consumable.SlotID, consumable);
                }
            }
        }

        /// <summary>
        /// Duplicate IDs are logged and skipped, so the first item with an ID is kept. Clone builds
        /// its copy through this constructor.
        /// </summary>
        public Consumables(List<IConsumable> cons)
        {
            foreach (IConsumable consumable in cons)
            {
                if (this.Dict.ContainsKey(consumable.ID))
                {
                    Debug.LogError("Дублирующий ID рсходника: " + consumable.ID + ", " + consumable.Name);
                }
                else
                {
                    this.Dict.Add(consumable.ID, consumable);
                    if ((consumable.SlotID >= 0) && !this.SlotsDict.ContainsKey(consumable.SlotID))
                    {
                        this.SlotsDict.Add(consumable.SlotID, consumable);
                    }
                }
            }
        }

        /// <summary>
        /// A duplicate ID throws from Dictionary.Add here.
        /// </summary>
        public Consumables(List<IConsumableBattle> cons)
        {
            foreach (IConsumableBattle battle in cons)
            {
                this.Dict.Add(battle.ID, battle);
                if ((battle.SlotID >= 0) && !this.SlotsDict.ContainsKey(battle.SlotID))
                {
                    this.SlotsDict.Add(battle.SlotID, battle);
                }
            }
        }

        public Consumables()
        {
        }

        /// <summary>
        /// Returns null for an ID not in the collection.
        /// </summary>
        public IConsumable GetByID(int id)
        {
            if (!this.Dict.ContainsKey(id))
            {
                return null;
            }
            return this.Dict[id];
        }

        /// <summary>
        /// AddBySlot overwrites any slot entry with the same number. If two battle items share a
        /// slot, the one enumerated later holds it afterwards.
        /// </summary>
        public void Init(VehicleController _owner)
        {
            List<IConsumableBattle> battleList = this.GetBattleList();
            foreach (IConsumableBattle battle in battleList)
            {
                this.AddBySlot(battle.SlotID, battle);
                battle.Owner = _owner;
            }
        }

        /// <summary>
        /// Loops over a snapshot array because RemoveBySlot changes Dict while the loop runs. With
        /// ignoreBodyKits, decals and camouflages are kept. RemoveBySlot only logs an item whose
        /// slot is not in SlotsDict, so that item stays in Dict.
        /// </summary>
        public void RemoveAll(bool ignoreBodyKits = false)
        {
            IConsumable[] array = this.GetArray();
            for (int i = 0; i < array.Length; i++)
            {
                if (!ignoreBodyKits || ((array[i].SlotType != ConsumableSlotType.Decals) && (array[i].SlotType != ConsumableSlotType.Camouflages)))
                {
                    this.RemoveBySlot(array[i].SlotID);
                }
            }
        }

        public List<IConsumable> GetList()
        {
            List<IConsumable> list = new List<IConsumable>();
            foreach (KeyValuePair<int, IConsumable> pair in this.Dict)
            {
                list.Add(pair.Value);
            }
            return list;
        }

        public IConsumable[] GetArray()
        {
            IConsumable[] consumableArray = new IConsumable[this.Dict.Count];
            int index = 0;
            foreach (KeyValuePair<int, IConsumable> pair in this.Dict)
            {
                consumableArray[index] = pair.Value;
                index++;
            }
            return consumableArray;
        }

        /// <summary>
        /// Returns null when the slot is empty.
        /// </summary>
        public IConsumable GetBySlot(int slotID)
        {
            IConsumable consumable;
            this.SlotsDict.TryGetValue(slotID, out consumable);
            return consumable;
        }

        /// <summary>
        /// Sets the item's SlotID, replaces any earlier occupant of that slot in SlotsDict, and
        /// adds or overwrites the item in Dict by ID. The replaced occupant stays in Dict.
        /// </summary>
        public void AddBySlot(int slotID, IConsumable cons)
        {
            cons.SlotID = slotID;
            this.SlotsDict[slotID] = cons;
            this.Add(cons);
        }

        public bool SlotIsEmpty(int slotID) =>
            !this.SlotsDict.ContainsKey(slotID);

        /// <summary>
        /// Removes the item from both maps. An empty slot is only logged.
        /// </summary>
        public void RemoveBySlot(int slotID)
        {
            IConsumable item = null;
            this.SlotsDict.TryGetValue(slotID, out item);
            if (item == null)
            {
                Debug.LogError("В слоте " + slotID + " нет расходника!");
            }
            else
            {
                this.SlotsDict.Remove(slotID);
                this.Remove(item.ID);
            }
        }

        private void Add(IConsumable cons)
        {
            this.Dict[cons.ID] = cons;
        }

        private void Remove(int id)
        {
            if (this.Dict.ContainsKey(id))
            {
                this.Dict.Remove(id);
            }
        }

        public List<IConsumableHangar> GetHangarList()
        {
            List<IConsumableHangar> list = new List<IConsumableHangar>();
            foreach (KeyValuePair<int, IConsumable> pair in this.Dict)
            {
                IConsumableHangar item = pair.Value as IConsumableHangar;
                if (item != null)
                {
                    list.Add(item);
                }
            }
            return list;
        }

        public List<IConsumableBattle> GetBattleList()
        {
            List<IConsumableBattle> list = new List<IConsumableBattle>();
            foreach (KeyValuePair<int, IConsumable> pair in this.Dict)
            {
                IConsumableBattle item = pair.Value as IConsumableBattle;
                if (item != null)
                {
                    list.Add(item);
                }
            }
            return list;
        }

        /// <summary>
        /// The cast throws InvalidCastException if a matching item does not implement T.
        /// </summary>
        public List<T> GetListBySlotType<T>(ConsumableSlotType type)
        {
            List<T> list = new List<T>();
            foreach (KeyValuePair<int, IConsumable> pair in this.Dict)
            {
                if (pair.Value.SlotType == type)
                {
                    list.Add((T)pair.Value);
                }
            }
            return list;
        }

        /// <summary>
        /// Returns the first match in Dict enumeration order, or default(T) when there is none,
        /// which is null for reference types.
        /// </summary>
        public T GetBySlotType<T>(ConsumableSlotType type)
        {
            foreach (KeyValuePair<int, IConsumable> pair in this.Dict)
            {
                if (pair.Value.SlotType == type)
                {
                    return (T)pair.Value;
                }
            }
            return default(T);
        }

        /// <summary>
        /// Requires every ID here to exist in anotherConsumables, because the result of GetByID is
        /// dereferenced. Each item takes the other item's Amount object, so the two items then
        /// share it.
        /// </summary>
        public void ApplyParams(Consumables anotherConsumables)
        {
            foreach (KeyValuePair<int, IConsumable> pair in this.Dict)
            {
                pair.Value.Amount = anotherConsumables.GetByID(pair.Value.ID).Amount;
            }
        }

        /// <summary>
        /// The new collection holds the same consumable objects, and the list constructor rebuilds
        /// its slot map from their SlotID values.
        /// </summary>
        public Consumables Clone() =>
            new Consumables(this.GetList());

        /// <summary>
        /// Created on first access, so an instance made by the parameterless constructor still
        /// works.
        /// </summary>
        private Dictionary<int, IConsumable> Dict
        {
            get
            {
                if (this.dict == null)
                {
                    this.dict = new Dictionary<int, IConsumable>();
                }
                return this.dict;
            }
        }

        private Dictionary<int, IConsumable> SlotsDict
        {
            get
            {
                if (this.slotsDict == null)
                {
                    this.slotsDict = new Dictionary<int, IConsumable>();
                }
                return this.slotsDict;
            }
        }
    }
}
