/*
 * Lets the player pick a difficulty with three buttons, which store 0, 1 or 2 in
 * ApplicationVariables.m_difficulty. A press plays a click and latches out further presses, then
 * scene 1 loads after a half-second countdown.
 */
using UnityEngine;

public class MainSelect : MonoBehaviour
{
	bool m_bPressed;
	float m_waitSecond;
	
	int m_buttonNo;
	
	SoundEffects m_soundEffects;
	
	// Use this for initialization
	void Start ()
	{
		m_soundEffects = GameObject.Find("SoundEffects").GetComponent<SoundEffects>();
		
		m_bPressed = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		ButtonPressedCheck();
	}
	public void EasyButtonPressed()
	{
		// The latch check sits in each public handler, so only the first press of any difficulty
		// button is recorded.
		if(!m_bPressed)
			ButtonPressed(0);
	}
	public void NormalButtonPressed()
	{
		if(!m_bPressed)
			ButtonPressed(1);
	}
	public void HardButtonPressed()
	{
		if(!m_bPressed)
			ButtonPressed(2);
	}
	void ButtonPressed(int btnNo)
	{
		m_soundEffects.Play_ButtonPressed();
		
		m_bPressed = true;
		m_waitSecond = 0.5f;
		// The difficulty is written at press time, before the delay, so the static value is
		// already set when scene 1 loads.
		ApplicationVariables.m_difficulty = btnNo;
	}
	
	void ButtonPressedCheck()
	{
		if(m_bPressed)
		{
			if(m_waitSecond <= 0.0f)
			{
				Application.LoadLevel(1);//gotoHow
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
