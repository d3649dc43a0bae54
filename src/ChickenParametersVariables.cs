/*
 * Loads the gameplay values of the current chicken into the run : GameManager.Init calls Init first,
 * before the chicken is initialised. The values come from the species setups through
 * SpeciesTree.GetChickenGameplaySetup(CharacterCustomization current config) (a mixed chicken takes
 * each value from the species of the body part that owns it). Each parameter of the setup
 * (<part>_<name>) goes to the ChickenParameters float of the same name, or to the chicken's motor for
 * jumpingHeight, gravity and crouchingDuration. A value of 0 is one the species does not give : the
 * inspector value stays. Before the species tree is ready (game scene started alone), the inspector
 * values are used.
 */
using UnityEngine;
using System.Reflection;

public class ChickenParametersVariables : MonoBehaviour
{
	public static ChickenParametersVariables manager;

	void Awake()
	{
		manager = this;
	}

	public void Init()
	{
		if (!SpeciesTree.manager.isReady)
		{
			Debug.Log("ChickenParametersVariables : no species setup, the inspector values are used");
			return;
		}

		ChickenGameplaySetup setup = SpeciesTree.manager.GetChickenGameplaySetup(CharacterCustomization.manager.currentConfig);

		foreach (FieldInfo member in setup.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance))
		{
			string bodyPart = ChickenGameplaySetup.GetBodyPart(member.Name);
			if (string.IsNullOrEmpty(bodyPart))
				continue;

			float value = setup.GetParamValue(member.Name);
			if (value == 0)
				continue;

			SetVariable(member.Name.Substring(bodyPart.Length + 1), value);
		}
	}

	private void SetVariable(string variableName, float value)
	{
		ChickenMotor motor = GameManager.manager.chickenMotor;
		switch (variableName)
		{
		case "jumpingHeight":
			motor.jumping.baseHeight = value;
			return;
		case "gravity":
			motor.movement.gravity = value;
			return;
		case "crouchingDuration":
			motor.crouching.crouchingDuration = value;
			return;
		}

		typeof(ChickenParameters).GetField(variableName).SetValue(ChickenParameters.manager, value);
	}
}
