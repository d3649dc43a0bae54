/*
 * One body-part variant of the chicken, as the element database (CharacterElementHolder) lists it:
 * its name, <base>_<part>-<variant> (pouletall_ailes-abyss), and the asset bundle file that holds it
 * under CharacterGenerator.AssetbundleBaseURL.
 */
using System;

[Serializable]
public class CharacterElement
{
	public string name;
	public string bundleName;
}
