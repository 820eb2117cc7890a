/*
 * Handles the back button and quitting. BackButtonPressed plays a thank-you sound once, then
 * ButtonPressedCheck counts down 0.7 s before loading scene 0. On Android and iPhone, the Home,
 * Escape or Menu key quits, and on Android, pausing the app also quits.
 */
using UnityEngine;

public class MainAds : MonoBehaviour
{
	//Component.
	SoundEffects m_soundEffects;
	//~Component.

	//Button Pressed!!!
	/// //////////////////////////////////////////////////////////////////////
	bool m_bButtonPressed;
	float m_waitSecond;
	/// //////////////////////////////////////////////////////////////////////



	void Start()
	{
		// Requires a scene object named SoundEffects that carries a SoundEffects component.
		m_soundEffects = GameObject.Find ("SoundEffects").GetComponent<SoundEffects> ();
		m_bButtonPressed = false;
	}

	// Update is called once per frame
	void Update()
	{
		ButtonPressedCheck ();
		QuitCheck ();
	}

	public void BackButtonPressed()
	{
		// The flag ignores repeat presses, so the sound and the countdown start only once.
		if (!m_bButtonPressed)
		{
			m_soundEffects.Play_ThankYou();
			m_bButtonPressed = true;
			m_waitSecond = 0.7f;
		}
	}

	void ButtonPressedCheck()
	{
		if (m_bButtonPressed)
		{
			if (m_waitSecond <= 0.0f)
			{
				Application.LoadLevel(0);
			}
			else
			{
				m_waitSecond -= Time.deltaTime;
			}
		}
	}

	void QuitCheck()
	{
		if (Application.platform == RuntimePlatform.Android
			|| Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if (Input.GetKeyDown(KeyCode.Home)
			    || Input.GetKeyDown(KeyCode.Escape)
			    || Input.GetKeyDown(KeyCode.Menu))
			{
				Quit ();
			}
		}
	}

	void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus && Application.platform == RuntimePlatform.Android)
		{
			Quit ();
		}
	}

	public void Quit()
	{
		Application.Quit ();
	}
}
