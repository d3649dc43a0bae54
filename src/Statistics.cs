using UnityEngine;

/// <summary>
/// An empty ScriptableObject type with no members of its own.
/// </summary>
public class Statistics : ScriptableObject {}
