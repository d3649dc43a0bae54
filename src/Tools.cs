/*
 * Static helpers for walking transform hierarchies, formatting names and numbers, creating
 * coloured spheres and showing or hiding UI buttons.
 */
using UnityEngine;
using System.Collections.Generic;

public class Tools {

	#region transform management
	/// <summary>
	/// Sets the layer on parent and on every descendant, depth first.
	/// </summary>
	public static void SetLayerRecursive( Transform parent, int layer ) {
		parent.gameObject.layer = layer;
		if (parent.transform.childCount > 0) {
			foreach (Transform child in parent) {
				SetLayerRecursive(child, layer);
			}
		} 
	}

	/// <summary>
	/// Checks parent itself, then its direct children, then each child's subtree in turn, and
	/// returns the first match or null.
	/// </summary>
	public static Transform FindChildRecursive( Transform parent, string childName ) {
		if (parent.name.Equals(childName)) return parent;
		Transform foundChild = parent.FindChild(childName);
		if (foundChild) return foundChild;

		foreach (Transform child in parent) {
			foundChild = FindChildRecursive(child, childName);
			if (foundChild) return foundChild;
		}

		return null;
	}

	/// <summary>
	/// Appends every descendant named childName in depth-first order, excluding parent itself; the
	/// list is not cleared first.
	/// </summary>
	public static void FindChildrenRecursive( Transform parent, string childName, ref List<Transform> list ) {

		foreach (Transform child in parent) {
			if (child.name.Equals(childName))
				list.Add( child );
			
			FindChildrenRecursive(child, childName, ref list);
		}
	}
	
	/// <summary>
	/// Appends every descendant, each one before its own children.
	/// </summary>
	public static void FindAllChildrenRecursive( Transform parent, ref List<Transform> list ) {
		
		foreach (Transform child in parent) {
			list.Add(child);
			FindAllChildrenRecursive(child, ref list);
		}
	}
	#endregion

	/// <summary>
	/// Capitalises the first character and inserts a space before an upper-case character that
	/// follows a lower-case one, e.g. maxWidth becomes Max Width and HP stays HP.
	/// </summary>
	public static string PropertyNameToCorrectDisplay( string str ) {
		if (str == null) return str;

		string result = string.Empty;

		for (int i=0; i<str.Length; i++) {
			if (i == 0)
				result += char.ToUpper(str[0]);
			else {
				// Characters without case, such as digits, pass both tests, so a digit after a
				// letter also gets a space, e.g. level2 becomes Level 2.
				if (char.ToUpper(str[i]) == str[i] && char.ToLower(str[i-1]) == str[i-1]) {
					result += " " + str[i];
				}
				else
					result += str[i];
			}
		}

		return result;
	}

	/// <summary>
	/// Uses M or k only when the value divides exactly, giving a whole count, e.g. 2000000 gives
	/// 2M, 15000 gives 15k and 1500 stays 1500.
	/// </summary>
	public static string ConvertIntToShortNumberWithLetter(int integerValue) {
		// Sign is -1 or 1 (1 for zero), so -3000 becomes -1 times 3 and gives -3k.
		int sign = (int) Mathf.Ceil( Mathf.Sign(integerValue) );
		int absoluteValue = Mathf.Abs(integerValue);
		
		if ( integerValue != 0 && integerValue % 1000000 == 0 ) {
			return (sign * (absoluteValue / 1000000)).ToString() + "M";
		}
		else {
			if ( integerValue != 0 && integerValue % 1000 == 0 ) {
				return (sign * (absoluteValue / 1000)).ToString() + "k";
			}
			else {
				return integerValue.ToString();
			}
		}
	}

	public static string ConvertFloatToShortNumberWithLetter(float floatValue) {
		int sign = (int) Mathf.Sign(floatValue);
		float absoluteValue = Mathf.Abs(floatValue);
		
		// The value must be whole; e.g. 2500000.0 is not a multiple of a million but is a multiple
		// of a thousand, so it gives 2500k.
		if ( floatValue != 0 && Mathf.FloorToInt(floatValue) == floatValue && Mathf.FloorToInt(floatValue) % 1000000 == 0 ) {
			return (sign * (absoluteValue / 1000000.0)).ToString() + "M";
		}
		else {
			if ( floatValue != 0 && Mathf.FloorToInt(floatValue) == floatValue && floatValue % 1000 == 0 ) {
				return (sign * (absoluteValue / 1000.0)).ToString() + "k";
			}
			else {
				return floatValue.ToString();
			}
		}
	}

	public static GameObject GenerateSphereGO(Vector3 position, float scale, Color color ) {

		GameObject sphereGO = GameObject.CreatePrimitive(PrimitiveType.Sphere);
		sphereGO.transform.position = position;
		sphereGO.transform.localScale = scale * Vector3.one;
		// A new material is made only when the requested colour differs from the primitive's
		// default.
		if ( !color.Equals(sphereGO.renderer.material.color) ) {
			Material colorMaterial = new Material(sphereGO.renderer.material);
			colorMaterial.color = color;
			sphereGO.renderer.material = colorMaterial;
		}

		return sphereGO;
	}
	

	#region display button management
	// display button and all its child ui sprites
	public static void DisplayButton ( GameObject buttonGO, bool display, float alphaVanish = 0.0f ) {
		if (buttonGO) {
			UIButton uiButton = buttonGO.GetComponentInChildren<UIButton>();
			// Only the root object's collider is toggled, while the button and sprites are
			// searched among the children as well.
			if (buttonGO.collider) buttonGO.collider.enabled = display;
			float targetAlpha = display ? 1.0f : alphaVanish;
			
			if (uiButton) uiButton.SetColor( new Color( uiButton.Color.r, uiButton.Color.g, uiButton.Color.b, targetAlpha ) );
			
			foreach (SpriteText spriteText in buttonGO.GetComponentsInChildren<SpriteText>()) {
				spriteText.SetColor( new Color( spriteText.Color.r, spriteText.Color.g, spriteText.Color.b, targetAlpha ) );
			}
			
			foreach (PackedSprite sprite in buttonGO.GetComponentsInChildren<PackedSprite>()) {
				sprite.SetColor( new Color( sprite.Color.r, sprite.Color.g, sprite.Color.b, targetAlpha ) );
			}

			if (uiButton) uiButton.enabled = display;
		}
	}
	
	/// <summary>
	/// A null list is ignored, and DisplayButton skips null entries.
	/// </summary>
	public static void DisplayButtons ( List<GameObject> listButtons, bool display, float alphaVanish ) {
		if (listButtons != null) {
			foreach (GameObject button in listButtons) {
				DisplayButton(button, display, alphaVanish);
			}
		}
	}
	#endregion
}
