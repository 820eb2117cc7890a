// Stand-in for the Unity engine (UnityEngine): renderers, meshes, materials, audio, particles,
// GL lines, textures and the Android device classes. There is no screen, audio device or phone:
// renderers keep what they are given, sounds print a line, the screen reads back blank.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace UnityEngine
{
	public enum HideFlags
	{
		None,
		HideAndDontSave
	}

	public class Shader : Object
	{
		public static Shader Find(string name)
		{
			return new Shader { name = name };
		}
	}

	public class Material : Object
	{
		public Color color = new Color(1, 1, 1, 1);
		public Shader shader;

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		// The shader's source, as Unity 4 takes it: the shader is named by its first quoted word.
		public Material(string contents)
		{
			shader = new Shader { name = contents.Split('"')[1] };
		}

		public Material(Material source)
		{
			color = source.color;
			shader = source.shader;
		}

		public bool SetPass(int pass)
		{
			return true;
		}
	}

	public class Renderer : Component
	{
		public Material material = new Material(Shader.Find("Diffuse"));
	}

	public class LineRenderer : Renderer
	{
		public float startWidth;
		public float endWidth;
		public Color startColor;
		public Color endColor;
		public Vector3[] positions = new Vector3[0];

		public void SetWidth(float start, float end)
		{
			startWidth = start;
			endWidth = end;
		}

		public void SetColors(Color start, Color end)
		{
			startColor = start;
			endColor = end;
		}

		public void SetVertexCount(int count)
		{
			Array.Resize(ref positions, count);
		}

		public void SetPosition(int index, Vector3 position)
		{
			positions[index] = position;
		}
	}

	public class Sprite : Object
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
	}

	public class Mesh : Object
	{
		Vector3[] m_vertices = new Vector3[0];
		Vector2[] m_uv = new Vector2[0];

		public Vector2[] uv
		{
			get { return (Vector2[])m_uv.Clone(); }
			set { m_uv = (Vector2[])value.Clone(); }
		}

		public Bounds bounds
		{
			get { return m_vertices.Length == 0 ? new Bounds() : Bounds.Enclosing(m_vertices); }
		}

		// The built-in unit cube: four vertices a face, each face its own UV square.
		internal static Mesh Cube()
		{
			Mesh mesh = new Mesh { name = "Cube" };
			mesh.m_vertices = new Vector3[24];
			mesh.m_uv = new Vector2[24];
			for (int face = 0; face < 6; face++)
			{
				int axis = face / 2;
				float side = face % 2 == 0 ? 0.5f : -0.5f;
				for (int corner = 0; corner < 4; corner++)
				{
					float u = (corner & 1) - 0.5f;
					float v = (corner >> 1) - 0.5f;
					mesh.m_vertices[face * 4 + corner] = axis == 0 ? new Vector3(side, u, v) : axis == 1 ? new Vector3(u, side, v) : new Vector3(u, v, side);
					mesh.m_uv[face * 4 + corner] = new Vector2(corner & 1, corner >> 1);
				}
			}
			return mesh;
		}
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class AudioClip : Object
	{
	}

	// No audio device: what it would play is printed.
	public class AudioSource : Behaviour
	{
		public float minDistance;
		public bool loop;
		public AudioClip clip;
		public float volume = 1;

		public void Play()
		{
			Console.WriteLine("AudioSource.Play " + clip.name + " volume " + volume + (loop ? " loop" : ""));
		}

		public void Stop()
		{
			Console.WriteLine("AudioSource.Stop " + (clip == null ? "(no clip)" : clip.name));
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			Console.WriteLine("AudioSource.PlayOneShot " + clip.name + " volume " + volumeScale);
		}
	}

	// Emits for its duration after Play; effects play when they enter a level.
	public class ParticleSystem : Component
	{
		float duration = 1;
		public bool isPlaying { get; private set; }
		float m_aliveUntil;

		internal override void OnAwake()
		{
			Play();
		}

		public void Play()
		{
			isPlaying = true;
			m_aliveUntil = Time.time + duration;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		public void Clear()
		{
			m_aliveUntil = Time.time;
		}

		public bool IsAlive()
		{
			return Time.time < m_aliveUntil;
		}
	}

	public class Animation : Behaviour
	{
		public bool isPlaying { get; private set; }

		public bool Play()
		{
			isPlaying = true;
			return true;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}

	// Records the lines drawn in the frame (EngineHost.lines) in place of drawing them.
	public static class GL
	{
		public const int LINES = 1;
		static Color s_color;
		static List<Vector3> s_vertices = new List<Vector3>();

		public static void Begin(int mode)
		{
			s_vertices.Clear();
		}

		public static void Color(Color c)
		{
			s_color = c;
		}

		public static void Vertex3(float x, float y, float z)
		{
			s_vertices.Add(new Vector3(x, y, z));
		}

		public static void End()
		{
			for (int i = 0; i + 1 < s_vertices.Count; i += 2)
				EngineHost.lines.Add(new KeyValuePair<Color, Vector3[]>(s_color, new Vector3[] { s_vertices[i], s_vertices[i + 1] }));
		}
	}

	public enum TextureFormat
	{
		RGB24
	}

	public class Texture2D : Object
	{
		Image<Rgb24> m_image;

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			m_image = new Image<Rgb24>(width, height);
		}

		// The stand-in screen is blank: black.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = 0; y < (int)source.height; y++)
			{
				for (int x = 0; x < (int)source.width; x++)
					m_image[destX + x, m_image.Height - 1 - (destY + y)] = new Rgb24(0, 0, 0);
			}
		}

		public void Apply()
		{
		}

		public byte[] EncodeToPNG()
		{
			MemoryStream stream = new MemoryStream();
			m_image.SaveAsPng(stream);
			return stream.ToArray();
		}
	}

	// No phone: the objects name what they stand for, and static calls are printed.
	public class AndroidJavaObject
	{
		protected string m_name;

		public AndroidJavaObject(string className)
		{
			m_name = className;
		}

		public T Call<T>(string methodName, params object[] args)
		{
			return (T)(object)new AndroidJavaObject(m_name + "." + methodName + "()");
		}

		public override string ToString()
		{
			return m_name;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}

		public T GetStatic<T>(string fieldName)
		{
			return (T)(object)new AndroidJavaObject(m_name + "." + fieldName);
		}

		public void CallStatic(string methodName, params object[] args)
		{
			Console.WriteLine("AndroidJavaClass " + m_name + "." + methodName + "(" + string.Join(", ", args.Select(a => a is string[] ? "[" + string.Join(", ", (string[])a) + "]" : a == null ? "null" : a.ToString())) + ")");
		}
	}
}
