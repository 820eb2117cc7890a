/*
 * Draws shimmering wireframe boxes around a list of cube objects with immediate-mode GL lines
 * after the camera renders. Because it relies on OnPostRender, it has effect only on a Camera's
 * object. Start seeds the list with the object named Cube, and other code can add, remove or clear
 * entries. For each listed object, OnPostRender draws four overlapping boxes per frame from
 * freshly jittered world-space bounds corners, in a colour stepping through five values. The
 * corner fields are scratch state, written by GetWireframeVertices and read straight afterwards.
 */
using UnityEngine;
using System.Collections.Generic;

public class WireframeCube : MonoBehaviour
{
	Vector3 m_frontTopLeftCorner;
	Vector3 m_frontTopRightCorner;
	Vector3 m_frontBottomLeftCorner;
	Vector3 m_frontBottomRightCorner;

	Vector3 m_backTopLeftCorner;
	Vector3 m_backTopRightCorner;
	Vector3 m_backBottomLeftCorner;
	Vector3 m_backBottomRightCorner;

	/// <summary>
	/// Static, so one material is built and shared by all instances.
	/// </summary>
	public static Material m_lineMaterial;

	int m_colorIndex;
	/// <summary>
	/// Seconds until the next colour step; it is counted down in OnPostRender, so it advances once
	/// per render of this camera.
	/// </summary>
	float m_colorDelay;

	List<GameObject> m_cubeList = new List<GameObject>();



	void Start()
	{
		AddCubeToList (GameObject.Find ("Cube"));
		m_colorIndex = 0;
		m_colorDelay = 0.04f;
	}

	void Update()
	{
	}



	/// <summary>
	/// There is no duplicate check, so an object added twice is drawn twice per frame.
	/// </summary>
	public void AddCubeToList(GameObject cube)
	{
		m_cubeList.Add (cube);
	}

	public void RemoveCubeFromList(GameObject cube)
	{
		// List.Remove drops only the first match, so a duplicated entry needs one call per copy.
		m_cubeList.Remove (cube);
	}

	public void ClearList()
	{
		m_cubeList.Clear ();
	}

	void GetWireframeVertices(GameObject cube)
	{
		// Each listed object must still exist and have a MeshFilter; the bounds are in the mesh's
		// local space and are jittered as in the following lines.
		var bounds = cube.GetComponent<MeshFilter>().mesh.bounds;
		var pos = bounds.center;
		var range = bounds.extents;

		range.x +=  Random.Range(-0.1f,0.05f);
		range.y +=  Random.Range(-0.1f,0.05f);
		range.z +=  Random.Range(-0.1f,0.05f);

		m_frontTopLeftCorner = new Vector3 (pos.x - range.x, pos.y + range.y, pos.z - range.z);
		m_frontTopRightCorner = new Vector3 (pos.x + range.x, pos.y + range.y, pos.z - range.z);
		m_frontBottomLeftCorner = new Vector3 (pos.x - range.x, pos.y - range.y, pos.z - range.z);
		m_frontBottomRightCorner = new Vector3 (pos.x + range.x, pos.y - range.y, pos.z - range.z);

		m_backTopLeftCorner = new Vector3 (pos.x - range.x, pos.y + range.y, pos.z + range.z);
		m_backTopRightCorner = new Vector3 (pos.x + range.x, pos.y + range.y, pos.z + range.z);
		m_backBottomLeftCorner = new Vector3 (pos.x - range.x, pos.y - range.y, pos.z + range.z);
		m_backBottomRightCorner = new Vector3 (pos.x + range.x, pos.y - range.y, pos.z + range.z);

		// Corners go through the cube's own transform, so the box follows its position, rotation
		// and scale.
		m_frontTopLeftCorner = cube.transform.TransformPoint (m_frontTopLeftCorner);
		m_frontTopRightCorner = cube.transform.TransformPoint (m_frontTopRightCorner);
		m_frontBottomLeftCorner = cube.transform.TransformPoint (m_frontBottomLeftCorner);
		m_frontBottomRightCorner = cube.transform.TransformPoint (m_frontBottomRightCorner);
		m_backTopLeftCorner = cube.transform.TransformPoint (m_backTopLeftCorner);
		m_backTopRightCorner = cube.transform.TransformPoint (m_backTopRightCorner);
		m_backBottomLeftCorner = cube.transform.TransformPoint (m_backBottomLeftCorner);
		m_backBottomRightCorner = cube.transform.TransformPoint (m_backBottomRightCorner);
	}


	static void CreateLineMaterial()
	{
		// Unity's bool conversion of an Object is false when it is null or destroyed, so the
		// material is built once and rebuilt only if it is lost.
		if (!m_lineMaterial)
		{
			// The inline shader blends by source alpha, skips depth writes and culling, and binds
			// vertex colour, so GL.Color decides the line colour.
			m_lineMaterial = new Material( "Shader \"Lines/Colored Blended\" { " +
				"SubShader { Pass { " +
				"Blend SrcAlpha OneMinusSrcAlpha " +
				"ZWrite Off Cull Off Fog { Mode Off } " +
				"BindChannels { " +
				"Bind \"vertex\", vertex Bind \"color\", color } " +
				"} } }" );
			// HideAndDontSave keeps the material and its shader out of the hierarchy and scene
			// saves, and keeps them from being unloaded with unused assets.
			m_lineMaterial.hideFlags = HideFlags.HideAndDontSave;
			m_lineMaterial.shader.hideFlags = HideFlags.HideAndDontSave;
		}
	}



