/*
 * Draws a health bar by rebuilding a quad whose width and texture coordinates both follow the
 * health fraction.
 */
using UnityEngine;

public class ScaleHealth : MonoBehaviour {

	Mesh m_Mesh = null;
	public float health_value = 1f;
	
	void Awake(){
		m_Mesh = gameObject.GetComponent<MeshFilter>().mesh;
		// The inspector's health_value is applied as soon as the mesh is found.
		SetHealth(health_value);
	}
	
	public void SetHealth(float percent){
		
		percent = Mathf.Clamp01(percent);
		
		// UV map
        Vector2[] verts_uv = new Vector2[4];
		verts_uv[0]	= new Vector2(0,0); // 0
		verts_uv[1]	= new Vector2(percent, 0); // 1
		verts_uv[2]	= new Vector2(0,1); // 2
		verts_uv[3]	= new Vector2(percent ,1); // 3
		
        // The quad lies in the XZ plane, running from x=0 to x=percent and from z=0 to z=1.
        m_Mesh.vertices = new Vector3[]{
            new Vector3(0f, 0f, 0f), // 0 bl
            new Vector3(percent, 0f, 0f), // 1 br
            new Vector3(0f, 0f, 1f), // 2 tl

            new Vector3(percent, 0f, 1f) // 3 tr
        };
		m_Mesh.uv = verts_uv;
    }
}
