/*
 * Keeps this renderer hidden until the named shared ad material has a texture. It then puts that
 * material into slot materialIndex and shows the renderer, either straight from Start or through a
 * one-time subscription to the material's ready event.
 */
using UnityEngine;


public class PubDisplayPanel : MonoBehaviour
{
    public int materialIndex;
    public string pubMaterialName;

    public void PubMaterialIsReady(PubMaterialsManager.PUBMATERIAL pubMaterial)
    {
        // The materials getter returns a copy of the array, so the changed array must be assigned
        // back.
        Material[] materials = renderer.materials;
        materials[materialIndex] = pubMaterial.material;
        renderer.materials = materials;
        renderer.enabled = true;
        // Unsubscribes after the first notification, so later texture updates do not reassign the
        // slot.
        pubMaterial.onPubMaterialIsReady -= PubMaterialIsReady;
    }

    void OnDestroy()
    {
        // Removes any pending subscription so the event no longer calls into a destroyed panel.
        PubMaterialsManager.PUBMATERIAL pubMaterial = PubMaterialsManager.manager.GetPubMaterial( pubMaterialName );
        
        if ( pubMaterial != null )
            pubMaterial.onPubMaterialIsReady -= PubMaterialIsReady;
    }

    void Start()
    {
        renderer.enabled = false; // hide renderer
        Debug.Log ("PubDisplayPanel - Start : " + name);
        PubMaterialsManager.PUBMATERIAL pubMaterial = PubMaterialsManager.manager.GetPubMaterial(pubMaterialName);
        Debug.Log ("PubDisplayPanel - Start : pubMaterial = " + pubMaterial);
        if (pubMaterial != null)
        {
            if (pubMaterial.isOK)
            {
                Material[] materials = renderer.materials;
                materials[materialIndex] = pubMaterial.material;
                renderer.materials = materials;
                renderer.enabled = true;
            }
            else
            {
                pubMaterial.onPubMaterialIsReady += PubMaterialIsReady;
            }
        }
    }
}
