using System;
using System.Collections.Generic;

/// <summary>
/// Compares plant types by value; serializable because the seed dictionary is saved with it.
/// </summary>
[Serializable]
public class PlantTypeComparer : IEqualityComparer<PlantType> {

	public static readonly PlantTypeComparer instance = new PlantTypeComparer();

	public bool Equals(PlantType a, PlantType b)
	{
		return a == b;
	}

	public int GetHashCode(PlantType plantType)
	{
		return (int)plantType;
	}
}
