// Stand-in for Unity's components (UnityEngine): physics bodies and boxes, cameras and textures, renderers,
// audio, animation and GUI. No renderer and no sound: they keep their settings. Only what the scripts call.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	// mass 1, no gravity
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		/// <summary>
		/// Drag is kept but never slows the body in this stub, unlike Unity, where it damps
		/// velocity each physics step.
		/// </summary>
		public float drag;
		public void AddForce(Vector3 force) => velocity = velocity + force * Time.deltaTime;
	}

	public class Collider : Component
	{
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = new Vector3(1, 1, 1);
	}

	public class Collision
	{
		public GameObject gameObject;
	}

	public class Camera : Behaviour
	{
		public RenderTexture targetTexture;
		public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
		public void Render() { }
	}

	public enum TextureFormat { RGB24 }

	public class Texture : Object
	{
		public int width, height;
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Texture2D : Texture
	{
		byte[] pixels;

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			pixels = new byte[width * height * 3];
		}

		// nothing is rendered here: what a camera gives is blank, so the pixels stay black;
		// a read that does not fit the texture fails, as it does on a phone
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
		{
			if (destX + source.width > width || destY + source.height > height)
				throw new ArgumentException("Trying to read pixels out of bounds");
		}

		public void Apply() { }

		public byte[] EncodeToPNG()
		{
			var rows = new MemoryStream();
			using (var z = new ZLibStream(rows, CompressionLevel.Fastest, true))
				for (int y = 0; y < height; y++)
				{
					z.WriteByte(0);
					z.Write(pixels, y * width * 3, width * 3);
				}
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			Chunk(png, "IHDR", Big(width).Concat(Big(height)).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray());
			Chunk(png, "IDAT", rows.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static byte[] Big(int v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			uint crc = 0xFFFFFFFF;
			foreach (byte b in body)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
					crc = (crc >> 1) ^ (0xEDB88320 & (0 - (crc & 1)));
			}
			s.Write(Big(data.Length));
			s.Write(body);
			s.Write(Big((int)~crc));
		}
	}

	public class Sprite : Object { }

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader in this stub, unlike Unity, which returns null for a shader
		/// it cannot find.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Material
	{
		public Shader shader;
	}

	public class Renderer : Component
	{
		public Material material = new Material();
	}

	public class MeshRenderer : Renderer { }

	public class TrailRenderer : Renderer
	{
		public float startWidth, endWidth;
	}

	public class TextMesh : Component
	{
		public string text;
	}

	// keeps the name of the clip last played and plays nothing
	public class Animation : Behaviour
	{
		public string played;
		public void Play(string animation = "default") => played = animation;
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1, pitch = 1;
		public bool isPlaying;
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1;
	}

	public enum TextAnchor { UpperLeft }

	public class GUIStyleState
	{
		public Color textColor;
	}

	public class GUIStyle
	{
		public TextAnchor alignment;
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
	}

	// keeps the last label for the screen listing
	public static class GUI
	{
		public static string label;
		public static void Label(Rect position, string text, GUIStyle style) => label = text;
	}
}
