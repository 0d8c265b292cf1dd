/*
 * Orders element types by their TreeUtils display name, falling back to the type name when that is
 * null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ElementTypesCompare : IComparer<Type>
{
	public int Compare(Type a, Type b)
	{
		string aName = TreeUtils.GetElementName(a);
		string bName = TreeUtils.GetElementName(b);
		return String.Compare(aName ?? a.Name, bName ?? b.Name);
	}
}
