/*
 * Stores per-slot consumable limits in a serialized list, with a dictionary index built from that
 * list on first use. GetLimit scans the list directly and falls back to a built-in default when a
 * slot has no entry. SetLimit writes new entries into both the index and the list so the two stay
 * in step.
 */
using UnityEngine;
using System.Collections.Generic;
using RENRELOR.Childs;

namespace RENRELOR {
    [System.Serializable]
    public class ConsumableLimits {
        [SerializeField]
        List<ConsumableLimit> values = new List<ConsumableLimit>();

        #region Private

        /// <summary>
        /// Built once from values on first read of Limit and never rebuilt, so changes made to
        /// values by anything other than SetLimit do not reach it. If two entries share a slot ID,
        /// the later one wins here.
        /// </summary>
        Dictionary<int, ConsumableLimit> limit;
        public Dictionary<int, ConsumableLimit> Limit {
            get {
                if (limit == null) {
                    limit = new Dictionary<int, ConsumableLimit>();
                    for (int i = 0; i < values.Count; i++) {
                        limit[values[i].SlotID] = values[i];
                    }
                }
                return limit;
            }
        }

        #endregion

        /// <summary>
        /// Returns the first list entry with a matching slot. With no match, slot 8 or 9 gets 60
        /// and any other slot gets 1; for example, GetLimit(9) on an empty list returns 60.
        /// </summary>
        public int GetLimit(int slotID) {

            for (int i = 0; i < values.Count; i++) {
                if (slotID == values[i].SlotID) {
                    return values[i].Amount;
                }
            }

            return
                slotID == 8 || slotID == 9 ?
                60 :
                1;
        }
        /// <summary>
        /// Never edits an entry in place: it builds a new ConsumableLimit and puts it in the index
        /// and in every list position that has the same slot ID.
        /// </summary>
        public void SetLimit(int slotID, int amount) {
            ConsumableLimit value = null;

            if (!Limit.TryGetValue(slotID, out value)) {
                value = new ConsumableLimit(slotID, amount);
                Limit[slotID] = value;
                values.Add(value);
            } else {
                value = new ConsumableLimit(slotID, amount);
                Limit[slotID] = value;
                for (int i = 0; i < values.Count; i++) {
                    if (values[i].SlotID == slotID) {
                        values[i] = value;
                    }
                }
            }
        }
    }
}
