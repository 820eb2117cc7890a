/*
 * Draws a jittering bolt along a LineRenderer between two points. StartLighting fixes the two end
 * vertices and the per-segment step. Update then moves each interior vertex to its evenly spaced
 * spot plus random offsets. This continues until EndLighting makes the line transparent and stops
 * the updates.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class ThunderLighting : MonoBehaviour
{
	//Variable.
	/// ///////////////////////////////////////////////////////////////////////
	private LineRenderer m_lineRenderer;

	[HideInInspector]
	public bool m_bLighting = false;
	/// <summary>
	/// 0 jitters y and z, 1 jitters x and z, and 2 jitters x and y; any other value leaves the
	/// interior vertices unmoved.
	/// </summary>
	private int m_axisMode = 0;

	private int m_segment = 12;
	private Vector3 m_deltaDir;
	private Vector3 m_fromPos;

	private Color m_color = new Color(0.243137255f, 0.427450980f, 0.972549020f, 0.5019607843f);
	/// ///////////////////////////////////////////////////////////////////////


	private float m_range = 0.2f;



	//Unity Event Function.
	/// ///////////////////////////////////////////////////////////////////////
	void Awake()
	{
		m_lineRenderer = this.transform.gameObject.GetComponent<LineRenderer>();
		m_lineRenderer.SetWidth (0.4f, 0.4f);

		// The line starts transparent and idle until StartLighting is called.
		EndLighting ();
	}



	// Update is called once per frame
	void Update()
	{
		Lighting ();
	}
	/// ///////////////////////////////////////////////////////////////////////



	//My Function.
	/// ///////////////////////////////////////////////////////////////////////
	public void StartLighting(int axisMode, Vector3 fromPos, Vector3 toPos, int segment)
	{
		m_bLighting = true;
		m_color.a = 0.5019607843f;
		m_lineRenderer.SetColors (m_color, m_color);

		m_axisMode = axisMode;
		m_segment = segment;

		m_lineRenderer.SetVertexCount (m_segment);
		m_lineRenderer.SetPosition (0, fromPos);
		m_lineRenderer.SetPosition (m_segment-1, toPos);

		m_fromPos = fromPos;
		// Step between neighbouring vertices; segment must be at least 2. With segment 12 from
		// (0,0,0) to (11,0,0), the step is (1,0,0) and vertices 1 to 10 sit at x = 1 to 10.
		m_deltaDir = (toPos - fromPos) / (m_segment - 1);
	}

	public void EndLighting()
	{
		m_bLighting = false;
		m_color.a = 0f;
		m_lineRenderer.SetColors(m_color, m_color);
	}

	void Lighting()
	{
		if (!m_bLighting)
			return;

		for (int i = 1; i < m_segment - 1; ++i)
		{
			Vector3 v = m_fromPos + m_deltaDir * i;

			switch (m_axisMode)
			{
				case 0:
					// Offsets on each jittered axis lie between -m_range and m_range, here ±0.2,
					// and are redrawn every frame.
					m_lineRenderer.SetPosition (i, new Vector3 (v.x, v.y+Random.Range(-m_range,m_range), v.z+Random.Range(-m_range,m_range)));
					break;
				case 1:
					m_lineRenderer.SetPosition (i, new Vector3 (v.x+Random.Range(-m_range,m_range), v.y, v.z+Random.Range(-m_range,m_range)));
					break;
				case 2:
					m_lineRenderer.SetPosition (i, new Vector3 (v.x+Random.Range(-m_range,m_range), v.y+Random.Range(-m_range,m_range), v.z));
					break;
			}
		}
	}
	/// ///////////////////////////////////////////////////////////////////////
}
