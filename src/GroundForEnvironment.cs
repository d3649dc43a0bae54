/*
 * Whenever parameters are loaded, gives every listed renderer the current environment's ground
 * material through sharedMaterial, so they all use that one material asset; a null array only logs
 * a warning.
 */
using System.Collections.Generic;
using UnityEngine;

public class GroundForEnvironment : PoolableObject
{
	public Renderer[] _renderers;

	public override void LoadParameters(Dictionary<string, string> parameters)
	{
		base.LoadParameters(parameters);
		AdaptRenderersMaterialToCurrentLevel();
	}

	public void AdaptRenderersMaterialToCurrentLevel()
	{
		if (_renderers != null)
		{
			Material groundMaterial = EnvironmentManager.manager.currentEnvironmentConfig.groundMaterial;
			for (int i = 0; i < _renderers.Length; i++)
			{
				_renderers[i].sharedMaterial = groundMaterial;
			}
		}
		else
		{
			Debug.LogWarning("_renderers is null");
		}
	}
}
