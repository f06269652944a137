using System;
using System.Collections.Generic;

/// <summary>
/// The falling objects a SpawnManager may drop, each with its weight.
/// </summary>
[Serializable]
public class FallingObjectList
{
	public List<FallingObjectInfo> FallingObjects = new List<FallingObjectInfo>();

	/// <summary>
	/// The sum of the weights as of the last RecalculateWeight.
	/// </summary>
	public int TotalWeight
	{
		get;
		private set;
	}

	public int Count
	{
		get{ return FallingObjects.Count; }
	}

	public FallingObjectInfo this[ int index ]
	{
		get{ return FallingObjects[ index ]; }
	}

	public void RecalculateWeight()
	{
		TotalWeight = 0;
		foreach( FallingObjectInfo info in FallingObjects )
		{
			TotalWeight += info.weight;
		}
	}
}
