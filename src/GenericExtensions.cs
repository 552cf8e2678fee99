/*
 * Treats each entry as key → parent and orders the keys so that, after reversal, children come
 * before their parents.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public static class GenericExtensions
{
	public static List<string> GetSortedList(Dictionary<string, string> info, List<string> list = null)
	{
		if (list == null)
			list = new List<string>();

		foreach (KeyValuePair<string, string> pair in info)
		{
			// Roots (values that are not keys) are added first, then any key whose parent is
			// already listed; each addition restarts the scan by recursion. For example, {B:A,
			// C:B} gives [A, B, C].
			if (!info.ContainsKey(pair.Value) && !list.Contains(pair.Value))
			{
				list.Add(pair.Value);
				list = GetSortedList(info, list);
			}
			else if (list.FindAll(p => pair.Value == p).Count > 0 && !list.Contains(pair.Key))
			{
				list.Add(pair.Key);
				list = GetSortedList(info, list);
			}
		}

		return list;
	}
	public static IEnumerable<KeyValuePair<string, string>> GetSortedInfo(Dictionary<string, string> info)
	{
		List<string> items = GetSortedList(info);
		items.Reverse();

		foreach (string item in items)
		{
			string parent = string.Empty;
			// Roots are not keys, so they are skipped; {B:A, C:B} yields (C,B) then (B,A).
			if (info.TryGetValue(item, out parent))
				yield return new KeyValuePair<string, string>(item, parent);
		}
	}


}
