using System;
using System.Collections.Generic;

/// <summary>
/// One saved plant: every value stored in dict must also be serializable for this to be written.
/// </summary>
[Serializable]
class PlantData{
	public Dictionary<string, object> dict;
	public PlantData ()
	{

	}
}
