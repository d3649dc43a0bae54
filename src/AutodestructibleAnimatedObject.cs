/*
 * Drives a pooled object's local position, rotation, scale and sprite alpha from inspector curves
 * over time, then returns the object to the pool. Init computes the run length from the enabled
 * curves. Activate starts the coroutine that samples every enabled curve at time zero and then
 * once per frame. Desactivate stops that coroutine by the same name string. Components whose curve
 * is not enabled keep whatever value the transform or sprite already has.
 */
using UnityEngine; 
using System.Collections;

/*Poolable object that animates its transform (local position, euler angles, scale) and the alpha of a PackedSprite
along custom animation curves, then returns itself to the pool once the longest curve is done.*/

public class AutodestructibleAnimatedObject : PoolableObject 
{
	/// <summary>
	/// Scales how fast curve time advances: with 2, a curve lasting one second finishes in about
	/// half a second of real time.
	/// </summary>
	public float animationSpeedMultiplier;

	public Transform transformToAnimate;
	public CustomVector3Animation localPositionAnimation;
	public CustomVector3Animation localEulerAnglesAnimation;
	public CustomVector3Animation localScaleAnimation;

	public PackedSprite packedSpriteToAnimate;
	public CustomAnimationCurve packedSpriteAlphaAnimation;

	/// <summary>
	/// Time cursor fed to every curve. It starts at zero, not at a curve's first key time.
	/// </summary>
	private float animationAbscisse;
	private float animationDuration;

	/// <summary>
	/// Computes animationDuration once after pool setup. The leading 0 keeps the duration at zero
	/// when no curve is enabled. For example, an X position curve keyed at 0.2 and 1.2 with an
	/// alpha curve keyed from 0 to 0.5 gives max(1.2, 0.5) = 1.2.
	/// </summary>
	public override void Init(string __gameObjectReferencedName)
	{
		base.Init(__gameObjectReferencedName);

		//The animation lasts as long as the longest used curve
		//(only curves flagged useCurve and with at least two keys count).
		animationDuration = Mathf.Max(new float[] { 	0f,
														GetCustomAnimationCurveDuration(localPositionAnimation.curveX),
														GetCustomAnimationCurveDuration(localPositionAnimation.curveY),
														GetCustomAnimationCurveDuration(localPositionAnimation.curveZ),
														GetCustomAnimationCurveDuration(localEulerAnglesAnimation.curveX),
														GetCustomAnimationCurveDuration(localEulerAnglesAnimation.curveY),
														GetCustomAnimationCurveDuration(localEulerAnglesAnimation.curveZ),
														GetCustomAnimationCurveDuration(localScaleAnimation.curveX),
														GetCustomAnimationCurveDuration(localScaleAnimation.curveY),
														GetCustomAnimationCurveDuration(localScaleAnimation.curveZ),
														GetCustomAnimationCurveDuration(packedSpriteAlphaAnimation)
													});
	}

	[System.Serializable]
	public class CustomVector3Animation
	{
		public CustomAnimationCurve curveX;
		public CustomAnimationCurve curveY;
		public CustomAnimationCurve curveZ;

		/// <summary>
		/// Each enabled axis is overwritten with the curve's absolute value at timeCursor, not
		/// added to the current value. Disabled axes pass through from originalVector.
		/// </summary>
		public Vector3 Evaluate(Vector3 originalVector, float timeCursor)
		{
			if (curveX.useCurve)
			{
				originalVector.x = curveX.animationCurve.Evaluate(timeCursor);
			}

			if (curveY.useCurve)
			{
				originalVector.y = curveY.animationCurve.Evaluate(timeCursor);
			}

			if (curveZ.useCurve)
			{
				originalVector.z = curveZ.animationCurve.Evaluate(timeCursor);
			}

			return originalVector;
		}
	}

	[System.Serializable]
	public class CustomAnimationCurve
	{
		public bool useCurve;
		public AnimationCurve animationCurve;
	}

