/*
 * Tries to show one ad when the level starts, then loads scene 5. It records the outcome in
 * ApplicationVariables.m_adsResult: 0 finished, 1 skipped, 2 failed or unavailable. Ads polls each
 * frame until an ad is ready, the 10-second timeout passes or the platform turns out to be
 * unsupported.
 */
using UnityEngine;
using UnityEngine.Advertisements;


public class UnityAds : MonoBehaviour
{
	private float m_startTime;
	private bool m_bAds;
	private float m_timeout = 10.0f;



	void Awake()
	{
		if (Advertisement.isSupported)
		{
			Advertisement.allowPrecache = true;		//PreCache

			Advertisement.Initialize("YOUR_GAME_ID", false);		//Advertisement Initail!!!
		}
		else
		{
			Debug.Log("Platform not supported");
		}
	}



	// Use this for initialization
	void Start()
	{
		m_bAds = true;
		m_startTime= Time.timeSinceLevelLoad;
	}

	// Update is called once per frame
	void Update()
	{
		Ads ();
	}



	void Ads()
	{
		// m_bAds is cleared once the ad is shown or abandoned, so at most one attempt is made
		// after Start.
		if (!m_bAds)
			return;

		if (Advertisement.isSupported)
		{
			if (Advertisement.isInitialized && Advertisement.isReady())
			{
				ShowOptions options = new ShowOptions();
				options.pause = true;
				options.resultCallback = HandleShowResult;		//CallBack Function!!!

				//Caution!!!
				//If Start Ad when Timescale == 0, can't End Ad... :(
				Advertisement.Show(null, options);
			}
			else
			{
				// Elapsed time is measured from Start; e.g. starting at 0.5 s, the code gives up
				// on the first frame after 10.5 s, while the early return keeps polling until
				// then.
				if (Time.timeSinceLevelLoad - m_startTime > m_timeout)
				{
					ApplicationVariables.m_adsResult = 2;
					Application.LoadLevel(5);
				}
				else
				return;
			}
		}
		else
		{
			ApplicationVariables.m_adsResult = 2;
			Application.LoadLevel(5);
		}

		m_bAds = false;
	}

	void HandleShowResult(ShowResult result)
	{
		switch (result)
		{
			case ShowResult.Finished:
			{
				Debug.Log("The ad was successfully shown.");
					ApplicationVariables.m_adsResult = 0;
				break;
			}
			case ShowResult.Skipped:
			{
					Debug.Log("The ad was skipped before reaching the end.");
					ApplicationVariables.m_adsResult = 1;
				break;
			}
			case ShowResult.Failed:
			{
					Debug.LogError("The ad failed to be shown.");
					ApplicationVariables.m_adsResult = 2;
				break;
			}
		}

		Application.LoadLevel(5);
	}
}
