/*
 * Assigns the current environment's decoration material to every listed renderer. This happens on
 * LoadParameters and whenever other code calls it, as DecoratedGround and CollapsingElementChain
 * do.
 */
using UnityEngine;
using System.Collections.Generic;

public class DecorationForEnvironment : PoolableObject
{
	public Renderer[] _renderers;
	public override void LoadParameters (Dictionary<string, string> parameters)
	{
		base.LoadParameters (parameters);
		AdaptRenderersMaterialToCurrentLevel();
	}

	public void AdaptRenderersMaterialToCurrentLevel()
	{
		if (_renderers != null)
		{
			Material newMat = EnvironmentManager.manager.currentEnvironmentConfig.decorationMaterial;
			for (int i=0; i<_renderers.Length; i++)
			{	
				// sharedMaterial assigns the one material asset to each renderer rather than
				// making per-renderer copies.
				_renderers[i].sharedMaterial =	newMat;
			}
		}
		else
		{
			Debug.LogWarning("_renderers is null");
		}
	}
}
