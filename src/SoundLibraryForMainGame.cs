/*
 * Sound clips of the game scene. Each field is a set of variants; GetRandomClip picks one of them
 * at random (null when the set is empty, which AudioSourceHelper.PlayAudioClip accepts).
 */
using UnityEngine;

/// <summary>
/// Every field starts as a new set, so a set left unfilled in the inspector still answers
/// GetRandomClip with null instead of throwing.
/// </summary>
public class SoundLibraryForMainGame : MonoBehaviour
{
	public static SoundLibraryForMainGame manager;

	[System.Serializable]
	public class AudioClipSet
	{
		/// <summary>
		/// Defaults to an empty array rather than null, so the Length check works on a set that was
		/// never filled in.
		/// </summary>
		public AudioClip[] clips = new AudioClip[0];

		public AudioClip GetRandomClip()
		{
			if (clips.Length == 0)
				return null;
			// Unity's integer Random.Range excludes its upper bound: with 3 clips it returns index
			// 0, 1 or 2, each equally likely.
			return clips[Random.Range(0, clips.Length)];
		}
	}

	// Chicken
	public AudioClipSet chicken_crouch = new AudioClipSet();
	public AudioClipSet chicken_death = new AudioClipSet();
	public AudioClipSet chicken_jump = new AudioClipSet();
	public AudioClipSet chicken_rebirth = new AudioClipSet();
	public AudioClipSet chicken_reproduction = new AudioClipSet();
	public AudioClipSet chicken_shout = new AudioClipSet();
	public AudioClipSet chicken_stepOnGround = new AudioClipSet();
	public AudioClipSet chicken_stepOnMud = new AudioClipSet();

	// Pickups and scenery
	public AudioClipSet carcasseDestruction = new AudioClipSet();
	public AudioClipSet collectibleCollected = new AudioClipSet();
	public AudioClipSet scoreBeaten = new AudioClipSet();
	public AudioClipSet earthquake = new AudioClipSet();
	public AudioClipSet epineuxDestruction = new AudioClipSet();
	public AudioClipSet failleFixe = new AudioClipSet();

	// Diplodocus
	public AudioClipSet diploHead_Shout = new AudioClipSet();
	public AudioClipSet diplo_Passage = new AudioClipSet();
	public AudioClipSet diplo_StepOnGround = new AudioClipSet();

	// Power-ups
	public AudioClipSet powerUp_BigTextAnnonce = new AudioClipSet();
	public AudioClipSet powerUp_Chickenator_Activity = new AudioClipSet();
	public AudioClipSet powerUp_Chickenator_Dammaged = new AudioClipSet();
	public AudioClipSet powerUp_Glider_Flying = new AudioClipSet();
	public AudioClipSet powerUp_Glider_OnGround = new AudioClipSet();
	public AudioClipSet powerUp_Magnet = new AudioClipSet();
	public AudioClipSet powerUp_NearEnd = new AudioClipSet();
	public AudioClipSet powerUp_Portal_In = new AudioClipSet();
	public AudioClipSet powerUp_Portal_Out = new AudioClipSet();
	public AudioClipSet powerUp_StinkingMud_Explosion = new AudioClipSet();
	public AudioClipSet powerUp_destruction = new AudioClipSet();

	// Pterodactyl
	public AudioClipSet ptero_Attack = new AudioClipSet();
	public AudioClipSet ptero_Passage = new AudioClipSet();
	public AudioClipSet ptero_Shout = new AudioClipSet();
	public AudioClipSet ptero_Wings = new AudioClipSet();

	// T-Rex
	public AudioClipSet tRex_EatChicken = new AudioClipSet();
	public AudioClipSet tRex_Shout_Abandon = new AudioClipSet();
	public AudioClipSet tRex_Shout_Annonce = new AudioClipSet();
	public AudioClipSet tRex_Shout_Arrival = new AudioClipSet();
	public AudioClipSet tRex_StepOnGround = new AudioClipSet();

	void Awake()
	{
		// No singleton guard and no DontDestroyOnLoad: manager points to the last instance
		// awakened and belongs to the scene that holds it.
		manager = this;
	}
}
