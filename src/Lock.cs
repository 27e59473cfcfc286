/*
 * Serializable wrapper around a single string-to-object dictionary.
 */
using System;
using System.Collections.Generic;

[Serializable]
class Lock{
	public Dictionary<string, object> keys;
	public Lock ()
	{

	}
}
