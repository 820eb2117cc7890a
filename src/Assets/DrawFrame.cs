/*
 * Every frame, outlines the front face of this object's mesh bounds with a five-point LineRenderer
 * loop whose colour cycles through five fixed values. Draw first advances the colour timer. It
 * then has GetFrameVertices rebuild all eight corners from the bounds, with random jitter and
 * conversion to world coordinates. Finally it feeds the four front corners to the renderer,
 * repeating the first to close the loop. The object also needs a MeshFilter, which is fetched
 * again each frame.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class DrawFrame : MonoBehaviour
{
	Vector3 m_frontTopLeftCorner;
	Vector3 m_frontTopRightCorner;
	Vector3 m_frontBottomLeftCorner;
	Vector3 m_frontBottomRightCorner;

	Vector3 m_backTopLeftCorner;
	Vector3 m_backTopRightCorner;
	Vector3 m_backBottomLeftCorner;
	Vector3 m_backBottomRightCorner;

	LineRenderer m_lineRenderer;

	/// <summary>
	/// Seconds left before m_colorIndex moves to the next entry of the colour array built in Draw.
	/// </summary>
	float m_colorDelay;
	int m_colorIndex;



	void Start()
	{
		m_lineRenderer = this.transform.gameObject.GetComponent<LineRenderer> ();
		m_lineRenderer.material = new Material(Shader.Find("Particles/Additive"));
		m_lineRenderer.SetWidth (0.2f, 0.2f);
		m_lineRenderer.SetVertexCount (5);

		m_colorDelay = 0.03f;
		m_colorIndex = 0;
	}

	void Update()
	{
		Draw ();
	}



	void GetFrameVertices()
	{
		var bounds = this.GetComponent<MeshFilter>().mesh.bounds;
		var pos = bounds.center;
		var range = bounds.extents;

		// Each half-size shifts by a random amount between -0.1 and 0.05, so the box mostly
		// shrinks slightly and shimmers from frame to frame.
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

		// TransformPoint applies this object's position, rotation and scale, turning the local
		// bounds corners into world coordinates.
		m_frontTopLeftCorner = this.transform.TransformPoint (m_frontTopLeftCorner);
		m_frontTopRightCorner = this.transform.TransformPoint (m_frontTopRightCorner);
		m_frontBottomLeftCorner = this.transform.TransformPoint (m_frontBottomLeftCorner);
		m_frontBottomRightCorner = this.transform.TransformPoint (m_frontBottomRightCorner);
		m_backTopLeftCorner = this.transform.TransformPoint (m_backTopLeftCorner);
		m_backTopRightCorner = this.transform.TransformPoint (m_backTopRightCorner);
		m_backBottomLeftCorner = this.transform.TransformPoint (m_backBottomLeftCorner);
		m_backBottomRightCorner = this.transform.TransformPoint (m_backBottomRightCorner);
	}

	void Draw()
	{
		Color[] colors1 = { new Color (1.0f, 0.0f, 0.0f, 1.0f)
			, new Color (0.0f, 1.0f, 0.0f, 1.0f)
			, new Color (0.0f, 0.0f, 1.0f, 1.0f)
			, new Color (1.0f, 1.0f, 1.0f, 1.0f)
			, new Color (0.0f, 0.0f, 0.0f, 1.0f)
		};

		// The index steps on the frame after the delay runs out: at 60 fps, 0.03 drops to about
		// 0.013, then to -0.003, then steps, so each colour shows for about three frames, and
		// index 4 wraps back to 0.
		if (m_colorDelay <= 0.0f)
		{
			m_colorDelay = 0.03f;
			m_colorIndex++;
			if (m_colorIndex > colors1.Length - 1)
				m_colorIndex = 0;
		}
		else
		{
			m_colorDelay -= Time.deltaTime;
		}

		m_lineRenderer.SetColors (colors1 [m_colorIndex], colors1 [m_colorIndex]);
		GetFrameVertices ();

		// Points 0 and 4 hold the same corner, closing the rectangle top-left, top-right,
		// bottom-right, bottom-left.
		m_lineRenderer.SetPosition (0, m_frontTopLeftCorner);
		m_lineRenderer.SetPosition (1, m_frontTopRightCorner);
		m_lineRenderer.SetPosition (2, m_frontBottomRightCorner);
		m_lineRenderer.SetPosition (3, m_frontBottomLeftCorner);
		m_lineRenderer.SetPosition (4, m_frontTopLeftCorner);
	}
}
