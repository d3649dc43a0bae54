/*
 * Rewrites curves of an animation clip at runtime with copies of stored source curves. In the
 * copies, keyframes within a chosen index range have their values and tangents multiplied by a
 * factor. The caller passes the base clip, the clip to change and the factor. For each
 * ModifiedCurve entry, a scaled curve is built from its originalAnimCurve and bound with SetCurve
 * to the Transform property it names. The stored sources are never altered, so repeated calls
 * scale from the same originals rather than compounding.
 */
using UnityEngine;
using System.Collections.Generic;

/*Permet de scaler de maniere procedurale (et donc au runtime) les animation clip d'un GameItem Pickable lors de son "PICKUP ANIMATION".
Ce script est ajoute sur un child du pickable qui contient l animation clip que l on doit "scaler", il permet:
	-de dupliquer les animation curves qui definissent l'animation que l'on veut legerement modifier
	-de boucler sur plusieurs proprietes, auxquelles on veut ajouter un scale (eg: la position n'a pas le meme scale que les eulerAngles)
	-et finalement de scaler les keys des animation curves par un facteur qui est passe en argument */
public class AnimationClipRuntimeScale : MonoBehaviour
{		
//========DATAS========DATAS========DATAS========DATAS========DATAS========
	public AnimationClip originalAnimClip;
	public List<ModifiedCurve> modifiedCurves;//We could have used Dictionnary<Data type, Data type>, but from Inspector we couldn't see them

	[System.Serializable]
	public class ModifiedCurve
	{
		public AnimationCurve originalAnimCurve;
		public string relativePath;
		public string propertyNameForEditorCurve;
		public string propertyNameForRuntimeCurve;
		/// <summary>
		/// Inclusive key index range to scale. Keys outside it are copied unchanged, and a start
		/// above the end scales nothing.
		/// </summary>
		public int keyFrameIndexStart;
		public int keyFrameIndexEnd;
	}

//========METHODS========METHODS========METHODS========METHODS========METHODS
	public static AnimationCurve CloneAnimationCurve(AnimationCurve animationCurveToCopy)
	{
		Keyframe[] keyframes = animationCurveToCopy.keys;
		AnimationCurve copyOfCurve = new AnimationCurve(keyframes);
		copyOfCurve.postWrapMode = animationCurveToCopy.postWrapMode;
		copyOfCurve.preWrapMode = animationCurveToCopy.preWrapMode;
		return copyOfCurve;
	}

	/* Scale the animation curves of the animation of the animClipTo from the instance animClipBase */
	public void ScaleAnimationClipCurves(AnimationClip animClipBase, AnimationClip animClipToScale, float scaleToApply)
	{
		// A name mismatch only logs a warning: the curves are still applied, and animClipBase is
		// not read beyond its name.
		if (animClipBase.name != originalAnimClip.name)
		{
			Debug.LogWarning("AnimationClip used in caller (" + animClipBase.name + ") is not the same as the one named "+ originalAnimClip.name  + " used in AnimationClipRuntimeScale(" + this.name + ")");
		}
		
		//Boucle sur les courbes animees de cette animation (position, eulerAngles, scale)
		for (int i = 0; i < modifiedCurves.Count; i++)
		{
			ModifiedCurve modifiedCurToApply = modifiedCurves[i];
			// Every curve is bound to a Transform component under relativePath, using the runtime
			// property name.
			animClipToScale.SetCurve(modifiedCurToApply.relativePath,
			                         typeof(Transform),
			                         modifiedCurToApply.propertyNameForRuntimeCurve,
			                         GetScaledAnimationCurve(modifiedCurToApply.originalAnimCurve, scaleToApply, modifiedCurToApply.keyFrameIndexStart,modifiedCurToApply.keyFrameIndexEnd)
			                         );
		}
	}

	/*Create a cloned curve scaled by the power factor between keyFrameIndexes*/
	private AnimationCurve GetScaledAnimationCurve(AnimationCurve originalAnimationCurve, float scaleToApply, int keyFrameIndexToUSeForStartScale, int keyFrameIndexToUSeForLastScale)
	{
		Keyframe[] originalKeyframes = originalAnimationCurve.keys;
		Keyframe[] newKeyframes = new Keyframe[originalKeyframes.Length];
		for (int i = 0; i < originalKeyframes.Length; i++)
		{
			Keyframe originalKey = originalKeyframes[i];
			// Time stays the same while the value and both tangents are multiplied, which
			// stretches the shape vertically. With factor 1.5, a key at value 2 with tangents 0.4
			// becomes value 3 with tangents 0.6.
			Keyframe newKey = new Keyframe(originalKey.time, scaleToApply * originalKey.value, scaleToApply * originalKey.inTangent, scaleToApply * originalKey.outTangent);
			
			// For five keys with start 1 and end 3, keys 1 to 3 take the scaled copy, while keys 0
			// and 4 keep their originals.
			if ( i >= keyFrameIndexToUSeForStartScale && i <= keyFrameIndexToUSeForLastScale)
			{
				//We clone and resize keyframe according to the power of scale
				newKeyframes[i] = newKey;
			}
			else
			{
				newKeyframes[i] = originalKey;
			}
		}	
		
		AnimationCurve scaledCurve = new AnimationCurve(newKeyframes);
		scaledCurve.postWrapMode = originalAnimationCurve.postWrapMode;
		scaledCurve.preWrapMode = originalAnimationCurve.preWrapMode;
		return scaledCurve;
	}
}
