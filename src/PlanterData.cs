using System;
using System.Collections.Generic;

/// <summary>
/// One pot's save: every value stored in dict must also be serializable for this to be written.
/// </summary>
[Serializable]
class PlanterData{
	public Dictionary<string, object> dict;
	public PlanterData ()
	{

	}
}
