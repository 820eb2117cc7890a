/*
 * Runs the title screen: starts the background music on the first frame, spins a glass effect and
 * routes three buttons. A press plays a sound, latches out further presses and records the button
 * in m_buttonNo. After a half-second countdown the choice loads scene 4, loads scene 3 with the
 * back button flag cleared, or quits.
 */
using UnityEngine;

public class MainTitle : MonoBehaviour
{
	bool m_bButtonPressed;
	float m_waitSecond;
	
	int m_buttonNo; // 0 : start, 1 : items, 2 : quit
	
	SoundEffects m_soundEffects;
	
	Music m_music;
	bool m_bPlayMusicOnce;
	
	// Use this for initialization
	void Start ()
	{
		m_bButtonPressed = false;
		
		m_soundEffects = GameObject.Find("SoundEffects").GetComponent<SoundEffects>();
		m_music = GameObject.Find("Music").GetComponent<Music>();
		
		m_bPlayMusicOnce = true;
	}
	
	public GameObject m_colorfulGlassEffect;
	void Update()
	{
		// Music starts here rather than in Start because Music.Start loads the clip and Music.Play
		// does nothing while the clip is still null.
		if(m_bPlayMusicOnce)
		{
			m_bPlayMusicOnce = false;

			m_music.Play_Game();
		}
		
		// Turns the effect 100 degrees per second about its own up axis, in the negative
		// direction.
		m_colorfulGlassEffect.transform.Rotate(Vector3.up * Time.deltaTime * -100.0f, Space.Self);
		
		ButtonPressedCheck();
		QuitCheck();
	}
	
	public void StartButtonPressed()
	{
		if(!m_bButtonPressed)
		{
			m_soundEffects.Play_ButtonPressed();
			
			m_bButtonPressed = true;
			m_waitSecond = 0.5f;
			m_buttonNo = 0;
		}
	}
	
	public void ItemsButtonPressed()
	{
		if(!m_bButtonPressed)
		{
			m_soundEffects.Play_ButtonPressed();
			
			m_bButtonPressed = true;
			m_waitSecond = 0.5f;
			m_buttonNo = 1;
		}
	}
	
	public void QuitButtonPressed()
	{
		if(!m_bButtonPressed)
		{
			m_soundEffects.Play_Quit();
			
			m_bButtonPressed = true;
			m_waitSecond = 0.5f;
			m_buttonNo = 2;
		}
	}
	
	void ButtonPressedCheck()
	{
		if(m_bButtonPressed)
		{
			if(m_waitSecond <= 0.0f)
			{
				switch(m_buttonNo)
				{
				case 0:
					Application.LoadLevel(4);//gotoSelect
					break;
				case 1:
					// MainItems hides its back button while this flag is false.
					ApplicationVariables.m_bShowBackButton = false;
					Application.LoadLevel(3);
					break;
				case 2:
					Quit();
					break;
				}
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
