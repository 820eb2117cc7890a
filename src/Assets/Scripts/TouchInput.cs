using UnityEngine;

/** Sends OnDoTouchDown to the object that a touch falls on. **/

public class TouchInput : MonoBehaviour
{
	// Update is called once per frame
	void Update ()
	{
		if(Input.GetMouseButtonDown(0))
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			
			if(Physics.Raycast(ray, out hit))
				hit.collider.gameObject.SendMessage("OnDoTouchDown");
		}
	}
}
