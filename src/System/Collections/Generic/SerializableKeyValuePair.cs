/*
 * A read-only key-value pair that Unity can serialize, with equality over both the key and the
 * value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace System.Collections.Generic {
	[Serializable]
	public class SerializableKeyValuePair<TKey, TValue> : IEquatable<SerializableKeyValuePair<TKey, TValue>> {
		[SerializeField]
		private TKey _key;
		[SerializeField]
		private TValue _value;

		public SerializableKeyValuePair() {

		}

		public SerializableKeyValuePair(TKey key, TValue value) {
			_key = key;
			_value = value;
		}

		public TKey Key {
			get { return _key; }
		}

		public TValue Value {
			get { return _value; }
		}

		public bool Equals(SerializableKeyValuePair<TKey, TValue> other) {
			// Uses the default comparers, so equal strings or nulls on both sides count as a
			// match.
			return EqualityComparer<TKey>.Default.Equals(_key, other._key) && EqualityComparer<TValue>.Default.Equals(_value, other._value);
		}

		public override int GetHashCode() {
			int hash = EqualityComparer<TKey>.Default.GetHashCode(_key);
			// Multiplies the key hash by 33 and XORs in the value hash. Example: key hash 2 and
			// value hash 1 give 66 ^ 1 = 67. Overflow wraps in the default unchecked context.
			hash = ((hash << 5) + hash) ^ EqualityComparer<TValue>.Default.GetHashCode(_value);

			return hash;
		}

		public override string ToString() {
			return string.Format("(Key: {0}, Value: {1})", _key, _value);
		}
	}
}
