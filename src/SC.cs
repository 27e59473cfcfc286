/*
 * Serializable wrapper around one dictionary of int counts per PlantType.
 */
using System;
using System.Collections.Generic;

[Serializable]
class SC{
	public Dictionary<PlantType, int> sc;
	public SC ()
	{

	}
}
