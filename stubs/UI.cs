// Stand-in for Unity's UI (UnityEngine.UI): the parts keep what is set on them; nothing is drawn.
using System;

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = new Color(1, 1, 1, 1);
		public RectTransform rectTransform => (RectTransform)transform;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class RawImage : Graphic
	{
		public Texture texture;
	}

	// onEndEdit is the scene's wiring, called when typing ends
	public class InputField : Behaviour
	{
		public string text = "";
		/// <summary>
		/// Null until wired, unlike Unity's event.
		/// </summary>
		public Action<string> onEndEdit;
	}
}
