/*
 * Rewrites the UVs of this object's mesh so its 24 vertices, in six groups of four, sample six
 * cells of a three-column texture grid that fill the lower two rows; Start reads the array, lets
 * SetUVs overwrite it and assigns it back to the mesh.
 */
using UnityEngine;

public class CubeTexture : MonoBehaviour
{
	void Start()
	{
		MeshFilter filter = GetComponent<MeshFilter>();
		Mesh mesh = null;
		if( filter != null )
		{
			mesh = filter.mesh;
		}
		// Meshes without exactly 24 UVs are skipped, since SetUVs writes the fixed indices 0 to
		// 23.
		if( mesh == null || mesh.uv.Length != 24 )
		{
			Debug.Log("Script needs to be attached to built-in cube");
			return;
		}
		
		Vector2[] uvs = mesh.uv;

		SetUVs(uvs);

		mesh.uv = uvs;
	}

	// Update is called once per frame
	void Update()
	{
	
	}


	void SetUVs(Vector2[] uvs)
	{
		// Cells span 0–0.333, 0.334–0.666 and 0.667–1 on each axis; groups do not follow index
		// order, e.g. 8, 9, 4 and 5 form the bottom middle cell.
		uvs[0] = new Vector2(0,0);
		uvs[1] = new Vector2(0.333f,0);
		uvs[2] = new Vector2(0,0.333f);
		uvs[3] = new Vector2(0.333f,0.333f);

		uvs[8] = new Vector2(0.334f,0);
		uvs[9] = new Vector2(0.666f,0);
		uvs[4] = new Vector2(0.334f,0.333f);
		uvs[5] = new Vector2(0.666f,0.333f);

		uvs[10] = new Vector2(0.667f,0);
		uvs[11] = new Vector2(1,0);
		uvs[6] = new Vector2(0.667f,0.333f);
		uvs[7] = new Vector2(1,0.333f);

		uvs[12] = new Vector2(0,0.334f);
		uvs[14] = new Vector2(0.333f,0.334f);

		uvs[15] = new Vector2(0,0.666f);
		uvs[13] = new Vector2(0.333f,0.666f);

		uvs[16] = new Vector2(0.334f,0.334f);
		uvs[18] = new Vector2(0.666f,0.334f);

		uvs[19] = new Vector2(0.334f,0.666f);
		uvs[17] = new Vector2(0.666f,0.666f);

		uvs[20] = new Vector2(0.667f,0.334f);
		uvs[22] = new Vector2(1,0.334f);

		uvs[23] = new Vector2(0.667f,0.666f);
		uvs[21] = new Vector2(1,0.666f);
	}
}