	public override void Activate()
	{
		base.Activate();
		StartCoroutine("PlayAnimationCurves");
	}

	public override void Desactivate()
	{
		StopCoroutine("PlayAnimationCurves");

		base.Desactivate();
	}

	/*Returns the duration of the animation curve based on its last key, as the cursor starts at 0 (ie: could return 0)*/
	public static float GetCustomAnimationCurveDuration(CustomAnimationCurve customAnimationCurve)
	{
		if (customAnimationCurve.useCurve)
		{
			AnimationCurve animationCurve = customAnimationCurve.animationCurve;
			// Duration is the last key time, since the cursor starts at 0: a curve keyed from 0.3 to
			// 0.8 counts as 0.8.
			if (animationCurve.keys.Length >= 2)
			{
				return animationCurve.keys[animationCurve.keys.Length - 1].time;
			}
			else
			{
				return 0f;
			}
		}
		else
		{
			return 0f;
		}
	}

	protected IEnumerator PlayAnimationCurves()
	{
		// A pass at cursor zero before the first yield puts the object in its starting pose on the
		// frame it is activated. With a zero duration the loop never runs, and the object goes
		// back to the pool one frame later.
		animationAbscisse = 0;

		/*We won't start at 0,0,0 exactly, instead at the initial position we have created the game item with,
 * because the desiger wants to make its own final pattern animation with initial (initial position of the object)
 * and final positions and angles*/
		if (transformToAnimate != null)
		{
			transformToAnimate.localPosition = localPositionAnimation.Evaluate(transformToAnimate.localPosition, animationAbscisse);
			transformToAnimate.localEulerAngles = localEulerAnglesAnimation.Evaluate(transformToAnimate.localEulerAngles, animationAbscisse);
			transformToAnimate.localScale = localScaleAnimation.Evaluate(transformToAnimate.localScale, animationAbscisse);
		}

		// Alpha changes only when the sprite is set and its curve is enabled; red, green and blue
		// are kept.
		if (packedSpriteToAnimate != null && packedSpriteAlphaAnimation.useCurve)
		{
			Color oldColor = packedSpriteToAnimate.Color;
			packedSpriteToAnimate.Color = new Color(oldColor.r,
			                                        oldColor.g,
			                                        oldColor.b,
			                                        packedSpriteAlphaAnimation.animationCurve.Evaluate(animationAbscisse));
		}

		//Wait next frame
		yield return null;

		//While the duration is not passed yet, we keep animating the gameobject
		while (animationAbscisse < animationDuration)
		{
			// The cursor is advanced before sampling, and the loop checks it against the duration
			// before adding. The last frame therefore samples slightly past the end, where the
			// curve's post wrap mode decides the value.
			animationAbscisse += Time.deltaTime * this.animationSpeedMultiplier;

			if (transformToAnimate != null)
			{
				transformToAnimate.localPosition = localPositionAnimation.Evaluate(transformToAnimate.localPosition, animationAbscisse);
				transformToAnimate.localEulerAngles = localEulerAnglesAnimation.Evaluate(transformToAnimate.localEulerAngles, animationAbscisse);
				transformToAnimate.localScale = localScaleAnimation.Evaluate(transformToAnimate.localScale, animationAbscisse);
			}

			if (packedSpriteToAnimate != null && packedSpriteAlphaAnimation.useCurve)
			{
				Color oldColor = packedSpriteToAnimate.Color;
				packedSpriteToAnimate.Color = new Color(oldColor.r,
				                                        oldColor.g,
				                                        oldColor.b,
				                                        packedSpriteAlphaAnimation.animationCurve.Evaluate(animationAbscisse));
			}

			yield return null;
		}
		//Une fois l'animation terminee, on repasse l'object dans le pool
		GameObjectPoolManager.manager.DestroyGameObject(_gameObject);
	}
}
