/*
 * Persistent singleton that links named materials to ads. Start resolves each entry's ad through
 * AdManager by adName and subscribes to that ad's success event. Each success writes the ad's
 * picture into every material naming that ad, applies the entry's texture scale and fires the
 * entry's ready event for waiting panels.
 */
using UnityEngine;
using System;

using System.Collections.Generic;
using System.Linq;

public class PubMaterialsManager : MonoBehaviour
{
    public delegate void PubMaterialNotification(PUBMATERIAL pubMaterial);

    [Serializable]
    public class PUBMATERIAL
    {
        public string name;
        public string adName;

        [HideInInspector]
        public Ad ad;

        public Material material;
        public Vector2 textureScale;

        /// <summary>
        /// True once the material has a main texture, whether from a successful ad load or already
        /// set on the asset.
        /// </summary>
        public bool isOK 
        { get { return material.mainTexture != null;} }

	    public event PubMaterialNotification onPubMaterialIsReady;

        public void MaterialIsReady()
        {
            if (onPubMaterialIsReady != null)
                onPubMaterialIsReady( this );
        }
    }
    public List<PUBMATERIAL> pubMaterials;

    public static PubMaterialsManager manager;

    Dictionary<string, PUBMATERIAL> dicoPubMaterials = new Dictionary<string, PUBMATERIAL>();

	public PUBMATERIAL GetPubMaterial(string name)
    {
        
        PUBMATERIAL pubMaterial = null;
        
        dicoPubMaterials.TryGetValue(name, out pubMaterial);
        
        return pubMaterial;
    }

    void Awake()
    {
        // A second instance destroys itself, leaving the first one's dictionary in use.
        if (manager)
        {
            Destroy(gameObject);
            return;
        }
        manager = this;

        DontDestroyOnLoad(gameObject);

        // Dictionary.Add throws when two entries share a name.
        foreach (PUBMATERIAL pubMaterial in pubMaterials)
            dicoPubMaterials.Add(pubMaterial.name, pubMaterial);
    }

    /// <summary>
    /// Returns the ad of the first entry whose material equals mat, or null when none matches.
    /// </summary>
    public Ad GetAdFromMaterial(Material mat)
    {
        var selectedItems = from item in dicoPubMaterials
            where item.Value.material.Equals(mat)
            select item;

        if (selectedItems.Count() != 0)
        {
            return selectedItems.ElementAt(0).Value.ad;

        }
        return null;
    }

    public void AdSucceededToLoadAD(Ad ad, float timeNext, string param)
    {
        Debug.Log( "PubMaterialsManager: " + ad.name + "    " + name);
        var selectedItems = from item in dicoPubMaterials
            where item.Value.adName.Equals(ad.name)
            select item;

        foreach (var item in selectedItems)
        {
            item.Value.material.mainTexture = ad.currAdInfo.pixAD;
            item.Value.material.mainTextureScale = item.Value.textureScale;
            item.Value.MaterialIsReady();
			
        }
    }

    void Start()
    {
        foreach (PUBMATERIAL pubMaterial in pubMaterials)
        {
            // Relies on AdManager's Awake having set its manager and on every adName naming a
            // configured ad.
            pubMaterial.ad = AdManager.manager.GetAd(pubMaterial.adName);
            pubMaterial.ad.onAdSucceededToLoadAD += AdSucceededToLoadAD;
        }
    }
}
