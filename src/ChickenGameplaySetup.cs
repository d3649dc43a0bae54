/*
 * A chicken's gameplay parameters. Each parameter is a private float whose name is the body part that
 * owns it, an underscore and the parameter's name (pattes_maxSpeedForChicken). A species' setup is read
 * from its XML; a mixed chicken (SpeciesTree.GetChickenGameplaySetup) takes each parameter from the
 * species of the part that owns it. The XML holds one element per parameter, named after the member:
 *   <CHICKEN_GAMEPLAY_SETUP>
 *     <pattes_maxSpeedForChicken value="12"/>
 *     ...
 *   </CHICKEN_GAMEPLAY_SETUP>
 */
using UnityEngine;
using System;
using System.Globalization;
using System.Reflection;
using System.Xml;

public class ChickenGameplaySetup : ScriptableObject
{
	private static readonly string[] bodyParts = { "ailes", "bec", "corps", "cou", "crete", "pattes", "queue", "yeux" };

	private float pattes_horizontalNormalSpeed;
	private float pattes_maxSpeedForChicken;
	private float pattes_chickenAcceleration;
	private float pattes_chickenDeceleration;
	private float ailes_jumpingHeight;
	private float ailes_gravity;
	private float corps_crouchingDuration;
	private float queue_lerpSpeedForSpeedOfChicken;
	private float crete_timeBeforeMaintainTouchSpeedUpChicken;
	private float bec_mudSlowDownSpeedValue;
	private float cou_mudSlowDownSpeedValueWhenAccelerating;
	private float yeux_mudMinSpeed;

	/// <summary>
	/// The body part that owns a parameter member, or null when the member is not a parameter.
	/// </summary>
	public static string GetBodyPart(string memberName)
	{
		int index = memberName.IndexOf('_');
		if (index <= 0)
			return null;

		string bodyPart = memberName.Substring(0, index);
		return Array.IndexOf(bodyParts, bodyPart) >= 0 ? bodyPart : null;
	}

	public void InitWithXML(string xmlText)
	{
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(xmlText);

		foreach (XmlNode xn in xmlDoc.DocumentElement)
		{
			SetParamValue(xn.Name, float.Parse(xn.Attributes["value"].Value, CultureInfo.InvariantCulture));
		}
	}

	/// <summary>
	/// param is the member name (pattes_maxSpeedForChicken).
	/// </summary>
	public float GetParamValue(string param)
	{
		return (float)GetType().GetField(param, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this);
	}

	public void SetParamValue(string memberName, float value)
	{
		GetType().GetField(memberName, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(this, value);
	}

	public override string ToString()
	{
		string result = "ChickenGameplaySetup:";
		foreach (FieldInfo field in GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance))
		{
			if (GetBodyPart(field.Name) != null)
				result += " " + field.Name + "=" + ((float)field.GetValue(this)).ToString(CultureInfo.InvariantCulture);
		}

		return result;
	}
}
