/*
 * A concrete dictionary from string to AudioClip arrays, which Unity stores as a list of
 * StringClipTuple entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace System.Collections.Generic {
	[Serializable]
	public class StringClipTuple : SerializableKeyValuePair<string, AudioClip[]> {
		public StringClipTuple(string item1, AudioClip[] item2) : base(item1, item2) {

		}
	}
	[Serializable]
	public class StringClipDictionary : SerializableDictionary<string, AudioClip[]> {
		[SerializeField]
		private List<StringClipTuple> _pairs = new List<StringClipTuple>();
		protected override List<SerializableKeyValuePair<string, AudioClip[]>> _keyValuePairs {
			// Builds a fresh list on each read, so edits to the returned list never reach _pairs.
			get {
				List<SerializableKeyValuePair<string, AudioClip[]>> temp = new List<SerializableKeyValuePair<string, AudioClip[]>>();

				foreach (StringClipTuple tuple in _pairs) {
					temp.Add(new SerializableKeyValuePair<string, AudioClip[]>(tuple.Key, tuple.Value));
				}

				return temp;
			}
			set {
				// Replaces all stored entries with the given pairs.
				_pairs.Clear();
				foreach (SerializableKeyValuePair<string, AudioClip[]> pair in value) {
					_pairs.Add(new StringClipTuple(pair.Key, pair.Value));
				}
			}
		}
	}
}
