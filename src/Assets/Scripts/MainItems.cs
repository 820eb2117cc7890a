/*
 * Shows the stored counts of two items as "count of 9" digit displays and offers two buttons. Each
 * press plays a click, latches out further presses and records which button it was. After a
 * half-second countdown it loads scene 2 or scene 0. A static flag in ApplicationVariables decides
 * whether the back button is visible.
 */
using UnityEngine;

public class MainItems : MonoBehaviour
{
	bool m_bPressed;
	float m_waitSecond;
	
	SoundEffects m_soundEffects;
	
	int m_buttonNo;
	void Start ()
	{
		m_bPressed = false;
		
		m_soundEffects = GameObject.Find("SoundEffects").GetComponent<SoundEffects>();
		
		ShowItemsNum();
		
		if(ApplicationVariables.m_bShowBackButton)
		{
			m_backButton.SetActive(true);
		}
		else
		{
			m_backButton.SetActive(false);
		}
	}
	void Update ()
	{
		ButtonPressedCheck();
		QuitCheck();
	}
	
	public Numbers m_itemSNumbers;
	public Numbers m_itemHNumbers;
	void ShowItemsNum()
	{
		int slowDownCount, helpCount;
		
		// Saved counts are used only when the stored "Key" string matches exactly; with no match,
		// both displays show 3.
		if(PlayerPrefs.GetString("Key") == "sample studio swap to match color")
		{
			slowDownCount = PlayerPrefs.GetInt("ItemSlowDownCount");
			helpCount = PlayerPrefs.GetInt("ItemHelpCount");
		}
		else
		{
			slowDownCount = 3;
			helpCount = 3;
		}
		
		m_itemSNumbers.ShowCurrentSlashMax(slowDownCount, 9);
		m_itemHNumbers.ShowCurrentSlashMax(helpCount, 9);
	}
	
	public GameObject m_backButton;
	public void GoGetItemButtonPressed()
	{
		if(!m_bPressed)
		{
			m_soundEffects.Play_ButtonPressed();
			
			m_bPressed = true;
			m_waitSecond = 0.5f;
			m_buttonNo = 0;
		}
	}
	public void BackButtonPressed()
	{
		if(!m_bPressed)
		{
			m_soundEffects.Play_ButtonPressed();
			
			m_bPressed = true;
			m_waitSecond = 0.5f;
			m_buttonNo = 1;
		}
	}
	void ButtonPressedCheck()
	{
		if(m_bPressed)
		{
			if(m_waitSecond <= 0.0f)
			{
				// m_buttonNo is set at press time: 0 for the go-get button and 1 for back.
				switch(m_buttonNo)
				{
				case 0:
				Application.LoadLevel(2);//gotoItems2
					break;
				case 1:
				Application.LoadLevel(0);//gotoTitle
					break;
				}
			}
			else
				m_waitSecond -= Time.deltaTime;
		}
	}
	
	void QuitCheck()
	{
		// On Android and iPhone, Home, Escape or Menu quits the application; other platforms
		// ignore these keys.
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
