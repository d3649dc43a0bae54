using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ScriptableObject container for CharacterElement.
/// </summary>
public class CharacterElementHolder : ScriptableObject
{
	/// <summary>
	/// List of all CharacterElement
	/// </summary>
	public List<CharacterElement> content;
}
