/*
 * Lets a Dictionary survive Unity serialization. Before saving, its entries are copied into the
 * key-value list a subclass supplies, and after loading the dictionary is rebuilt from that list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace System.Collections.Generic {
    [Serializable]
    public abstract class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, ISerializationCallbackReceiver {
        protected abstract List<SerializableKeyValuePair<TKey, TValue>> _keyValuePairs { get; set; }

        public void OnBeforeSerialize() {
            // Built aside and handed to the setter, since a getter may return a copy.
            List<SerializableKeyValuePair<TKey, TValue>> pairs = new List<SerializableKeyValuePair<TKey, TValue>>();

            foreach (KeyValuePair<TKey, TValue> pair in this) {
                pairs.Add(new SerializableKeyValuePair<TKey, TValue>(pair.Key, pair.Value));
            }
            _keyValuePairs = pairs;
        }

        public void OnAfterDeserialize() {
            // Cleared first so entries from before the load do not linger.
            this.Clear();

            for (int i = 0; i < _keyValuePairs.Count; i++) {
                // The indexer overwrites rather than throws, so with a duplicate key the later
                // pair wins.
                this[_keyValuePairs[i].Key] = _keyValuePairs[i].Value;
            }
        }
    }
}
