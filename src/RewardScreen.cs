/*
 * The screen that shows one reward (prefab REWARD_SCREEN, instantiated by RewardManager). Its OK
 * button destroys it.
 */
using UnityEngine;

public class RewardScreen : MonoBehaviour
{
	public static RewardScreen manager;

	public SpriteText sprTxtReward;

	void Awake()
	{
		manager = this;
	}

	public void SetText(string text)
	{
		sprTxtReward.Text = text;
	}

	void OkButtonHasBeenHit()
	{
		Destroy(gameObject);
	}
}
