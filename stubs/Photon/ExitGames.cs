// Stand-in for the ExitGames Photon client types the game names (ExitGames.Client.Photon): Hashtable and
// ConnectionProtocol. A Hashtable answers null for a missing key and enumerates DictionaryEntry items, as Photon's.
using System.Collections;
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get
            {
                object value;
                return TryGetValue(key, out value) ? value : null;
            }
            set
            {
                base[key] = value;
            }
        }

        public new IEnumerator<DictionaryEntry> GetEnumerator()
        {
            foreach (KeyValuePair<object, object> pair in (Dictionary<object, object>)this)
            {
                yield return new DictionaryEntry(pair.Key, pair.Value);
            }
        }
    }

    public enum ConnectionProtocol : byte
    {
        Udp = 0,
        Tcp = 1
    }
}

namespace PhotonHelper
{
    // Named only in using directives (ChatPanel.cs, ItemBattleBaseIndicator.cs); the namespace needs one type to exist.
    internal static class NamespaceMarker
    {
    }
}
