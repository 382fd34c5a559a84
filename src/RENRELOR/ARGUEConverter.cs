/*
 * Holds a serialized list of message-to-event pairs and exposes them as a lookup from the
 * message's integer value to the event's integer value, built on first access.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
    [System.Serializable]
    public class ARGUEConverterItem
    {
        public PSYEvent psyEvent;               //! Gameplay event type (PSYEvent type)
        public Message message;                 //! Value Recivied via ARGUE
    }

    [System.Serializable]
    public class ARGUEConverter
    {
        [SerializeField]
        private List<ARGUEConverterItem> items = new List<ARGUEConverterItem>();

        //! A corresponding dictionary of the converter used to convert ARGUE event to PSYEvent
        private Dictionary<int, int> dictionary;           
        public Dictionary<int, int> Dictionary
        {
            get
            {
                // Built once and cached, so items changed after the first read are not reflected
                // in the lookup.
                if (dictionary == null)
                {
                    dictionary = new Dictionary<int, int>();
                    for (int i = 0; i < items.Count; ++i)
                    {
                        // Indexer assignment lets a duplicate message overwrite the earlier entry,
                        // so the later item wins.
                        dictionary[(int)items[i].message] = (int)items[i].psyEvent;
                    }
                }

                return dictionary;
            }
        }
    }
}
