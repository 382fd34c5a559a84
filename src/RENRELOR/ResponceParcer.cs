/*
 * Reads values out of a JsonPrefs by field names configured in the Unity inspector and returns
 * them in one object array, grouped by value type.
 */
using UnityEngine;
namespace RENRELOR
{
    [System.Serializable]
    public class ResponceParcer
    {
        [SerializeField]
        private string[] intFields;

        [SerializeField]
        private string[] boolFields;

        [SerializeField]
        private string[] priceFields;

        [SerializeField]
        private string[] listObjectFields;

        [SerializeField]
        private string[] dictionaryStringObjectFields;

        public object[] Parce(JsonPrefs prefs)
        {
            // Slots follow a fixed group order: ints, bools, prices, object lists, then
            // string-keyed dictionaries, with i running on across all groups. For example,
            // intFields a,b and boolFields c give ValueInt(a), ValueInt(b), ValueBool(c).
            // Consumers must read positions in that same order, and every field array must be
            // non-null.
            object[] parameters = new object[intFields.Length + boolFields.Length + priceFields.Length + listObjectFields.Length + dictionaryStringObjectFields.Length];
            int i = 0;
            for (int j = 0; j < intFields.Length; j++, i++)
            {
                parameters[i] = prefs.ValueInt(intFields[j]);
            }
            for (int j = 0; j < boolFields.Length; j++, i++)
            {
                parameters[i] = prefs.ValueBool(boolFields[j]);
            }
            for (int j = 0; j < priceFields.Length; j++, i++)
            {
                parameters[i] = prefs.ValuePrice(priceFields[j]);
            }
            for (int j = 0; j < listObjectFields.Length; j++, i++)
            {
                parameters[i] = prefs.ValueObjectList(listObjectFields[j]);
            }
            for (int j = 0; j < dictionaryStringObjectFields.Length; j++, i++)
            {
                parameters[i] = prefs.ValueObjectDict(dictionaryStringObjectFields[j]);
            }
            return parameters;
        }
    }
}
