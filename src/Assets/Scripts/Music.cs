using UnityEngine;

/** Class to handle the playing of the background music. **/

[RequireComponent(typeof(AudioSource))]

public class Music : MonoBehaviour
{
	//Initialise the gamemusic resource
	private AudioClip m_acGame;
	
	// Use this for initialization
	void Start ()
	{
		//Set the minimum distance for the calculation of the sound volume to 100 so that the music can be heard even at a far distance
		audio.minDistance = 100;
		// The track loops until Play stops it for another clip.
		audio.loop = true;
		
		//Load the sound from the resource
		m_acGame = Resources.Load("Music/GameMusic6") as AudioClip;
	}

	// Update is called once per frame
	void Update ()
	{
		
	}

	public void Play_Game()
	{
		Play(m_acGame);
	}
	
	/// <summary>
	/// The current track is stopped before the new clip is assigned, so only one music stream
	/// plays. A null clip leaves the current music running.
	/// </summary>
	private void Play(AudioClip audioClip, float volume = 1)
	{
		if(audioClip != null)
		{
			//Stop any music playing so that it only plays one stream of music at a time
			audio.Stop();
			
			//Assign to track to the audio source
			audio.clip = audioClip;
			
			//Set the volume of the track to the specified amount (1 will be the default)
			audio.volume = volume;
			
			//Play the track
			audio.Play();
		}
	}
}
