/*
 * Draws one texture over the whole screen on each GUI pass, scaled to fit while keeping its
 * proportions, with no alpha blending. Awake always picks the Android texture.
 */
using UnityEngine;

public class GUIDisplayPictureOnScreen : MonoBehaviour {
    
    public Texture2D textureIphone;
    public Texture2D textureIphone5;
    public Texture2D textureIpad;
    public Texture2D textureAndroid;
    
    private Texture2D texture;
    
    void Awake() {
        texture = textureAndroid;
    }
    
    void OnGUI() {
        GUI.DrawTexture(
            new Rect(
                0f,
                0f,
                Screen.width,
                Screen.height
            ),
            texture,
            ScaleMode.ScaleToFit,
            false);
    }
}
