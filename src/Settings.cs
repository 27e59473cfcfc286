/*
 * Serializable wrapper around a single string-to-object dictionary named dict.
 */
using System.Collections.Generic;
using System;

[Serializable]
class Settings{

	public Dictionary<string, object> dict;

	public Settings ()
	{
	}
}
