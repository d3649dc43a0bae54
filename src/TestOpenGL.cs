/*
 * A camera script that draws immediate-mode overlays after the camera renders. It draws a white
 * and black wireframe square in world space, plus a line from the world origin to the mouse
 * position on Camera.main's near plane. It then draws two colored triangles in screen space. The
 * line material is built once from inline shader source and shared by all instances.
 */
using UnityEngine;

// Attach this script to a camera for showing some lines.
[RequireComponent (typeof(Camera))]

public class TestOpenGL : MonoBehaviour {
	public bool onPostRender = true;
	static Material lineMaterial;
	
	static void CreateLineMaterial() {
		// Created lazily and kept in a static field, so later frames and other instances reuse it.
		if (!lineMaterial) {
			lineMaterial = new Material( "Shader \"Lines/Colored Blended\" {" +
				"SubShader { Pass { " +
				"    Blend SrcAlpha OneMinusSrcAlpha " +
				"    ZWrite Off Cull Off Fog { Mode Off } " +
				"    BindChannels {" +
				"      Bind \"vertex\", vertex Bind \"color\", color }" +
				"} } }" );
			// HideAndDontSave keeps the runtime material out of the hierarchy and out of saved
			// scenes, and keeps it alive across scene loads.
			lineMaterial.hideFlags = HideFlags.HideAndDontSave;
			lineMaterial.shader.hideFlags = HideFlags.HideAndDontSave;
		}
	}
	
	void OnPostRender(){
		if(onPostRender)
		{	
			CreateLineMaterial();
			Vector3 mousePosition = Input.mousePosition;
			// Dividing the pixel position by the screen size gives viewport coordinates in 0..1,
			// with depth at the near clip plane. For example, (480, 270) on a 960x540 screen
			// becomes (0.5, 0.5).
			mousePosition = new Vector3(mousePosition.x/Screen.width,mousePosition.y/Screen.height,Camera.main.nearClipPlane);
			mousePosition = Camera.main.ViewportToWorldPoint(mousePosition);
			lineMaterial.SetPass(0);
			GL.Begin(GL.LINES);
			GL.Color(new Color(1f, 1f, 1f, 0.5f));
			// GL.LINES takes vertices in pairs, and each pair forms one segment.
			GL.Vertex3(0,0,0);
			GL.Vertex3(1,0,0);
			GL.Vertex3(0,1,0);
			GL.Vertex3(1,1,0);
			GL.Color(new Color(0f, 0f, 0f, 0.5f));
			GL.Vertex3(0,0,0);
			GL.Vertex3(0,1,0);
			GL.Vertex3(1,0,0);
			GL.Vertex3(1,1,0);
			GL.Vertex3(0,0,0);
			GL.Vertex3(mousePosition.x,mousePosition.y,mousePosition.z);
			GL.End();
			
			
			GL.PushMatrix();
			// Switches to a 0..1 screen-space projection for the triangles; PushMatrix and
			// PopMatrix restore the world-space matrices afterwards.
			GL.LoadOrtho();
			GL.Color(Color.red);
			GL.Begin(GL.TRIANGLES);
			GL.Vertex3(0.25f,0.1351f,0f);
			GL.Vertex3(0.25f, 0.3f,0f);
			GL.Vertex3(0.5f,0.3f,0f);
			GL.Color(Color.yellow);
			GL.Vertex3(0.5f,0.25f,-1f);
			GL.Vertex3(0.5f,0.1351f,-1f);
			GL.Vertex3(0.1f,0.25f,-1f);
			GL.End();
			GL.PopMatrix();
		}
	}
}
