// Stand-in for 2D Toolkit's text mesh and sprites, which can't be had here: with no renderer, each
// holds what it would draw.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public int SortingOrder;
	/// <summary>Would rebuild the mesh from text; there is no mesh to build.</summary>
	public void Commit() { }
}

public class tk2dSprite : MonoBehaviour
{
	public Color color = Color.white;
	public string spriteName;
	public void SetSprite(string name) => spriteName = name;
}

public class tk2dClippedSprite : MonoBehaviour
{
	public Rect ClipRect;
}
