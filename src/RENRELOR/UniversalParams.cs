/*
 * Wraps a params object array behind typed Get and Set calls that delegate to the array's
 * extension methods, and turns its first three entries into a consumable request dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
namespace RENRELOR
{
    public class UniversalParams
    {
        
        private object [] parameters;

        public UniversalParams(params object [] parameters)
        {
            this.parameters = parameters;
        }

        public T Get<T>(int index)
        {
            return parameters.Get<T>(index);
        }

        public bool Set<T>(int index, T value)
        {
           // The extension takes the value before the index, the reverse of this method's own
           // parameter order.
           return parameters.Set<T>(value, index);
        }

        public Dictionary<string, int> ToConsumableJson()
        {
            Dictionary<string, int> json = new Dictionary<string, int>();
            // Positions 0, 1 and 2 must hold the consumable id, the slot id and the count.
            json.Add("consumableId", parameters.Get<int>(0));
            json.Add("slotId", parameters.Get<int>(1));
            json.Add("count", parameters.Get<int>(2));
            return json;
        }
    }
}
