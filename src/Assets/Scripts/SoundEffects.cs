using UnityEngine;

/** Class to handle the playing of the sound effects. **/

[RequireComponent(typeof(AudioSource))]

public class SoundEffects : MonoBehaviour
{
	//Initialise the sound effect resources
	private AudioClip m_acButtonPressed;

	private AudioClip m_acQuit;
	
	private AudioClip m_acGoGoGo;
	
	private AudioClip m_acCanNotUse;
	
	private AudioClip m_acShapeMatch;
	private AudioClip m_acShapeNotMatch;
	private AudioClip m_acShapeSelected;
	
	private AudioClip m_acLighting;
	
	private AudioClip m_acThankYou;
	private AudioClip m_acGotSomething;
	
	//This function is used to initialise the class
	void Start()
	{
		// A minimum distance of 100 keeps the effects at full volume wherever the listener is.
		audio.minDistance = 100;
		
		//Load the sounds from the resource
		m_acButtonPressed = Resources.Load("Sounds/Sound04") as AudioClip;
		
		m_acQuit = Resources.Load("Sounds/Sound64") as AudioClip;
		
		m_acGoGoGo = Resources.Load("Sounds/Sound61") as AudioClip;
		
		m_acCanNotUse = Resources.Load("Sounds/Sound10") as AudioClip;
		
		// Any clip that fails to load stays null, and its Play call does nothing.
		m_acShapeMatch = Resources.Load("Sounds/FLOOP_BE") as AudioClip;
		m_acShapeNotMatch = Resources.Load("Sounds/A1_07135") as AudioClip;
		m_acShapeSelected = Resources.Load("Sounds/FLUB") as AudioClip;
		
		m_acLighting = Resources.Load("Sounds/Sound22") as AudioClip;
		
		m_acThankYou = Resources.Load("Sounds/Sound51") as AudioClip;
		m_acGotSomething = Resources.Load("Sounds/Sound53") as AudioClip;
	}
	
	void Update()
	{
	}
	
	//This function will play the button pressed sound effect
	public void Play_ButtonPressed()
	{
		Play(m_acButtonPressed, 1.0f);
	}

	public void Play_Quit()
	{
		Play(m_acQuit, 1.0f);
	}
	
	public void Play_GoGoGo()
	{
		Play(m_acGoGoGo, 1.0f);
	}
	
	public void Play_CanNotUse()
	{
		// Some effects play at lower volume, for example 0.5 here and 0.4 for a mismatch.
		Play(m_acCanNotUse, 0.5f);
	}
	
	public void Play_ShapeMatch()
	{
		Play(m_acShapeMatch, 1.0f);
	}
	public void Play_ShapeNotMatch()
	{
		Play(m_acShapeNotMatch, 0.4f);
	}
	public void Play_ShapeSelected()
	{
		Play(m_acShapeSelected, 1.0f);
	}
	
	public void Play_Lighting()
	{
		Play(m_acLighting, 0.5f);
	}
	
	public void Play_ThankYou()
	{
		Play(m_acThankYou, 1.0f);
	}
	
	public void Play_GotSomething()
	{
		Play(m_acGotSomething, 1.0f);
	}
	
	public void Play_WhatHappen()
	{
		// This reuses the quit clip.
		Play_Quit();
	}
	
	/// <summary>
	/// PlayOneShot lets effects overlap on one source. This differs from Music, which stops the
	/// current clip first.
	/// </summary>
	private void Play(AudioClip audioClip, float volume = 1)
	{
		//If the sound effect has been assigned play the sound
		if(audioClip != null)
		{
			//Play the sound effect
			audio.PlayOneShot(audioClip, volume);
		}
	}
}
