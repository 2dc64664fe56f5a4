// Stand-in for ExitGames.Client.Photon.Hashtable (Photon client library): a missing key reads null, foreach gives DictionaryEntry.
using System.Collections;
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get { return TryGetValue(key, out object value) ? value : null; }
            set { base[key] = value; }
        }

        public new IEnumerator<DictionaryEntry> GetEnumerator()
        {
            foreach (var pair in (Dictionary<object, object>)this) yield return new DictionaryEntry(pair.Key, pair.Value);
        }
    }
}

namespace ExitGames.Client.Photon.StructWrapping
{
    /// <summary>The scripts import this namespace but use nothing from it.</summary>
    public static class StructWrappingNamespace { }
}