	void OnPostRender()
	{
		Color[] colors1 = { new Color (1.0f, 0.0f, 0.0f, 1.0f)
								, new Color (0.0f, 1.0f, 0.0f, 1.0f)
								, new Color (0.0f, 0.0f, 1.0f, 1.0f)
								, new Color (1.0f, 1.0f, 1.0f, 1.0f)
								, new Color (0.0f, 0.0f, 0.0f, 1.0f)
							};

		CreateLineMaterial ();
		// Pass 0 must be active before GL.Begin so that the lines are drawn with this material.
		m_lineMaterial.SetPass (0);

		if (m_colorDelay <= 0.0f)
		{
			m_colorDelay = 0.04f;
			m_colorIndex++;
			if (m_colorIndex > colors1.Length - 1)
				m_colorIndex = 0;
		}
		else
		{
			m_colorDelay -= Time.deltaTime;
		}

		foreach (GameObject cube in m_cubeList)
		{
			// Four passes per cube, each with new random corners, give overlapping, slightly
			// offset boxes.
			for (int i = 0; i < 4; ++i)
			{
				GetWireframeVertices (cube);
				// GL.LINES joins vertices two by two, so shared corners are repeated: four front
				// edges, four back edges, then four edges joining front to back, 24 vertices in
				// all.
				GL.Begin (GL.LINES);
				GL.Color (colors1 [m_colorIndex]);

				GL.Vertex3 (m_frontTopLeftCorner.x, m_frontTopLeftCorner.y, m_frontTopLeftCorner.z);
				GL.Vertex3 (m_frontTopRightCorner.x, m_frontTopRightCorner.y, m_frontTopRightCorner.z);
				GL.Vertex3 (m_frontTopRightCorner.x, m_frontTopRightCorner.y, m_frontTopRightCorner.z);
				GL.Vertex3 (m_frontBottomRightCorner.x, m_frontBottomRightCorner.y, m_frontBottomRightCorner.z);

				GL.Vertex3 (m_frontBottomRightCorner.x, m_frontBottomRightCorner.y, m_frontBottomRightCorner.z);
				GL.Vertex3 (m_frontBottomLeftCorner.x, m_frontBottomLeftCorner.y, m_frontBottomLeftCorner.z);
				GL.Vertex3 (m_frontBottomLeftCorner.x, m_frontBottomLeftCorner.y, m_frontBottomLeftCorner.z);
				GL.Vertex3 (m_frontTopLeftCorner.x, m_frontTopLeftCorner.y, m_frontTopLeftCorner.z);

				GL.Vertex3 (m_backTopLeftCorner.x, m_backTopLeftCorner.y, m_backTopLeftCorner.z);
				GL.Vertex3 (m_backTopRightCorner.x, m_backTopRightCorner.y, m_backTopRightCorner.z);
				GL.Vertex3 (m_backTopRightCorner.x, m_backTopRightCorner.y, m_backTopRightCorner.z);
				GL.Vertex3 (m_backBottomRightCorner.x, m_backBottomRightCorner.y, m_backBottomRightCorner.z);

				GL.Vertex3 (m_backBottomRightCorner.x, m_backBottomRightCorner.y, m_backBottomRightCorner.z);
				GL.Vertex3 (m_backBottomLeftCorner.x, m_backBottomLeftCorner.y, m_backBottomLeftCorner.z);
				GL.Vertex3 (m_backBottomLeftCorner.x, m_backBottomLeftCorner.y, m_backBottomLeftCorner.z);
				GL.Vertex3 (m_backTopLeftCorner.x, m_backTopLeftCorner.y, m_backTopLeftCorner.z);

				GL.Vertex3 (m_frontTopLeftCorner.x, m_frontTopLeftCorner.y, m_frontTopLeftCorner.z);
				GL.Vertex3 (m_backTopLeftCorner.x, m_backTopLeftCorner.y, m_backTopLeftCorner.z);
				GL.Vertex3 (m_frontTopRightCorner.x, m_frontTopRightCorner.y, m_frontTopRightCorner.z);
				GL.Vertex3 (m_backTopRightCorner.x, m_backTopRightCorner.y, m_backTopRightCorner.z);

				GL.Vertex3 (m_frontBottomRightCorner.x, m_frontBottomRightCorner.y, m_frontBottomRightCorner.z);
				GL.Vertex3 (m_backBottomRightCorner.x, m_backBottomRightCorner.y, m_backBottomRightCorner.z);
				GL.Vertex3 (m_frontBottomLeftCorner.x, m_frontBottomLeftCorner.y, m_frontBottomLeftCorner.z);
				GL.Vertex3 (m_backBottomLeftCorner.x, m_backBottomLeftCorner.y, m_backBottomLeftCorner.z);

				GL.End ();
			}
		}
	}
}
