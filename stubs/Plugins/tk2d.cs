// Stand-in for tk2d (2D Toolkit) sprites and text meshes: they hold what the scripts set; nothing is drawn.
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
	public int spriteId;
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
	public void Commit() {}
}
