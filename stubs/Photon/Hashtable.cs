// Stand-in for Photon's ExitGames.Client.Photon.Hashtable (plain in-process replacement; no Photon
// library here): a Dictionary<object, object> whose indexer returns null for a missing key and
// whose foreach yields System.Collections.DictionaryEntry.
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
        public Hashtable() { }
        public Hashtable(int capacity) : base(capacity) { }

        public new object this[object key]
        {
            get { object value; return key != null && TryGetValue(key, out value) ? value : null; }
            set { base[key] = value; }
        }

        public new DictionaryEntryEnumerator GetEnumerator() { return new DictionaryEntryEnumerator(base.GetEnumerator()); }

        public override string ToString()
        {
            var sb = new StringBuilder("{");
            foreach (KeyValuePair<object, object> pair in (Dictionary<object, object>)this)
                sb.Append(sb.Length > 1 ? ", " : "").Append(pair.Key).Append('=').Append(pair.Value ?? "null");
            return sb.Append('}').ToString();
        }
    }

    public struct DictionaryEntryEnumerator : IEnumerator<DictionaryEntry>
    {
        Dictionary<object, object>.Enumerator inner;

        public DictionaryEntryEnumerator(Dictionary<object, object>.Enumerator original) { inner = original; }

        public DictionaryEntry Current { get { return new DictionaryEntry(inner.Current.Key, inner.Current.Value); } }
        object IEnumerator.Current { get { return Current; } }
        public object Key { get { return inner.Current.Key; } }
        public object Value { get { return inner.Current.Value; } }
        public bool MoveNext() { return inner.MoveNext(); }
        public void Reset() { ((IEnumerator)inner).Reset(); }
        public void Dispose() { inner.Dispose(); }
    }
}
