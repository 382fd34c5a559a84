/*
 * Serializable pair of a slot ID and an amount that ConsumableLimits returns as that slot's limit.
 * The parameterless constructor leaves slot -1 and amount 1.
 */
using UnityEngine;
using RENRELOR.Childs;

namespace RENRELOR {
    [System.Serializable]
    public class ConsumableLimit {

        [SerializeField]
        int slotID = -1;
        [SerializeField]
        int amount = 1;

        public int SlotID {
            get { return slotID; }
        }
        public int Amount {
            get { return amount; }
        }

        public ConsumableLimit() { }
        public ConsumableLimit(int slotID, int amount) {
            this.slotID = slotID;
            this.amount = amount;
        }

    }

}
