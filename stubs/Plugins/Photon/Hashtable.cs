// Stand-in for Photon's ExitGames.Client.Photon.Hashtable: a Dictionary<object, object> whose indexer gives null for a missing key.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
        public Hashtable() { }

        public new object this[object key]
        {
            get { object value; TryGetValue(key, out value); return value; }
            set { base[key] = value; }
        }

        /// <summary>Copies every entry of other over this one.</summary>
        internal Hashtable Merge(IDictionary<object, object> other)
        {
            if (other != null)
                foreach (var kv in other) base[kv.Key] = kv.Value;
            return this;
        }
    }
}
