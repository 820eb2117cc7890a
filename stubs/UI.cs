// Stand-in for Unity's UI library (UnityEngine.UI): the Image that the scripts give a sprite.
namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public Sprite sprite;
	}
}
