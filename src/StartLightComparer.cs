using System.Collections;
using UnityEngine;

/// <summary>
/// Orders start lights by object name, so "StartLight1" switches on before "StartLight2".
/// </summary>
public class StartLightComparer : IComparer
{
	public int Compare(object x, object y)
	{
		return string.CompareOrdinal(((GameObject)x).name, ((GameObject)y).name);
	}
}
