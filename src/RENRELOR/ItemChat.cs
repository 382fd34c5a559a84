/*
 * Chat list entry that holds its chat item content and an inspector colour for offline entries,
 * with no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

using RENRELOR;

namespace RENRELOR
{
    public class ItemChat : ARController
    {		
        //------------------------------------------
        // INSPECTOR FIELDS
        //------------------------------------------
        public Color cOffline = Color.white;            

        //------------------------------------------
        // PROPERTIES
        //------------------------------------------
        public IUIChatItem Content { get; set; }
    }
}
