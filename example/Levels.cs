// The host's part: builds levels 0-6 in code, with every object and inspector field that their
// scripts use, as Unity's scene and prefab files would hold them. Sprites and effects are blank.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each level is a builder method that creates a fresh set of objects and hands the level's script
/// its inspector fields, which the scripts otherwise get from scene files.
/// </summary>
public static class Levels
{
	/// <summary>
	/// Fills slots 0 to 6 of EngineHost.levels with builders that run only when that level loads.
	/// Program.Start calls this before EngineHost.Load(0), so slot 0 is set by then.
	/// </summary>
	public static void Register()
	{
		EngineHost.levels[0] = Title;
		// Level<MainHow>() returns the script, so the Image built here goes straight into its
		// m_howToPlay2 field.
		EngineHost.levels[1] = () => Level<MainHow>().m_howToPlay2 = Plain("HowToPlay2", new Vector3(0, 0, 0)).AddComponent<Image>();
		EngineHost.levels[2] = () => Level<UnityAds>();
		EngineHost.levels[3] = Items;
		EngineHost.levels[4] = () => Level<MainSelect>();
		EngineHost.levels[5] = () => Level<MainAds>();
		EngineHost.levels[6] = Game;
	}

	// Each level has SoundEffects, Music and a camera tagged MainCamera carrying the level's script.
	static T Level<T>() where T : MonoBehaviour, new()
	{
		new GameObject("SoundEffects").AddComponent<SoundEffects>();
		new GameObject("Music").AddComponent<Music>();
		GameObject camera = new GameObject("Main Camera");
		// Program.Show and TouchInput reach this camera through Camera.main, which in Unity finds
		// the camera tagged MainCamera.
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0, 0, -10);
		camera.AddComponent<Camera>();
		// The script goes on the camera object, and Level returns it so that each builder can fill
		// in its fields.
		return camera.AddComponent<T>();
	}

	static GameObject Plain(string name, Vector3 position)
	{
		GameObject go = new GameObject(name);
		// The object has no parent, so its local position is also its world position.
		go.transform.localPosition = position;
		return go;
	}

	static GameObject Effect(string name)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<ParticleSystem>();
		return go;
	}

	static Numbers Digits(string name, int count, Vector3 position)
	{
		Numbers numbers = Plain(name, position).AddComponent<Numbers>();
		// The ten digit sprites are named "0" to "9", so Program.Show can print a counter by
		// joining the sprite names.
		numbers.m_spriteNumbers = new Sprite[10];
		for (int i = 0; i < 10; i++)
			numbers.m_spriteNumbers[i] = new Sprite { name = i.ToString() };
		// There is one child renderer for each digit, placed 0.5 apart. For example,
		// Digits("Score", 8, ...) gives ScoreDigit0 to ScoreDigit7 at x offsets 0 to 3.5 from the
		// parent.
		numbers.m_spriteRenderers = new SpriteRenderer[count];
		for (int i = 0; i < count; i++)
		{
			GameObject digit = new GameObject(name + "Digit" + i);
			// Show lists these children only through their Numbers parent, because its filter
			// skips any object whose parent has a Numbers component.
			digit.transform.parent = numbers.transform;
			digit.transform.localPosition = new Vector3(i * 0.5f, 0, 0);
			numbers.m_spriteRenderers[i] = digit.AddComponent<SpriteRenderer>();
		}
		return numbers;
	}

	static void Title()
	{
		MainTitle title = Level<MainTitle>();
		// WireframeCube sits on the camera object, next to MainTitle.
		title.gameObject.AddComponent<WireframeCube>();
		GameObject cube = GameObject.CreatePrimitive(PrimitiveType.Cube);
		cube.transform.position = new Vector3(0, 2, 0);
		cube.AddComponent<CubeTexture>();
		cube.AddComponent<DrawFrame>();
		// The textured, framed cube at (0, 2, 0) is what MainTitle gets as m_colorfulGlassEffect.
		title.m_colorfulGlassEffect = cube;
	}

	static void Items()
	{
		MainItems items = Level<MainItems>();
		// Both item counters have four digits, the same size as the ones the game level builds.
		items.m_itemSNumbers = Digits("ItemSlowDown", 4, new Vector3(1, 1, 0));
		items.m_itemHNumbers = Digits("ItemHelp", 4, new Vector3(1, -1, 0));
		items.m_backButton = Plain("BackButton", new Vector3(0, -5, 0));
	}

	// The cube template: a ShapeCube whose built-in Cube carries the brain, lightning, glass and vortex.
	static GameObject ShapeCube()
	{
		GameObject shape = new GameObject("ShapeCube");
		GameObject cube = GameObject.CreatePrimitive(PrimitiveType.Cube);
		cube.transform.parent = shape.transform;
		cube.AddComponent<ShapeBrain>();
		cube.AddComponent<ThunderLighting>();
		GameObject glass = new GameObject("GlassCube");
		glass.AddComponent<Renderer>();
		glass.transform.parent = cube.transform;
		Effect("VotexCubeEffect").transform.parent = cube.transform;
		// The template is inactive, so Show does not list it and it does not act as a live cube.
		shape.SetActive(false);
		return shape;
	}

	static void Game()
	{
		MainGame game = Level<MainGame>();
		game.gameObject.AddComponent<Screenshot>();
		game.gameObject.AddComponent<TouchInput>();
		// The prefab list holds one entry, the shape cube template.
		game.prefabs = new GameObject[] { ShapeCube() };
		// Index 0 is the no-match effect and index 1 the match effect.
		game.m_pePrefabs = new GameObject[] { Effect("NotMatchEffect"), Effect("MatchEffect") };
		EngineHost.Prefab(game.m_pePrefabs[0]);
		EngineHost.Prefab(game.m_pePrefabs[1]);
		game.m_backgroundEffects = new GameObject[] { Effect("BackgroundEffect"), Effect("NewHiScoreEffect") };
		game.m_scoreNumbers = Digits("Score", 8, new Vector3(-4, 7.5f, 0));
		game.m_hiScoreNumbers = Digits("HiScore", 8, new Vector3(1, 7.5f, 0));
		game.m_itemHNumbers = Digits("ItemHelp", 4, new Vector3(-4, -7.5f, 0));
		game.m_itemSNumbers = Digits("ItemSlowDown", 4, new Vector3(2, -7.5f, 0));
		game.m_difficulty = Plain("Difficulty", new Vector3(0, 7, 0)).AddComponent<Image>();
		// The sprites are in the order that ApplicationVariables.m_difficulty counts: easy,
		// normal, hard.
		game.m_difficultySPs = new Sprite[] { new Sprite { name = "Easy" }, new Sprite { name = "Normal" }, new Sprite { name = "Hard" } };
		// The overlays are set at z -1, one unit nearer the camera than the z-0 objects.
		game.m_gameOverMenu = Plain("GameOverMenu", new Vector3(0, 0, -1));
		game.m_wordNew = Plain("WordNew", new Vector3(3, 7, 0));
		game.m_handTap1 = Plain("HandTap1", new Vector3(0, 0, -1));
		game.m_handTap2 = Plain("HandTap2", new Vector3(0, 0, -1));
		game.m_wordTap1 = Plain("WordTap1", new Vector3(0, 0, -1));
		game.m_wordTap2 = Plain("WordTap2", new Vector3(0, 0, -1));
		game.m_wordUseItem = Plain("WordUseItem", new Vector3(0, -6.5f, -1));
	}
}
