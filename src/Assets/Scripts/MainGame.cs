/*
 * Runs a color-matching board: each level it builds a grid of top shapes and a shuffled copy of
 * their colors as bottom shapes, and ShapeBrain components on those shapes report taps and
 * top/bottom collisions back into the private On... handlers here. Update drives a state machine
 * in m_mainBranch (0 builds a level, 1 idles, 2 waits for game over after a mismatch, 3 shows the
 * game-over menu after a delay, 4 moves to the next level after a delay), then ticks the per-frame
 * helpers for merged shapes, particle cleanup, delayed buttons and the hint, reminder and
 * new-high-score animations. Score, per-difficulty high scores and the two item counters live in
 * fields and are written to PlayerPrefs by SaveData. GetLevelData must run before MatchMap,
 * because it sets the height and speed that MatchMap reads.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class MainGame : MonoBehaviour
{
	/// <summary>
	/// Selects the match rule in OnShapeBrainTriggerEnter; Reset always sets it to 1, the color
	/// rule.
	/// </summary>
	public int m_gameMode = 1;
	/// <summary>
	/// Zero-based level, raised in branch 4 and capped at 100. At level 0, item presses don't use
	/// up the stored counts.
	/// </summary>
	private int m_gameLevel = 0;
	/// <summary>
	/// Set by LevelEasy, LevelNormal or LevelHard, then copied into every ShapeBrain's m_moveSpeed
	/// by MatchMap.
	/// </summary>
	private float m_gameSpeed = 0;
	/// <summary>
	/// Root clones of every live shape, top and bottom; lookups by unique number scan this list.
	/// </summary>
	private List<GameObject> m_shapeList = new List<GameObject>();
	/// <summary>
	/// Only prefabs[0] is instantiated, and GetShapeName expects its clone to be named
	/// "ShapeCube(Clone)" or "ShapeSphere(Clone)".
	/// </summary>
	public GameObject[] prefabs;

	/// <summary>
	/// Current Update state, changed only through ChangeBranch.
	/// </summary>
	private int m_mainBranch = 0;
	private int m_subBranch = 0;

	/// <summary>
	/// Unique number of the shape waiting for a swap partner, or -1 when none is selected.
	/// </summary>
	[HideInInspector] public int m_lastSelectedNo = -1;
	private int m_score = 0;
	private int m_hiScoreEasy = 0;
	private int m_hiScoreNormal = 0;
	private int m_hiScoreHard = 0;
	/// <summary>
	/// Holds the high score of the current difficulty; GetHiScore refreshes it from the three
	/// per-difficulty fields and StoreHiScore writes it back.
	/// </summary>
	private int m_hiScore = 0;
	public Numbers m_scoreNumbers;
	public Numbers m_hiScoreNumbers;
	/// <summary>
	/// width * height, which is the number of top shapes and also of bottom shapes; the level is
	/// passed when this many bottom shapes have merged.
	/// </summary>
	private int m_levelPassCount = 0;
	/// <summary>
	/// Per-level counters, reset in branch 0: bottom shapes that finished merging, matching
	/// collisions and mismatching collisions.
	/// </summary>
	private int m_mixTogetherCount = 0;
	private int m_matchCount = 0;
	private int m_notMatchCount = 0;

	private int m_mapHeight;
	private int m_mapWidth;

	public GameObject m_gameOverMenu;

	public GameObject[] m_pePrefabs;
	private List<GameObject> m_peList = new List<GameObject>();

	/// <summary>
	/// One countdown shared by branch 3, branch 4 and ButtonPressedCheck.
	/// </summary>
	private float m_waitSecond = 0;

	private int m_itemSlowDownCount = 0;
	private int m_itemHelpCount = 0;
	public Numbers m_itemHNumbers;
	public Numbers m_itemSNumbers;
	/// <summary>
	/// Items are usable from level build until the first mismatch.
	/// </summary>
	private bool m_bItemEnable = false;
	/// <summary>
	/// Limits the slow-down item to one use per level unless m_bItemInfinite is set.
	/// </summary>
	private bool m_bItemSlowDownOnce = true;

	private SoundEffects m_soundEffects;
	private Music m_music;

	private bool m_bButtonPressed = false;
	/// <summary>
	/// 0 means Try Again (Reset), 1 means Title (load scene 0).
	/// </summary>
	private int m_buttonNo;

	public GameObject[] m_backgroundEffects;
	private bool m_bNewHiScore = false;
	private float m_newHiScoreDuration;
	public GameObject m_wordNew;
	private bool m_bNew = false;
	private float m_newDelay;

	public GameObject m_handTap1;
	public GameObject m_handTap2;
	public GameObject m_wordTap1;
	public GameObject m_wordTap2;
	private bool m_bHint = false;
	private bool m_bHintTap1 = false;
	private bool m_bHintTap2 = false;
	private bool m_bHintShake = false;
	private float m_hintDelay = 0;
	/// <summary>
	/// Holds a sentinel once the hint for levels 0 and 1 has been attempted; branch 0 clears it for
	/// those levels.
	/// </summary>
	private int m_doItOnce = 0;

	/// <summary>
	/// Pair of touchable bottom shapes found by AutoSwapToMatch; Hint follows them and Swap
	/// exchanges them.
	/// </summary>
	private ShapeBrain m_autoSwapToMatch1;
	private ShapeBrain m_autoSwapToMatch2;

	public GameObject m_wordUseItem;
	private bool m_bRemind = false;
	private bool m_bRemindShake = false;
	private float m_remindDelay;
	private Vector3 m_remindPos;
	private float m_remindDuration;

	/// <summary>
	/// Static, so it keeps its value across scene reloads; once any item is used, StartRemind no
	/// longer shows the reminder.
	/// </summary>
	private static bool m_bItemAlreadyUsed = false;

	/// <summary>
	/// Buffers shapes to drop from m_shapeList, which can't be changed while its foreach loop is
	/// running.
	/// </summary>
	private List<GameObject> m_removeList = new List<GameObject>();

	private string m_info = string.Empty;

	public Image m_difficulty;
	/// <summary>
	/// Indexed by ApplicationVariables.m_difficulty, so it needs one sprite per difficulty value in
	/// use.
	/// </summary>
	public Sprite[] m_difficultySPs;

	/// <summary>
	/// When set, items work with a count of zero, counts never go down, and slow-down isn't limited
	/// to one use per level.
	/// </summary>
	public bool m_bItemInfinite = false;

	/// <summary>
	/// Caches the reminder's resting position before any shaking moves it. ReadData must come
	/// before Reset, because Reset shows the loaded high scores and item counts.
	/// </summary>
	void Start()
	{
		m_soundEffects = GameObject.Find("SoundEffects").GetComponent<SoundEffects>();
		m_music = GameObject.Find("Music").GetComponent<Music>();
		
		m_remindPos = m_wordUseItem.transform.localPosition;
		
		m_backgroundEffects[0].particleSystem.Play();
		
		ReadData();
		
		Reset();
	}

	/// <summary>
	/// Starts a new run at level 0; ChangeBranch(0) makes the next Update rebuild the board.
	/// </summary>
	public void Reset()
	{
		m_gameMode = 1;
		m_gameLevel = 0;
		
		m_gameOverMenu.SetActive(false);
		
		m_bButtonPressed = false;
		
		m_score = 0;
		ShowScore();
		
		ChangeBranch(0);
	}

	void Update()
	{
		switch (m_mainBranch)
		{
		// Builds the level and moves to branch 1 in the same frame. At level 0 it also starts the
		// music, ends any high-score celebration and shows the item reminder.
		case 0:
			ForceDestroyObjectsInShapeList();
			ForceDestroyObjectsInPEList();
			
			GetLevelData();
			
			MatchMap(m_mapWidth, m_mapHeight);
			
			m_lastSelectedNo = -1;
			m_mixTogetherCount = 0;
			m_matchCount = 0;
			m_notMatchCount = 0;
			
			m_bItemEnable = true;
			m_bItemSlowDownOnce = true;
			
			EndHint();
			EndRemind();
			
			if (m_gameLevel == 0)
			{
				if (m_soundEffects)
				{
					m_soundEffects.Play_GoGoGo();
				}
				if (m_music)
				{
					m_music.Play_Game();
				}
			}
			
			// Levels 0 and 1 get the tap hint, started once in branch 1.
			if (m_gameLevel < 2)
			{
				m_doItOnce = 0;
			}
			
			if (m_gameLevel == 0)
			{
				EndNewHiScore();
				
				StartRemind();
			}
			
			ChangeBranch(1);
			break;
		case 1:
			// The sentinel is set even when StartHint finds no pair, so the hint isn't retried
			// from here.
			if (m_gameLevel < 2 && m_doItOnce != 123456)
			{
				StartHint();
				m_doItOnce = 123456;
			}
			break;
		// Entered after a mismatch. m_levelPassCount / m_mapHeight is the row width; with 5x2, 10
		// / 2 = 5, so the game ends once at least 5 collisions have resolved and every match has
		// finished merging.
		case 2:
			Debug.Log("m_matchCount=" + m_matchCount + ", m_notMatchCount=" + m_notMatchCount+ ", m_mixTogetherCount=" + m_mixTogetherCount);
			if (m_matchCount + m_notMatchCount >= m_levelPassCount / m_mapHeight && m_mixTogetherCount == m_matchCount)
			{
				StopAllShapesWorking();
				
				m_waitSecond = 0.6f;
				
				ChangeBranch(3);
			}
			break;
		// After 0.6 s the menu appears and the state returns to idle, so the menu is shown only
		// once.
		case 3:
			if ((m_waitSecond -= Time.deltaTime) < 0)
			{
				EndHint();
				
				m_gameOverMenu.SetActive(true);
				
				ChangeBranch(1);
			}
			break;
		// After 0.4 s the next level is built; at the cap of 100, GetLevelData uses five rows.
		case 4:
			if ((m_waitSecond -= Time.deltaTime) < 0)
			{
				m_gameLevel++;
				if (m_gameLevel > 100)
				{
					m_gameLevel = 100;
				}
				ChangeBranch(0);
			}
			break;
		default:
			break;
		}
		
		// These helpers run every frame, whatever the branch.
		MixTogetherDoneCheck();
		
		CheckParticleEffectList();
		
		ButtonPressedCheck();
		
		NewHiScore();
		Hint();
		Remind();
		
		QuitCheck();
	}

	/// <summary>
	/// Shows both hands and labels only when a useful swap exists; otherwise the hint state is left
	/// unchanged.
	/// </summary>
	private void StartHint()
	{
		if (AutoSwapToMatch())
		{
			m_bHint = true;
			
			m_handTap1.SetActive(true);
			m_handTap2.SetActive(true);
			m_wordTap1.SetActive(true);
			m_wordTap2.SetActive(true);
			
			m_bHintTap1 = true;
			m_bHintTap2 = true;
			m_bHintShake = true;
			m_hintDelay = 0.1f;
		}
	}

	private void EndHint()
	{
		m_bHint = false;
		
		m_handTap1.SetActive(false);
		m_handTap2.SetActive(false);
		m_wordTap1.SetActive(false);
		m_wordTap2.SetActive(false);
	}

	/// <summary>
	/// Keeps each hand and label over its chosen shape's root, toggling a shake offset every 0.1 s
	/// (hand y -0.3 or -0.1, label y +1.3 or +1.1). A marker hides once its shape stops accepting
	/// touches.
	/// </summary>
	private void Hint()
	{
		if (!m_bHint)
		{
			return;
		}
		
		if (m_bHintTap1)
		{
			if (m_autoSwapToMatch1.m_bTouchDownEnable)
			{
				m_handTap1.transform.localPosition = new Vector3(m_autoSwapToMatch1.transform.parent.localPosition.x + 0.5f, (!m_bHintShake ? m_autoSwapToMatch1.transform.parent.localPosition.y - 0.3f : m_autoSwapToMatch1.transform.parent.localPosition.y - 0.1f), m_handTap1.transform.localPosition.z);
				m_wordTap1.transform.localPosition = new Vector3(m_autoSwapToMatch1.transform.parent.localPosition.x, (!m_bHintShake ? m_autoSwapToMatch1.transform.parent.localPosition.y + 1.3f : m_autoSwapToMatch1.transform.parent.localPosition.y + 1.1f), m_wordTap1.transform.localPosition.z);
			}
			else
			{
				m_bHintTap1 = false;
				m_handTap1.SetActive(false);
				m_wordTap1.SetActive(false);
			}
		}
		
		if (m_bHintTap2)
		{
			if (m_autoSwapToMatch2.m_bTouchDownEnable)
			{
				m_handTap2.transform.localPosition = new Vector3(m_autoSwapToMatch2.transform.parent.localPosition.x + 0.5f, (!m_bHintShake ? m_autoSwapToMatch2.transform.parent.localPosition.y - 0.3f : m_autoSwapToMatch2.transform.parent.localPosition.y - 0.1f), m_handTap2.transform.localPosition.z);
				m_wordTap2.transform.localPosition = new Vector3(m_autoSwapToMatch2.transform.parent.localPosition.x, (!m_bHintShake ? m_autoSwapToMatch2.transform.parent.localPosition.y + 1.3f : m_autoSwapToMatch2.transform.parent.localPosition.y + 1.1f), m_wordTap2.transform.localPosition.z);
			}
			else
			{
				m_bHintTap2 = false;
				m_handTap2.SetActive(false);
				m_wordTap2.SetActive(false);
			}
		}
		
		if ((m_hintDelay -= Time.deltaTime) < 0)
		{
			m_hintDelay = 0.1f;
			m_bHintShake = !m_bHintShake;
		}
		
		// Once either shape of the pair is tapped, it searches for a new pair each frame; if one
		// is found, both markers reappear on it.
		if (!m_bHintTap1 || !m_bHintTap2)
		{
			StartHint();
		}
	}

	/// <summary>
	/// Shows the use-item word for 4 seconds, bobbing it up by 0.2 every 0.1 s.
	/// </summary>
	private void StartRemind()
	{
		if (m_bItemAlreadyUsed)
		{
			return;
		}
		
		m_bRemind = true;
		
		m_wordUseItem.SetActive(true);
		m_wordUseItem.transform.localPosition = m_remindPos;
		m_bRemindShake = true;
		m_remindDelay = 0.1f;
		m_remindDuration = 4;
	}

	private void EndRemind()
	{
		m_bRemind = false;
		
		m_wordUseItem.SetActive(false);
	}

	private void Remind()
	{
		if (!m_bRemind)
		{
			return;
		}
		
		if ((m_remindDelay -= Time.deltaTime) < 0)
		{
			m_remindDelay = 0.1f;
			m_bRemindShake = !m_bRemindShake;
			if (m_bRemindShake)
			{
				m_wordUseItem.transform.localPosition = m_remindPos;
			}
			else
			{
				m_wordUseItem.transform.localPosition = new Vector3(m_remindPos.x, m_remindPos.y + 0.2f, m_remindPos.z);
			}
		}
		
		if ((m_remindDuration -= Time.deltaTime) < 0)
		{
			EndRemind();
		}
	}

	/// <summary>
	/// Width is fixed at 5; the table gives the row count for levels 0 to 99. Difficulty values
	/// other than 0 and 2 use normal speeds.
	/// </summary>
	private void GetLevelData()
	{
		int[] mapHeightList = { 1, 1, 1, 2, 1, 2, 1, 2, 2, 1, 2, 2, 1, 2, 2, 3, 1, 2, 2, 3, 1, 2, 3, 1, 2, 3, 1, 2, 3, 1, 2, 3, 2, 3, 1, 2, 3, 2, 3, 1, 3, 2, 3, 2, 1, 3, 2, 3, 2, 1, 3, 3, 2, 2, 1, 3, 3, 2, 2, 1, 3, 3, 3, 1, 3, 3, 3, 1, 3, 3, 3, 3, 2, 3, 3, 3, 3, 2, 4, 3, 4, 3, 2, 4, 4, 3, 4, 4, 3, 2, 4, 4, 4, 3, 4, 4, 4, 3, 4, 4 };
		
		m_mapWidth = 5;
		
		if (m_gameLevel < 100)
		{
			m_mapHeight = mapHeightList[m_gameLevel];
		}
		else
		{
			m_mapHeight = 5;
		}
		
		switch (ApplicationVariables.m_difficulty)
		{
		case 0:
			LevelEasy(m_mapHeight);
			break;
		case 1:
		default:
			LevelNormal(m_mapHeight);
			break;
		case 2:
			LevelHard(m_mapHeight);
			break;
		}
	}

	/// <summary>
	/// Speed is a base chosen by row count plus random jitter (Random.Range with floats includes
	/// both ends). For example, height 2 gives 0.45 to 0.55. Levels 0 and 1 at height 1 get the
	/// lower base.
	/// </summary>
	private void LevelEasy(int mapHeight)
	{
		switch (mapHeight)
		{
		case 1:
			if (m_gameLevel < 2)
			{
				m_gameSpeed = 0.35f + Random.Range(0.0f, 0.10f);
			}
			else
			{
				m_gameSpeed = 0.4f + Random.Range(0.0f, 0.10f);
			}
			break;
		case 2:
			m_gameSpeed = 0.45f + Random.Range(0.0f, 0.10f);
			break;
		case 3:
			m_gameSpeed = 0.4f + Random.Range(0.0f, 0.05f);
			break;
		case 4:
			m_gameSpeed = 0.35f + Random.Range(0.0f, 0.05f);
			break;
		case 5:
			m_gameSpeed = 0.3f + Random.Range(0.0f, 0.05f);
			break;
		}
	}

	/// <summary>
	/// Same scheme as LevelEasy with higher bases; for example, height 3 gives 0.50 to 0.55.
	/// </summary>
	private void LevelNormal(int mapHeight)
	{
		switch (mapHeight)
		{
		case 1:
			if (m_gameLevel < 2)
			{
				m_gameSpeed = 0.5f + Random.Range(0.0f, 0.10f);
			}
			else
			{
				m_gameSpeed = 0.65f + Random.Range(0.0f, 0.10f);
			}
			break;
		case 2:
			m_gameSpeed = 0.6f + Random.Range(0.0f, 0.10f);
			break;
		case 3:
			m_gameSpeed = 0.5f + Random.Range(0.0f, 0.05f);
			break;
		case 4:
			m_gameSpeed = 0.45f + Random.Range(0.0f, 0.05f);
			break;
		case 5:
			m_gameSpeed = 0.4f + Random.Range(0.0f, 0.05f);
			break;
		}
	}

	/// <summary>
	/// Same scheme with the highest bases; after level 1, height 1 gives 1.0 to 1.1.
	/// </summary>
	private void LevelHard(int mapHeight)
	{
		switch (mapHeight)
		{
		case 1:
			if (m_gameLevel < 2)
			{
				m_gameSpeed = 0.6f + Random.Range(0.0f, 0.10f);
			}
			else
			{
				m_gameSpeed = 1.0f + Random.Range(0.0f, 0.10f);
			}
			break;
		case 2:
			m_gameSpeed = 0.8f + Random.Range(0.0f, 0.10f);
			break;
		case 3:
			m_gameSpeed = 0.65f + Random.Range(0.0f, 0.05f);
			break;
		case 4:
			m_gameSpeed = 0.6f + Random.Range(0.0f, 0.05f);
			break;
		case 5:
			m_gameSpeed = 0.55f + Random.Range(0.0f, 0.05f);
			break;
		}
	}

	/// <summary>
	/// m_bButtonPressed blocks further presses; the action itself runs in ButtonPressedCheck after
	/// 0.5 s. Reset clears the flag again.
	/// </summary>
	public void TryAgainButtonPressed()
	{
		if (m_bButtonPressed == false)
		{
			m_soundEffects.Play_ButtonPressed();
			
			m_bButtonPressed = true;
			m_waitSecond = 0.5f;
			m_buttonNo = 0;
		}
	}

	public void TitleButtonPressed()
	{
		if (m_bButtonPressed == false)
		{
			m_soundEffects.Play_ButtonPressed();
			
			m_bButtonPressed = true;
			m_waitSecond = 0.5f;
			m_buttonNo = 1;
		}
	}

	/// <summary>
	/// Counts the button delay down, then runs the chosen action.
	/// </summary>
	private void ButtonPressedCheck()
	{
		if (m_bButtonPressed)
		{
			if (m_waitSecond <= 0)
			{
				switch (m_buttonNo)
				{
				case 0:
					Reset();
					break;
				case 1:
					Application.LoadLevel(0);
					break;
				default:
					break;
				}
			}
			else
			{
				m_waitSecond -= Time.deltaTime;
			}
		}
	}

	/// <summary>
	/// Disables touches on every shape and switches each ShapeBrain to its branch 2.
	/// </summary>
	private void StopAllShapesWorking()
	{
		foreach (GameObject go in m_shapeList)
		{
			ShapeBrain sb = GetShapeBrain(go);
			sb.m_bTouchDownEnable = false;
			sb.ChangeBranch(2);
		}
	}

	private void ChangeBranch(int branch)
	{
		m_mainBranch = branch;
		m_subBranch = 0;
	}

	/// <summary>
	/// With the marker key present, saved data is loaded. The first time the DoItOnceForSelectLevel
	/// flag is missing, the value under HiScore becomes the hard high score and easy and normal
	/// start at zero; after that the three per-difficulty keys are read. Without the marker, scores
	/// start at zero and each item count at 3.
	/// </summary>
	private void ReadData()
	{
		if (PlayerPrefs.GetString("Key") == "sample studio swap to match color")
		{
			if (PlayerPrefs.GetInt("DoItOnceForSelectLevel") != 1234567)
			{
				PlayerPrefs.SetInt("DoItOnceForSelectLevel", 1234567);
				m_hiScoreEasy = 0;
				m_hiScoreNormal = 0;
				m_hiScoreHard = PlayerPrefs.GetInt("HiScore");
			}
			else
			{
				m_hiScoreEasy = PlayerPrefs.GetInt("HiScoreEasy");
				m_hiScoreNormal = PlayerPrefs.GetInt("HiScoreNormal");
				m_hiScoreHard = PlayerPrefs.GetInt("HiScoreHard");
			}
			
			m_itemSlowDownCount = PlayerPrefs.GetInt("ItemSlowDownCount");
			m_itemHelpCount = PlayerPrefs.GetInt("ItemHelpCount");
		}
		else
		{
			PlayerPrefs.SetInt("DoItOnceForSelectLevel", 1234567);
			m_hiScoreEasy = 0;
			m_hiScoreNormal = 0;
			m_hiScoreHard = 0;
			m_itemSlowDownCount = 3;
			m_itemHelpCount = 3;
		}
	}

	/// <summary>
	/// Writing the marker key makes the next ReadData take the load path.
	/// </summary>
	private void SaveData()
	{
		PlayerPrefs.SetString("Key", "sample studio swap to match color");
		PlayerPrefs.SetInt("HiScoreEasy", m_hiScoreEasy);
		PlayerPrefs.SetInt("HiScoreNormal", m_hiScoreNormal);
		PlayerPrefs.SetInt("HiScoreHard", m_hiScoreHard);
		PlayerPrefs.SetInt("ItemSlowDownCount", m_itemSlowDownCount);
		PlayerPrefs.SetInt("ItemHelpCount", m_itemHelpCount);
	}

	/// <summary>
	/// Clamps the score to 0..9999999. A new best is stored and saved at once; the celebration
	/// starts only above 10 and only if it isn't already running. For example, a best of 10 and a
	/// score reaching 11 saves 11 and starts it.
	/// </summary>
	private void AddScore(int score)
	{
		m_score += score;
		if (m_score < 0)
		{
			m_score = 0;
		}
		else if (m_score > 9999999)
		{
			m_score = 9999999;
		}
		
		GetHiScore();
		if (m_score > m_hiScore)
		{
			m_hiScore = m_score;
			StoreHiScore();
			SaveData();
			
			if (m_hiScore > 10 && !m_bNewHiScore)
			{
				StartNewHiScore();
			}
		}
		
		ShowScore();
	}

	private void GetHiScore()
	{
		switch (ApplicationVariables.m_difficulty)
		{
		case 0:
			m_hiScore = m_hiScoreEasy;
			break;
		case 1:
		default:
			m_hiScore = m_hiScoreNormal;
			break;
		case 2:
			m_hiScore = m_hiScoreHard;
			break;
		}
	}

	private void StoreHiScore()
	{
		switch (ApplicationVariables.m_difficulty)
		{
		case 0:
			m_hiScoreEasy = m_hiScore;
			break;
		case 1:
		default:
			m_hiScoreNormal = m_hiScore;
			break;
		case 2:
			m_hiScoreHard = m_hiScore;
			break;
		}
	}

	/// <summary>
	/// Item counts are shown against a fixed maximum of 9.
	/// </summary>
	private void ShowScore()
	{
		GetHiScore();
		m_scoreNumbers.Show(m_score);
		m_hiScoreNumbers.Show(m_hiScore);
		m_itemHNumbers.ShowCurrentSlashMax(m_itemHelpCount, 9);
		m_itemSNumbers.ShowCurrentSlashMax(m_itemSlowDownCount, 9);
		
		m_difficulty.sprite = m_difficultySPs[ApplicationVariables.m_difficulty];
	}

	/// <summary>
	/// Swaps background effect 0 for effect 1 for 8 seconds and blinks the "new" word every 0.2 s;
	/// EndNewHiScore reverses the swap.
	/// </summary>
	private void StartNewHiScore()
	{
		m_bNewHiScore = true;
		m_newHiScoreDuration = 8;
		m_backgroundEffects[0].particleSystem.Stop();
		m_backgroundEffects[0].particleSystem.Clear();
		m_backgroundEffects[1].particleSystem.Play();
		
		m_bNew = true;
		m_newDelay = 0.2f;
	}

	private void EndNewHiScore()
	{
		m_bNewHiScore = false;
		m_backgroundEffects[0].particleSystem.Play();
		m_backgroundEffects[1].particleSystem.Stop();
		m_backgroundEffects[1].particleSystem.Clear();
		
		m_wordNew.SetActive(false);
	}

	private void NewHiScore()
	{
		if (!m_bNewHiScore)
		{
			return;
		}
		
		m_wordNew.SetActive(m_bNew);
		
		if ((m_newDelay -= Time.deltaTime) < 0)
		{
			m_bNew = !m_bNew;
			
			m_newDelay = 0.2f;
		}
		
		m_newHiScoreDuration -= Time.deltaTime;
		
		if (m_newHiScoreDuration <= 0)
		{
			EndNewHiScore();
		}
	}

	/// <summary>
	/// The list is emptied right away, even though DestroyObject removes the objects at the end of
	/// the frame.
	/// </summary>
	private void ForceDestroyObjectsInShapeList()
	{
		foreach (GameObject go in m_shapeList)
		{
			DestroyObject(go);
		}
		m_shapeList.Clear();
	}

	/// <summary>
	/// Every shape flagged as merged is removed, but only bottom ones (direction 1) score, so each
	/// matched pair adds 1 point and counts once. When the count reaches m_levelPassCount (10 on a
	/// 5x2 board), branch 4 starts after 0.4 s.
	/// </summary>
	private void MixTogetherDoneCheck()
	{
		ShapeBrain sb;
		foreach (GameObject go in m_shapeList)
		{
			sb = GetShapeBrain(go);
			if (sb.m_bMixTogetherDone)
			{
				Debug.Log("MixTogetherDone: " + sb.m_uniqueNo);
				
				if (sb.m_direction == 1)
				{
					AddScore(1);
					
					m_mixTogetherCount++;
					if (m_mixTogetherCount == m_levelPassCount)
					{
						m_waitSecond = 0.4f;
						
						ChangeBranch(4);
					}
				}
				
				m_removeList.Add(go);
				DestroyObject(go);
			}
		}
		
		foreach (GameObject go in m_removeList)
		{
			m_shapeList.Remove(go);
		}
		m_removeList.Clear();
	}

	private void MatchMap(int width, int height)
	{
		Color[] colorList = new Color[]{
			new Color(1, 0, 0, 1), // red
			new Color(0, 1, 0, 1), // green
			new Color(0, 0, 1, 1), // blue
			new Color(1, 1, 0, 1), // yellow
			new Color(0, 1, 1, 1), // cyan
			new Color(1, 0, 1, 1), // magenta
			
			new Color(0.5f, 0,    0,    1), // grey red
			new Color(0,    0.5f, 0,    1), // grey green
			new Color(0,    0,    0.5f, 1), // grey blue
			new Color(0.5f, 0.5f, 0,    1), // grey yellow
			new Color(0,    0.5f, 0.5f, 1), // grey cyan
			new Color(0.5f, 0,    0.5f, 1), // grey magenta
			
			new Color(0.25f, 0,    0,    1), // deep grey red
			new Color(0,    0.25f, 0,    1), // deep grey green
			new Color(0,    0,    0.25f, 1), // deep grey blue
			new Color(0.25f, 0.25f, 0,    1), // deep grey yellow
			new Color(0,    0.25f, 0.25f, 1), // deep grey cyan
			new Color(0.25f, 0,    0.25f, 1), // deep grey magenta
			
			new Color(1, 1, 1, 1), // white
			new Color(0, 0, 0, 1), // black
		};
		
		// One top and one bottom shape per cell.
		m_levelPassCount = width * height;
		int[] topColorNos = new int[m_levelPassCount];
		int[] sort = new int[topColorNos.Length];
		
		int colorIndex;
		int i;
		int last;
		
		// Four colors plus one for every five levels, capped at the 20 in the list; level 12 gives
		// 6.
		int colorCount = 4 + m_gameLevel / 5;
		if (colorCount > colorList.Length)
		{
			colorCount = colorList.Length;
		}
		bool redo;
		bool swap;
		
		// Fills the top colors so that no two consecutive entries are equal. last starts at
		// colorCount, which no index can equal, so the first draw is always kept; i-- retries the
		// same slot.
		do
		{
			redo = false;
			
			last = colorCount;
			
			for (i = 0; i < topColorNos.Length; i++)
			{
				colorIndex = Random.Range(0, colorCount);
				if (colorIndex != last)
				{
					topColorNos[i] = sort[i] = colorIndex;
					
					last = colorIndex;
				}
				else
				{
					i--;
				}
			}
			
			// Bubble-sorts the copy in sort; the changes between neighbors are then counted, and
			// fewer than 3 changes (fewer than 4 distinct colors) regenerates the top row.
			do
			{
				swap = false;
				for (i = 0; i < sort.Length - 1; i++)
				{
					colorIndex = sort[i];
					if (colorIndex > sort[i + 1])
					{
						sort[i] = sort[i + 1];
						sort[i + 1] = colorIndex;
						
						swap = true;
					}
				}
			} while (swap);
			
			colorIndex = 0;
			for (i = 0; i < sort.Length - 1; i++)
			{
				if (sort[i] != sort[i + 1])
				{
					colorIndex++;
				}
			}
			if (colorIndex < 3)
			{
				redo = true;
			}
		} while (redo);
		
		int[] bottomColorNos = new int[topColorNos.Length];
		
		// Bottom colors are a random permutation of the top colors: each top color goes into a
		// random slot that is still -1, with sort reused as the list of free slots.
		do
		{
			redo = false;
			
			// init
			for (i = 0; i < bottomColorNos.Length; i++)
			{
				bottomColorNos[i] = -1;
			}
			
			for (i = 0; i < bottomColorNos.Length; i++)
			{
				last = 0;
				for (colorIndex = 0; colorIndex < bottomColorNos.Length; colorIndex++)
				{
					if (bottomColorNos[colorIndex] == -1)
					{
						sort[last++] = colorIndex;
					}
				}
				bottomColorNos[sort[Random.Range(0, last)]] = topColorNos[i];
			}
			
			last = 0;
			for (i = 0; i < topColorNos.Length; i++)
			{
				if (topColorNos[i] == bottomColorNos[i])
				{
					last++;
				}
			}
			// Reshuffles while more than 30% of cells have the same color above and below; with 5
			// cells, 2 equal (40%) redoes and 1 (20%) is accepted.
			if ((float)last / topColorNos.Length * 100 > 30)
			{
				redo = true;
			}
		} while (redo);
		
		// Centers the columns on x = 0. For width 5: widthDiv2 = 2.5, offsetX = -(2 * 2 * 0.5 + 2
		// * 0.3) = -2.6, so columns sit at -2.6, -1.3, 0, 1.3, 2.6.
		float paddingX = 0.3f; // padding X between cubes
		float offsetX;
		float offsetY;
		float scale = 1;
		float widthDiv2 = width / 2.0f;
		if (width % 2 == 0)
		{
			offsetX = -((1 + ((widthDiv2 - 1) * 2)) * (scale / 2) + (widthDiv2 - 0.5f) * paddingX);
		}
		else
		{
			offsetX = -((widthDiv2 - 0.5f) * 2 * (scale / 2) + (widthDiv2 - 0.5f) * paddingX);
		}
		// Top rows start at y = 5.5 and stack upward; bottom rows mirror them downward from -5.5.
		offsetY = 5.5f;
		
		int v = 0;
		int w = 0;
		GameObject goTop;
		GameObject goBottom;
		for (i = 0; i < height; i++)
		{
			for (int j = 0; j < width; j++)
			{
				goTop = Instantiate(prefabs[0]) as GameObject;
				goBottom = Instantiate(prefabs[0]) as GameObject;
				// If either clone isn't a GameObject, building stops there.
				if (goTop == null || goBottom == null)
				{
					return;
				}
				
				goTop.transform.position = new Vector3(offsetX + j * (scale + paddingX), offsetY + i * (scale + paddingX), 0);
				goTop.transform.rotation = Quaternion.identity;
				goTop.transform.localScale = new Vector3(scale, scale, scale);
				// Color and ShapeBrain data go on the child named by GetShapeName. The top shape
				// gets the even unique number and direction -1, its bottom partner the next odd
				// number and direction 1; v gives both the same cell.
				goTop.transform.FindChild(GetShapeName(goTop)).renderer.material.color = colorList[topColorNos[v]];
				goTop.transform.FindChild(GetShapeName(goTop)).renderer.material.shader = Shader.Find("Diffuse");
				goTop.transform.FindChild(GetShapeName(goTop)).GetComponent<ShapeBrain>().m_uniqueNo = w++;
				goTop.transform.FindChild(GetShapeName(goTop)).GetComponent<ShapeBrain>().m_colorNo = topColorNos[v];
				goTop.transform.FindChild(GetShapeName(goTop)).GetComponent<ShapeBrain>().m_shapeType = 0;
				goTop.transform.FindChild(GetShapeName(goTop)).GetComponent<ShapeBrain>().m_direction = -1;
				goTop.transform.FindChild(GetShapeName(goTop)).GetComponent<ShapeBrain>().m_moveSpeed = m_gameSpeed;
				goTop.transform.FindChild(GetShapeName(goTop)).GetComponent<ShapeBrain>().m_rowNo = i;
				goTop.transform.FindChild(GetShapeName(goTop)).GetComponent<ShapeBrain>().m_columnNo = j;
				goTop.SetActive(true);
				
				goBottom.transform.position = new Vector3(offsetX + j * (scale + paddingX), -offsetY - i * (scale + paddingX), 0);
				goBottom.transform.rotation = Quaternion.identity;
				goBottom.transform.localScale = new Vector3(scale, scale, scale);
				goBottom.transform.FindChild(GetShapeName(goBottom)).renderer.material.color = colorList[bottomColorNos[v]];
				goBottom.transform.FindChild(GetShapeName(goBottom)).renderer.material.shader = Shader.Find("Diffuse");
				goBottom.transform.FindChild(GetShapeName(goBottom)).GetComponent<ShapeBrain>().m_uniqueNo = w++;
				goBottom.transform.FindChild(GetShapeName(goBottom)).GetComponent<ShapeBrain>().m_colorNo = bottomColorNos[v];
				goBottom.transform.FindChild(GetShapeName(goBottom)).GetComponent<ShapeBrain>().m_shapeType = 0;
				goBottom.transform.FindChild(GetShapeName(goBottom)).GetComponent<ShapeBrain>().m_direction = 1;
				goBottom.transform.FindChild(GetShapeName(goBottom)).GetComponent<ShapeBrain>().m_moveSpeed = m_gameSpeed;
				goBottom.transform.FindChild(GetShapeName(goBottom)).GetComponent<ShapeBrain>().m_rowNo = i;
				goBottom.transform.FindChild(GetShapeName(goBottom)).GetComponent<ShapeBrain>().m_columnNo = j;
				goBottom.SetActive(true);
				
				v++;
				
				m_shapeList.Add(goTop);
				m_shapeList.Add(goBottom);
			}
		}
	}

	/// <summary>
	/// The vector carries the top and bottom unique numbers in x and y. In color mode, the same
	/// color on opposite directions starts both merging; anything else counts as a mismatch,
	/// disables items and enters branch 2.
	/// </summary>
	private void OnShapeBrainTriggerEnter(Vector2 collision)
	{
		Debug.Log("Top:" + collision.x + " Bottom:" + collision.y);
		GameObject goTop = GetShapeObjectFromList((int)collision.x);
		GameObject goBottom = GetShapeObjectFromList((int)collision.y);
		if (goTop == null || goBottom == null)
		{
			return;
		}
		
		ShapeBrain sbTop = GetShapeBrain(goTop);
		ShapeBrain sbBottom = GetShapeBrain(goBottom);
		if (sbTop == null || sbBottom == null)
		{
			return;
		}
		
		Vector3 position = (goTop.transform.position + goBottom.transform.position) / 2;
		
		switch (m_gameMode)
		{
		case 0: // shape matcher
			if (sbTop.m_shapeType == sbBottom.m_shapeType)
			{
			}
			break;
		case 1: // color matcher
			if (sbTop.m_colorNo == sbBottom.m_colorNo && sbTop.m_direction != sbBottom.m_direction)
			{
				Debug.Log("color match");
				
				m_matchCount++;
				
				sbTop.StartMixTogether();
				sbBottom.StartMixTogether();
				
				m_soundEffects.Play_ShapeMatch();
				
				ShowParticleEffect(1, position, Quaternion.identity);
			}
			else
			{
				Debug.Log("color not match");
				
				m_notMatchCount++;
				
				m_bItemEnable = false;
				
				ChangeBranch(2);
				
				m_soundEffects.Play_ShapeNotMatch();
				
				ShowParticleEffect(0, position, Quaternion.identity);
			}
			break;
		case 2: // shape and color matcher
			if (sbTop.m_shapeType == sbBottom.m_shapeType && sbTop.m_colorNo == sbBottom.m_colorNo)
			{
			}
			break;
		}
	}

	/// <summary>
	/// Tapping a selected shape deselects it, and the first tap selects. A second tap on a shape
	/// with the same color and type moves the selection instead of swapping. Otherwise both shapes
	/// fly along parabolas to each other's position and cell.
	/// </summary>
	private void OnShapeBrainTouchDown(int uniqueNo)
	{
		m_soundEffects.Play_ShapeSelected();
		
		Debug.Log("now:" + uniqueNo + " last:" + m_lastSelectedNo);
		GameObject go = GetShapeObjectFromList(uniqueNo);
		ShapeBrain sb = GetShapeBrain(go);
		if (sb.m_bSelected)
		{
			sb.EndSelected();
			m_lastSelectedNo = -1;
		}
		else
		{
			if (m_lastSelectedNo == -1)
			{
				sb.StartSelected();
				m_lastSelectedNo = uniqueNo;
			}
			else
			{
				GameObject go2 = GetShapeObjectFromList(m_lastSelectedNo);
				if (sb.m_colorNo == GetShapeBrain(go2).m_colorNo && sb.m_shapeType == GetShapeBrain(go2).m_shapeType)
				{
					GetShapeBrain(go2).EndSelected();
					sb.StartSelected();
					m_lastSelectedNo = uniqueNo;
				}
				else
				{
					ShapeBrain sb2 = GetShapeBrain(go2);
					sb.StartParabola(go2.transform.localPosition, sb2.m_rowNo, sb2.m_columnNo);
					sb2.StartParabola(go.transform.localPosition, sb.m_rowNo, sb.m_columnNo);
					
					sb.StartSelected();
					m_lastSelectedNo = -1;
				}
			}
		}
	}

	private void OnLighting()
	{
		m_soundEffects.Play_Lighting();
	}

	/// <summary>
	/// Linear scan; it returns null at the first entry that has no ShapeBrain.
	/// </summary>
	private GameObject GetShapeObjectFromList(int uniqueNo)
	{
		foreach (GameObject go in m_shapeList)
		{
			ShapeBrain sb = GetShapeBrain(go);
			if (sb == null)
			{
				return null;
			}
			if (sb.m_uniqueNo == uniqueNo)
			{
				return go;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns null for a null object or a clone name that GetShapeName doesn't know.
	/// </summary>
	private ShapeBrain GetShapeBrain(GameObject go)
	{
		if (go == null)
		{
			return null;
		}
		string name = GetShapeName(go);
		if (name == string.Empty)
		{
			return null;
		}
		return go.transform.FindChild(name).GetComponent<ShapeBrain>();
	}

	/// <summary>
	/// Relies on Unity adding "(Clone)" to the names of instantiated prefabs.
	/// </summary>
	private string GetShapeName(GameObject go)
	{
		if (go == null)
		{
			return string.Empty;
		}
		switch (go.transform.name)
		{
		case "ShapeCube(Clone)":
			return "Cube";
		case "ShapeSphere(Clone)":
			return "Sphere";
		}
		return string.Empty;
	}

	/// <summary>
	/// Index 0 is used for mismatches and 1 for matches; indexes past the array are ignored.
	/// </summary>
	private void ShowParticleEffect(int prefabIndex, Vector3 position, Quaternion rotation)
	{
		if (prefabIndex >= m_pePrefabs.Length)
		{
			return;
		}
		
		m_peList.Add(Instantiate(m_pePrefabs[prefabIndex], position, rotation) as GameObject);
	}

	/// <summary>
	/// Destroys at most one finished effect per frame; the foreach loop is left before Remove so
	/// the list isn't changed while it is enumerated.
	/// </summary>
	private void CheckParticleEffectList()
	{
		GameObject go = null;
		foreach (GameObject goInList in m_peList)
		{
			if (goInList.particleSystem != null)
			{
				if (!goInList.particleSystem.IsAlive())
				{
					go = goInList;
					break;
				}
			}
		}
		
		if (go != null)
		{
			m_peList.Remove(go);
			DestroyObject(go);
		}
	}

	/// <summary>
	/// Only entries with a particle system are destroyed, but the list is emptied either way.
	/// </summary>
	private void ForceDestroyObjectsInPEList()
	{
		foreach (GameObject go in m_peList)
		{
			if (go.particleSystem != null)
			{
				DestroyObject(go);
			}
		}
		m_peList.Clear();
	}

	/// <summary>
	/// On Android and iOS, the Home, Escape or Menu key saves and quits.
	/// </summary>
	private void QuitCheck()
	{
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if (Input.GetKeyDown(KeyCode.Home)
				 || Input.GetKeyDown(KeyCode.Escape)
				 || Input.GetKeyDown(KeyCode.Menu))
			{
				Quit();
			}
		}
	}

	/// <summary>
	/// On Android, being paused saves and quits.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus && Application.platform == RuntimePlatform.Android)
		{
			Quit();
		}
	}

	public void Quit()
	{
		SaveData();
		
		Application.Quit();
	}

	/// <summary>
	/// At level 0 the item is free (bDecrease false).
	/// </summary>
	public void ItemHelpButtonPressed()
	{
		if (m_gameLevel == 0)
		{
			ItemHelpButtonPressed(false);
		}
		else
		{
			ItemHelpButtonPressed(true);
		}
	}

	/// <summary>
	/// Succeeds only while items are enabled, with stock, a free use or infinite mode, and a swap
	/// pair available. It then swaps, points the hint at the next pair, and uses up and saves one
	/// count when needed. Any failure plays the can't-use sound.
	/// </summary>
	private void ItemHelpButtonPressed(bool bDecrease)
	{
		if (m_bItemEnable)
		{
			if (m_itemHelpCount > 0 || !bDecrease || m_bItemInfinite)
			{
				if (AutoSwapToMatch())
				{
					m_bItemAlreadyUsed = true;
					
					Swap();
					
					StartHint();
					
					m_soundEffects.Play_ButtonPressed();
					
					if (!m_bItemInfinite)
					{
						if (bDecrease)
						{
							m_itemHelpCount--;
							ShowScore();
							SaveData();
						}
					}
					
					return;
				}
			}
		}
		
		m_soundEffects.Play_CanNotUse();
	}

	/// <summary>
	/// Collects touchable bottom shapes row by row, starting at row 0. It takes the first whose top
	/// counterpart in the same cell has a different color, then picks any collected bottom shape
	/// with that top's color. For example, a red bottom under a blue top is paired with a blue
	/// bottom elsewhere, so the swap puts blue under blue.
	/// </summary>
	private bool AutoSwapToMatch()
	{
		if (m_shapeList.Count <= 2)
		{
			return false;
		}
		
		List<ShapeBrain> list = new List<ShapeBrain>();
		ShapeBrain sb = null;
		int i;
	
		for (i = 0; i < m_mapHeight; i++)
		{
			foreach (GameObject go in m_shapeList)
			{
				sb = GetShapeBrain(go);
				if (sb != null && sb.m_direction == 1 && sb.m_rowNo == i && sb.m_bTouchDownEnable)
				{
					list.Add(sb);
				}
			}
		}
		
		if (list.Count < 2)
		{
			return false;
		}
		
		ShapeBrain sbChosen = null;
		for (i = 0; i < list.Count; i++)
		{
			sb = list[i];
			sbChosen = null;
			foreach (GameObject go in m_shapeList)
			{
				ShapeBrain sbAnother = GetShapeBrain(go);
				if (sbAnother != null)
				{
					if (sb.m_rowNo == sbAnother.m_rowNo && sb.m_columnNo == sbAnother.m_columnNo && sbAnother.m_direction == -1 && sb.m_colorNo != sbAnother.m_colorNo)
					{
						sbChosen = sbAnother;
						break;
					}
				}
			}
			if (sbChosen != null)
			{
				break;
			}
		}
		if (sbChosen == null)
		{
			return false;
		}
		
		foreach (ShapeBrain sbAnother in list)
		{
			if (sbChosen.m_colorNo == sbAnother.m_colorNo)
			{
				m_autoSwapToMatch1 = sb;
				m_autoSwapToMatch2 = sbAnother;
				return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// Both shapes fly to each other's root position and cell, and each shows its effect.
	/// </summary>
	private void Swap()
	{
		m_autoSwapToMatch1.StartParabola(m_autoSwapToMatch2.transform.parent.localPosition, m_autoSwapToMatch2.m_rowNo, m_autoSwapToMatch2.m_columnNo);
		m_autoSwapToMatch2.StartParabola(m_autoSwapToMatch1.transform.parent.localPosition, m_autoSwapToMatch1.m_rowNo, m_autoSwapToMatch1.m_columnNo);
		
		m_autoSwapToMatch1.ShowEffect();
		m_autoSwapToMatch2.ShowEffect();
	}

	/// <summary>
	/// At level 0 the item is free (bDecrease false).
	/// </summary>
	public void ItemSlowDownButtonPressed()
	{
		if (m_gameLevel == 0)
		{
			ItemSlowDownButtonPressed(false);
		}
		else
		{
			ItemSlowDownButtonPressed(true);
		}
	}

	/// <summary>
	/// Calls TempoSlowDown once per level unless infinite, and uses up and saves one count when
	/// needed; any failure plays the can't-use sound.
	/// </summary>
	private void ItemSlowDownButtonPressed(bool bDecrease)
	{
		if (m_bItemEnable && m_bItemSlowDownOnce)
		{
			if (m_itemSlowDownCount > 0 || !bDecrease || m_bItemInfinite)
			{
				if (TempoSlowDown())
				{
					m_bItemAlreadyUsed = true;
					
					m_soundEffects.Play_ButtonPressed();
					
					if (!m_bItemInfinite)
					{
						m_bItemSlowDownOnce = false;
						
						if (bDecrease)
						{
							m_itemSlowDownCount--;
							ShowScore();
							SaveData();
						}
					}
					
					return;
				}
			}
		}
		
		m_soundEffects.Play_CanNotUse();
	}

	/// <summary>
	/// Calls SlowDown(false) on each shape and returns false at the first shape without a
	/// ShapeBrain.
	/// </summary>
	private bool TempoSlowDown()
	{
		if (m_shapeList.Count <= 2)
		{
			return false;
		}
		
		foreach (GameObject go in m_shapeList)
		{
			ShapeBrain sb = GetShapeBrain(go);
			if (sb == null)
			{
				return false;
			}
			sb.SlowDown(false);
		}
		return true;
	}
}
