/*
 * Builds multi-valued maps one entry at a time. Each helper takes the outer map by ref and creates
 * it when null, so the caller gets the new instance. It then either starts a new inner collection
 * for an unseen key or adds to the existing one. The helpers share no state and can be called in
 * any order.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace LorreTec.CommonClassLibrary
{
	public class CollectionsCommon
	{
		public static void HashtableAddToList<T>(ref Hashtable ht, Object key, Object val)
		{
			if (ht == null)
			{
				ht = new Hashtable();
			}

			// Hashtable.Contains throws for a null key, so keys must be non-null.
			if (!ht.Contains(key))
			{
				List<T> lst = new List<T>();
				// The cast throws InvalidCastException when val is not a T, and nothing is stored
				// then.
				lst.Add((T)val);
				ht.Add(key, lst);
			}
			else
			{
				// This cast fails unless the stored value is a List<T> for the same T used in
				// earlier calls.
				List<T> lst = (List<T>)ht[key];
				lst.Add((T)val);
			}
		}

		public static void DictionaryAddToList<TKey, TValue>(ref Dictionary<TKey, List<TValue>> dictionary, TKey key, TValue value)
		{
			if (dictionary == null)
			{
				dictionary = new Dictionary<TKey, List<TValue>>();
			}

			if (!dictionary.ContainsKey(key))
			{
				List<TValue> lst = new List<TValue>();
				lst.Add(value);
				dictionary.Add(key, lst);
			}
			else
			{
				List<TValue> lst = dictionary[key];
				// Duplicates are kept: adding 5 twice under key "a" gives [5, 5].
				lst.Add(value);
			}
		}

		public static void DictionaryAddToListN<TKey, TValue>(ref Dictionary<TKey, List<TValue>> dictionary, TKey key, TValue value)
		{
			if (dictionary == null)
			{
				dictionary = new Dictionary<TKey, List<TValue>>();
			}

			if (!dictionary.ContainsKey(key))
			{
				List<TValue> lst = new List<TValue>();
				lst.Add(value);
				dictionary.Add(key, lst);
			}
			else
			{
				List<TValue> lst = dictionary[key];
				// Uses default equality with a linear scan, so adding 5 twice under "a" leaves
				// [5].
				if (!lst.Contains(value))
				{
					lst.Add(value);
				}
			}
		}

		public static void DictionaryAddToDictionary<TExternalKey, TInternalKey, TValue>(ref Dictionary<TExternalKey, Dictionary<TInternalKey, TValue>> dictionary, TExternalKey externalKey, TInternalKey internalKey, TValue value)
		{
			if (dictionary == null)
			{
				dictionary = new Dictionary<TExternalKey, Dictionary<TInternalKey, TValue>>();
			}

			if (!dictionary.ContainsKey(externalKey))
			{
				Dictionary<TInternalKey, TValue> lst = new Dictionary<TInternalKey, TValue>();
				lst.Add(internalKey, value);
				dictionary.Add(externalKey, lst);
			}
			else
			{
				Dictionary<TInternalKey, TValue> lst = dictionary[externalKey];
				// Dictionary.Add throws ArgumentException if internalKey already exists under this
				// externalKey; it never overwrites.
				lst.Add(internalKey, value);
			}
		}

		public static void DictionaryAddToSortedDictionary<TExternalKey, TInternalKey, TValue>(ref Dictionary<TExternalKey, SortedDictionary<TInternalKey, TValue>> dictionary, TExternalKey externalKey, TInternalKey internalKey, TValue value)
		{
			if (dictionary == null)
			{
				dictionary = new Dictionary<TExternalKey, SortedDictionary<TInternalKey, TValue>>();
			}

			if (!dictionary.ContainsKey(externalKey))
			{
				// The inner keys are kept in order by TInternalKey's default comparer.
				SortedDictionary<TInternalKey, TValue> lst = new SortedDictionary<TInternalKey, TValue>();
				lst.Add(internalKey, value);
				dictionary.Add(externalKey, lst);
			}
			else
			{
				SortedDictionary<TInternalKey, TValue> lst = dictionary[externalKey];
				// As above, a repeated internal key throws instead of replacing the value.
				lst.Add(internalKey, value);
			}
		}	
	}
}
