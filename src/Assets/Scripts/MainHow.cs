/*
 * Shows a screen with an OK button. A press plays a click sound and latches, so later presses are
 * ignored. After a half-second countdown, scene 6 loads. On Android, pausing the application quits
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainHow : MonoBehaviour
{
	public Image m_howToPlay2;
	int m_pageNo;

	static int m_doItOnce;
	
	bool m_bButtonPressed;
	float m_waitSecond;
	
	SoundEffects m_soundEffects;
	
	// Use this for initialization
	void Start ()
	{
		// When the static counter holds 123456, scene 1 loads at once and the sound lookup and
		// flag reset are skipped.
		if(m_doItOnce == 123456)
			Application.LoadLevel(1);
		else
		{
			m_soundEffects = GameObject.Find("SoundEffects").GetComponent<SoundEffects>();
			
			m_bButtonPressed = false;
			m_pageNo = 0;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		ButtonPressedCheck();
	}
	
	public void OkButtonPressed()
	{
		if(!m_bButtonPressed)
		{
			m_soundEffects.Play_ButtonPressed();
			
			m_bButtonPressed = true;
			m_waitSecond = 0.5f;
		}
	}
	
	void ButtonPressedCheck()
	{
		if(m_bButtonPressed)
		{
			// The delay drops by each frame's deltaTime, so at 60 fps the load happens about 30
			// frames after the press.
			if(m_waitSecond <= 0.0f)
			{
				Application.LoadLevel(6);//gotoGame
			}
			else
				m_waitSecond -= Time.deltaTime;
		}
	}
	
	void QuitCheck()
	{
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if (Input.GetKeyDown(KeyCode.Home) || Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Menu))
			{
				Quit();
			}
		}
	}
	
	void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus && Application.platform == RuntimePlatform.Android)
		{
			Quit();
		}
	}
	
	public void Quit()
	{
		Application.Quit();
	}
}
