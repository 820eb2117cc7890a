/*
 * Drives one game shape that travels vertically with its parent object: up when m_direction is 1
 * and down when it is -1. Update starts the motion once, then each frame runs movement, the arc to
 * a new grid slot, the selection animation, the shrinking merge and two upward raycasts. Events go
 * by SendMessage to the main camera's object: contact with an opposite-direction shape, a touch,
 * and the first lightning link. Start and End method pairs switch each behaviour on and off.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class ShapeBrain : MonoBehaviour
{
	// for maingame :

	[HideInInspector] public int m_shapeType;

	/// <summary>
	/// Used as a multiplier on the per-frame step, so 1 moves the parent up and -1 down.
	/// </summary>
	[HideInInspector] public int m_direction;
	
	[HideInInspector] public int m_colorNo;

	// for mainbrain :

	int m_mainBranch;
	int m_subBranch;
	
	Transform m_tfMain;

	bool m_bMove; 	
	float m_moveDistance;
	[HideInInspector] public int m_moveDelay;
	float m_moveY;
	[HideInInspector] public float m_moveSpeed = 0.5f;

	[HideInInspector] public bool m_bMoveSlowDown;
	
	[HideInInspector] public int m_uniqueNo;
	[HideInInspector] public int m_rowNo;
	[HideInInspector] public int m_columnNo;
	
	// for selected :

	[HideInInspector] public bool m_bSelected;
	int m_selectedBranch;
	
	/// <summary>
	/// Gates touch handling and slowing; cleared when this shape meets an opposite shape, starts an
	/// arc, or is found blocked or linked above.
	/// </summary>
	[HideInInspector] public bool m_bTouchDownEnable;
	
	// for parabola :
	
	bool m_bParabola;
	int m_parabolaBranch;
	[HideInInspector] public bool m_bParabolaDone;
	Vector3 m_parabolaStartPos;
	Vector3 m_parabolaEndPos;
	float m_parabolaTime;
	int m_parabolaRowNo;
	int m_parabolaColumnNo;
	
	// for mix together :
	
	bool m_bMixTogether;
	[HideInInspector] public bool m_bMixTogetherDone;
	float m_mixTogetherScaleY;
	
	// for lighting :
	ThunderLighting m_lighting;
	GameObject m_glassCube;

	bool m_bLightingOnce;
	
	string m_info = string.Empty;
	
	void Start()
	{
		//Set trigger for collision
		transform.gameObject.GetComponent<Collider>().isTrigger = true;
		transform.gameObject.GetComponent<Rigidbody>().useGravity = false;

		// set lighting children - ThunderLighting.cs
		m_lighting = transform.gameObject.GetComponent<ThunderLighting>();
		m_lighting.EndLighting();
		
		// selected children
		
		m_glassCube = transform.Find("GlassCube").gameObject;
		m_glassCube.SetActive(false);
		
		// main

		m_tfMain = GameObject.FindGameObjectWithTag("MainCamera").transform;
		
		// brain:
		ChangeBranch(0);
		EndMove();
		EndParabola();
		EndMixTogether();
		
		m_bLightingOnce = true;
	}
	
	void Update ()
	{
		switch(m_mainBranch)
		{
		case 0 : // ready
			StartMove();
			ChangeBranch (1);
			break;
		case 1 : // play
			Move ();
			Parabola();
			Selected();
			MixTogether();

			RayCheck();
			ConnectingCheck();
			break;
		case 2 :
			break;
		}
	}
	
	public void ChangeBranch(int branch)
	{
		m_mainBranch = branch;
		m_subBranch = 0;
	}

	public void StartMove()
	{
		m_bMove = true;
		
		GetMoveDistance();
	}
	void EndMove()
	{
		m_bMove = false;
	}
	void Move()
	{
		if(!m_bMove)
			return;
		
		// While the delay runs, m_moveY is 0, so an arc in progress gets no vertical shift that
		// frame.
		if(m_moveDelay == 0)
		{
			m_moveY = m_moveDistance * m_direction;
			transform.parent.Translate(Vector3.up * m_moveY);
		}
		else
		{
			m_moveDelay--;
			
			m_moveY = 0;
		}
	}
	void GetMoveDistance()
	{
		// The step is applied per Update frame and uses the fixed timestep, not the frame time;
		// with 0.02 and speed 0.5 it is 0.01 units per frame.
		m_moveDistance = Time.fixedDeltaTime * m_moveSpeed;
	}
	
	public void SlowDown(bool bBack = false)
	{
		if(!m_bTouchDownEnable)
			return;

		// Passing true restores the full step from m_moveSpeed.
		if(bBack)
			GetMoveDistance();
		else
		{
			// Each slow-down keeps one third of the step: from 0.01 it drops to about 0.0033, and
			// a further call is refused because one third of that falls under 0.002.
			if(m_moveDistance - m_moveDistance*2.0f/3.0f < 0.002f)
				return;
			
			m_moveDistance -= m_moveDistance/3.0f*2.0f;
		}
	}
	
	//////////////////////////////////////////////////////////////////////
	
	public void StartMixTogether()
	{
		m_bMixTogether = true;
		m_bMixTogetherDone = false;
		
		m_mixTogetherScaleY = transform.parent.localScale.y;
	}
	public void EndMixTogether()
	{
		m_bMixTogether = false;
	}
	void MixTogether()
	{
		if(!m_bMixTogether)
			return;
		
		transform.parent.Translate(Vector3.up * m_moveDistance * m_direction);
		// The height shrinks per frame by twice the step times the starting height; from 1 with a
		// 0.01 step that is 0.02 per frame, about 50 frames until it reaches 0.01.
		transform.parent.localScale = new Vector3(transform.parent.localScale.x,
													transform.parent.localScale.y - m_mixTogetherScaleY*m_moveDistance*2.0f,
													transform.parent.localScale.z);
		
		if(transform.parent.localScale.y <= 0.01f)
		{
			m_bMixTogetherDone = true;
			EndMixTogether();
		}
	}
	
	//////////////////////////////////////////////////////////////////////

	void OnTriggerEnter(Collider other)
	{
		if(m_direction == -1)
		{
			EndMove();
			return;
		}

		ShapeBrain otherBrain = other.gameObject.GetComponent<ShapeBrain>();
		
		if(otherBrain != null)
		{
			// For two shapes going the same way, this one stops and is deselected unless either of
			// them is in its arc.
			if(m_direction == otherBrain.m_direction)
			{
				if(!m_bParabola && !otherBrain.m_bParabola)
				{
					EndSelected();
					EndMove();
				}
				
				return;
			}
			
			EndMove ();
			
			m_bTouchDownEnable = false;
			
			// The Vector2 packs the other shape's number first and this one's second.
			m_tfMain.gameObject.SendMessage("OnShapeBrainTriggerEnter", new Vector2(otherBrain.m_uniqueNo, m_uniqueNo));
		}
	}
	
	void OnDoTouchDown()
	{
		m_info = "OnDoTouchDown: " + m_uniqueNo;
		Debug.Log ("OnDoTouchDown: " + m_uniqueNo);
		
		if(m_direction == 1)
		{
			if(m_bTouchDownEnable)
			{
				m_tfMain.gameObject.SendMessage("OnShapeBrainTouchDown", m_uniqueNo);
				
				ShowEffect();
			}
		}
	}
	public void ShowEffect()
	{
		string effectName = string.Empty;
		
		switch(m_shapeType)
		{
			case 0 : effectName = "VotexCubeEffect"; break;
			case 1 : effectName = "VotexSphereEffect"; break;
		}
		
		transform.FindChild(effectName).GetComponent<ParticleSystem>().Stop();
		transform.FindChild(effectName).GetComponent<ParticleSystem>().Clear();
		transform.FindChild(effectName).GetComponent<ParticleSystem>().Play();
	}
	
	/////////////////////////////////////////////////////////
	
	public void StartSelected()
	{
		m_bSelected = true;
		
		// The branch follows the shape type: 0 spins each frame, 1 starts the animation once and
		// moves to 2, which idles.
		m_selectedBranch = m_shapeType;
	}
	public void EndSelected()
	{
		m_bSelected = false;
		
		switch(m_shapeType)
		{
		case 0 :
			transform.rotation = Quaternion.identity;
			break;
		case 1 :
			SphereAnimation(false);
			break;
		}
	}
	
	void Selected()
	{
		if(!m_bSelected)
			return;
		
		switch(m_selectedBranch)
		{
		case 0 :
			transform.Rotate(Vector3.forward * Time.deltaTime * 300.0f, Space.Self);
			break;
		case 1 :
			SphereAnimation(true);
			m_selectedBranch = 2;
			break;
		case 2 :
			break;
		}
	}
	
	void SphereAnimation(bool bPlay)
	{
		Animation animation = GetComponent<Animation>();
		
		if(animation != null)
		{
			if(bPlay)
			{
				if(!animation.isPlaying)
					animation.Play();
			}
			else
			{
				if(animation.isPlaying)
					animation.Stop();
			}
		}
	}
	///////////////////////////////////////////////////////
	public void StartParabola(Vector3 endPosition, int rowNo, int columnNo)
	{
		m_bParabola = true;
		m_bParabolaDone = false;
		
		m_parabolaStartPos = transform.parent.position;
		m_parabolaEndPos = endPosition;

		m_parabolaTime = 0.0f;
		
		m_parabolaRowNo = rowNo;
		m_parabolaColumnNo = columnNo;
		
		m_bTouchDownEnable = false;
	}
	public void EndParabola()
	{
		m_bParabola = false;
		m_bTouchDownEnable = true;
		
		EndSelected();
	}
	void Parabola()
	{
		if(!m_bParabola)
			return;

		// Time runs at four units per second, so an arc lasts about a quarter second.
		m_parabolaTime += 4.0f * Time.deltaTime;
		
		// Both ends shift by this frame's vertical step so the arc keeps pace with the column;
		// Move runs earlier in Update and sets m_moveY.
		m_parabolaStartPos.y += m_moveY;
		m_parabolaEndPos.y += m_moveY;
		
		transform.parent.position = GetParabola(m_parabolaStartPos, m_parabolaEndPos, -2.0f, m_parabolaTime);
		
		if(m_parabolaTime >= 1.0f)
		{
			// The last step may pass time 1, so the position is snapped to the end before the row
			// and column are taken over.
			transform.parent.position = m_parabolaEndPos;

			m_bParabolaDone = true;

			m_rowNo = m_parabolaRowNo;
			m_columnNo = m_parabolaColumnNo;
			
			EndParabola();
		}
	}
	
	Vector3 GetParabola(Vector3 start, Vector3 end, float height, float time)
	{
		Vector3 a = end - start;
		Vector3 p = start + time * a;
		// The straight line gets a z offset of sin(pi t) times height: zero at both ends, and -2
		// at t = 0.5 for the height passed in.
		p.z += Mathf.Sin(time * Mathf.PI) * height;
		
		return p;
	}
	
	/////////////////////////////////////////////////////////
	
	void RayCheck()
	{
		if(m_direction == -1 || m_bParabola)
			return;

		// The ray reaches the parent's height plus 0.25 upward. A hit on a shape not moving up
		// blocks touch, drops any selection, clears the main's last selected number, and shows the
		// glass cube if the colours differ.
		float distance = transform.parent.localScale.y + 0.25f;

		if(distance < 0.0f)
		{
			Debug.Log("distance = " + distance);
			return;
		}
		
		Ray ray = new Ray(transform.parent.position, new Vector3(0.0f, distance, 0.0f));
		
		RaycastHit hit;
		
		if(Physics.Raycast(ray, out hit, distance))
		{
			ShapeBrain otherBrain = hit.collider.gameObject.GetComponent<ShapeBrain>();
			
			if(otherBrain.m_direction == 1)
				return;

			m_bTouchDownEnable = false;
			
			if(m_bSelected)
			{
				EndSelected();
				
				m_tfMain.GetComponent<MainGame>().m_lastSelectedNo = -1;
			}
			
			if(otherBrain.m_colorNo != m_colorNo)
				m_glassCube.SetActive(true);
		}
	}
	
	void ConnectingCheck()
	{
		// Lighting is switched off first so the bolt shows only in frames where the link test
		// below passes.
		m_lighting.EndLighting();

		if(m_direction == -1 || m_bParabola)
			return;

		RaycastHit hit;
		
		if(Physics.Raycast(transform.parent.position, Vector3.up, out hit))
		{
			ShapeBrain otherBrain = hit.collider.gameObject.GetComponent<ShapeBrain>();
			
			if(otherBrain.m_direction == -1 && otherBrain.m_colorNo == m_colorNo && otherBrain.m_rowNo == m_rowNo)
			{
				m_bTouchDownEnable = false;

				if(m_bSelected)
				{
					EndSelected();
					
					m_tfMain.GetComponent<MainGame>().m_lastSelectedNo = -1;
				}
				
				// Six segments for short links and twelve when the hit is over 4 units away;
				// OnLighting is sent only on this shape's first link.
				int segment = 6;

				if(hit.distance > 4.0f)
					segment = 12;
				
				m_lighting.StartLighting(1, transform.parent.position, hit.transform.parent.position, segment);
				
				if(m_bLightingOnce)
				{
					m_tfMain.gameObject.SendMessage("OnLighting");

					m_bLightingOnce = false;
				}
				
				// Both shapes' steps grow by a tenth of the frame time on each linked frame, about
				// 0.0017 at 60 fps, so they close in faster.
				otherBrain.m_moveDistance += Time.deltaTime/10.0f;
				m_moveDistance += Time.deltaTime/10.0f;
			}
		}
	}
}
