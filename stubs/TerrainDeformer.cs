// Stand-in for the TerrainDeformer script, which is not in this code: a 5 x 5 height grid, small
// enough to read, that Damage dents.
using UnityEngine;

public class TerrainDeformer : MonoBehaviour
{
	/// <summary>The side, in units, of the square the grid covers, centred on this object.</summary>
	public float width = 40;
	/// <summary>Heights of the cells, row by row along z.</summary>
	public float[] heights = new float[25];

	/// <summary>Lowers each cell whose centre is within size / 2 of the point, most at the point.</summary>
	public void Damage(Vector3 point, float size)
	{
		float cell = width / 5, radius = size / 2;
		for (int i = 0; i < heights.Length; i++)
		{
			var centre = transform.position + new Vector3((i % 5 - 2) * cell, 0, (i / 5 - 2) * cell);
			float distance = new Vector3(centre.x - point.x, 0, centre.z - point.z).magnitude;
			if (distance < radius) heights[i] -= 0.01f * (1 - distance / radius);
		}
	}
}
