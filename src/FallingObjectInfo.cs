/*
 * Holds a prefab with a weight, and orders entries by ascending weight so lists of them can be
 * sorted; a null entry compares as smaller than any real one.
 */
using UnityEngine;
using System;

/// <summary>
/// Provides a PREFAB and the LIKELIHOOD OF USE
/// </summary>
[Serializable]
public class FallingObjectInfo : IComparable<FallingObjectInfo>, IComparable
{
	public int weight;
	public GameObject prefab;

	int System.IComparable.CompareTo( object obj)
	{
		if (obj is FallingObjectInfo)
		{
			FallingObjectInfo other = (FallingObjectInfo)obj;
			return CompareTo(other);
		}

		throw new ArgumentException("obj is not a FallingObjectInfo");
	}

	public int CompareTo( FallingObjectInfo other)
	{
		if (other == null) return 1;
		return weight.CompareTo(other.weight);
		
	}
}
