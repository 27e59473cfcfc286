using System;
using System.Collections.Generic;

/// <summary>
/// One saved grass blade: every value stored in dict must also be serializable for this to be written.
/// </summary>
[Serializable]
class GrassData{
	public Dictionary<string, object> dict;
	public GrassData ()
	{

	}
}
