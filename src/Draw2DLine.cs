/*
 * Draws a red line on each render from a stored start point to the current mouse position, and
 * pressing Space moves the start point to the mouse. Points are stored as fractions of the screen
 * size because GL.LoadOrtho maps 0..1 across the viewport.
 */
using UnityEngine;

public class Draw2DLine : MonoBehaviour {
  public Material    mat;
  public Vector3    mousePos;
  public Vector3    startVertex = new Vector3( 0f, 0f, 0f );

	void Awake() {
		
	}
	
	void Start() {
		
	}
	
  void Update () {
    mousePos = Input.mousePosition;
    if( Input.GetKeyDown( KeyCode.Space ) ) {
      // For example, on a 1920x1080 screen the mouse at (960,270) becomes (0.5,0.25).
      startVertex = new Vector3( mousePos.x / Screen.width, mousePos.y / Screen.height, 0f );
    }
  }
  
  void OnRenderObject() {
    if (!mat)   {
      Debug.LogError("Please Assign a material on the inspector");
      return;
    }
    GL.PushMatrix(); // save camera matrices 
    mat.SetPass(0); // set the default material 
    GL.LoadOrtho(); // use simple orthogonal projection 
    GL.Begin (GL.LINES);
    GL.Color(Color.red);
    GL.Vertex(startVertex);
    GL.Vertex(new Vector3(mousePos.x / Screen.width, mousePos.y /Screen.height ,0f));
    GL.End();
    GL.PopMatrix(); // restore camera matrices
  }
}
