/*
 * Maps layout names to layouts and ignores the empty string as a key: lookups with it return null,
 * and writes and removals with it do nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace Gpp
{
	class GppNameToLayoutDictionary : ICloneable, IEnumerable
	{
		private Dictionary<string, GppLayout> _dictionary;

		public GppNameToLayoutDictionary()
		{
			_dictionary = new Dictionary<string, GppLayout>();
		}

		public int Count
		{
			get
			{
				return _dictionary.Count;
			}
		}

		public GppLayout this [string name]
		{
			get
			{
				if (name != string.Empty)
				{
					if (_dictionary.ContainsKey(name))
					{
						return _dictionary[name];
					}
				}
				return null;
			}
			set
			{
				// Setting an existing name replaces its layout, and a new name is added.
				if (name != string.Empty)
				{
					if (_dictionary.ContainsKey(name))
					{
						_dictionary[name] = value;
					}
					else
					{
						_dictionary.Add(name, value);
					}
				}
			}
		}

		public GppLayout Get(string name)
		{
			if (name != string.Empty)
			{
				if (_dictionary.ContainsKey(name))
				{
					return _dictionary[name];
				}
			}
			return null;
		}

		/// <summary>
		/// Returns 0 when an existing entry was replaced, 1 when a new one was added, and -1 for
		/// the empty name.
		/// </summary>
		public int Set(string name, GppLayout layout)
		{
			if (name != string.Empty)
			{
				if (_dictionary.ContainsKey(name))
				{
					_dictionary[name] = layout;
					return 0;
				}
				else
				{
					_dictionary.Add(name, layout);
					return 1;
				}
			}
			return -1;
		}

		public bool Remove(string name)
		{
			if (name != string.Empty)
			{
				return _dictionary.Remove(name);
			}
			return false;
		}

		public void Clear()
		{
			_dictionary.Clear();
		}

		/// <summary>
		/// Copies the name-to-layout pairs into a new dictionary. The layout objects themselves are
		/// shared, not cloned.
		/// </summary>
		public object Clone()
		{
			GppNameToLayoutDictionary dictionary = new GppNameToLayoutDictionary();
			dictionary._dictionary = new Dictionary<string, GppLayout>();
			foreach (KeyValuePair<string, GppLayout> t in _dictionary)
			{
				dictionary._dictionary.Add(t.Key, t.Value);
			}
			return dictionary;
		}

		/// <summary>
		/// Enumerates KeyValuePair&lt;string, GppLayout&gt; items in the inner dictionary's order.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return _dictionary.GetEnumerator();
		}
	}
}
