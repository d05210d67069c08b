// Part of the Unity engine stand-in: cameras, renderers, textures and materials keep their values; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
		internal int widthValue;
		internal int heightValue;

		public int width { get { return widthValue; } set { Resize (value, heightValue); } }

		public int height { get { return heightValue; } set { Resize (widthValue, value); } }

		public virtual void Resize (int w, int h) { widthValue = w; heightValue = h; }
	}

	// Pixels are kept for real (read, written, packed, encoded); nothing is uploaded to a GPU.
	public class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D (int width, int height) : this (width, height, TextureFormat.RGBA32, true) { }

		/// <summary>
		/// The format and mipmap arguments are ignored. Pixels are kept as Color values with no mip
		/// levels, whereas Unity creates the texture in the given format, with mipmaps when asked.
		/// </summary>
		public Texture2D (int width, int height, TextureFormat format, bool mipmap)
		{
			Resize (width, height);
		}

		internal Texture2D () : this (2, 2) { }

		public override void Resize (int w, int h)
		{
			widthValue = w;
			heightValue = h;
			pixels = new Color[w * h];
		}

		public void Apply () { }

		public Color[] GetPixels () { return (Color[])pixels.Clone (); }

		public Color[] GetPixels (int x, int y, int blockWidth, int blockHeight)
		{
			var block = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++) Array.Copy (pixels, (y + j) * width + x, block, j * blockWidth, blockWidth);
			return block;
		}

		public void SetPixels (Color[] colors) { SetPixels (0, 0, width, height, colors); }

		public void SetPixels (int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			if (colors.Length < blockWidth * blockHeight) throw new ArgumentException ("Array size must be at least width*height");
			for (int j = 0; j < blockHeight; j++) Array.Copy (colors, j * blockWidth, pixels, (y + j) * width + x, blockWidth);
		}

		// Reads from the active render target; nothing is drawn there, so the pixels read are clear.
		public void ReadPixels (Rect source, int destX, int destY)
		{
			int w = Math.Min ((int)source.width, width - destX), h = Math.Min ((int)source.height, height - destY);
			for (int j = 0; j < h; j++) Array.Clear (pixels, (destY + j) * width + destX, Math.Max (0, w));
		}

		public bool LoadImage (byte[] data)
		{
			StbImageSharp.ImageResult image;
			try {
				image = StbImageSharp.ImageResult.FromMemory (data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
			} catch (Exception) {
				// An undecodable image leaves an 8 by 8 texture of clear pixels in this stub.
				// Unity also resizes the texture to 8 by 8, but fills it with its error image.
				Resize (8, 8);
				return false;
			}
			Resize (image.Width, image.Height);
			// Image rows run top down; texture rows run bottom up.
			for (int j = 0; j < image.Height; j++) {
				for (int i = 0; i < image.Width; i++) {
					int s = ((image.Height - 1 - j) * image.Width + i) * 4;
					pixels [j * image.Width + i] = new Color32 (image.Data [s], image.Data [s + 1], image.Data [s + 2], image.Data [s + 3]);
				}
			}
			return true;
		}

		// At the engine's default quality, 75.
		public byte[] EncodeToJPG ()
		{
			var rgba = new byte[width * height * 4];
			for (int j = 0; j < height; j++) {
				for (int i = 0; i < width; i++) {
					Color32 c = pixels [(height - 1 - j) * width + i];
					int d = (j * width + i) * 4;
					rgba [d] = c.r;
					rgba [d + 1] = c.g;
					rgba [d + 2] = c.b;
					rgba [d + 3] = c.a;
				}
			}
			var stream = new System.IO.MemoryStream ();
			new StbImageWriteSharp.ImageWriter ().WriteJpg (rgba, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream, 75);
			return stream.ToArray ();
		}

		// Packs the textures into this one, each on its own shelf position; returns their rects in UV units.
		public Rect[] PackTextures (Texture2D[] textures, int padding)
		{
			// When a row passes 2048, this stub only starts a new shelf. The height is never
			// capped and no texture is scaled down, whereas Unity shrinks the textures so the
			// atlas fits its maximum size, 2048 by default.
			const int maximumAtlasSize = 2048;
			var places = new int[textures.Length * 2];
			int x = 0, y = 0, shelf = 0, w = 0;
			for (int k = 0; k < textures.Length; k++) {
				Texture2D t = textures [k];
				if (x > 0 && x + t.width > maximumAtlasSize) {
					x = 0;
					y += shelf + padding;
					shelf = 0;
				}
				places [k * 2] = x;
				places [k * 2 + 1] = y;
				x += t.width + padding;
				shelf = Math.Max (shelf, t.height);
				w = Math.Max (w, x - padding);
			}
			int h = y + shelf;
			Resize (Math.Max (w, 1), Math.Max (h, 1));
			var rects = new Rect[textures.Length];
			for (int k = 0; k < textures.Length; k++) {
				Texture2D t = textures [k];
				SetPixels (places [k * 2], places [k * 2 + 1], t.width, t.height, t.pixels);
				rects [k] = new Rect ((float)places [k * 2] / width, (float)places [k * 2 + 1] / height, (float)t.width / width, (float)t.height / height);
			}
			return rects;
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }

		/// <summary>
		/// The depth and format arguments are ignored in this stub, while Unity creates the texture
		/// with that depth buffer and format.
		/// </summary>
		public RenderTexture (int width, int height, int depth, RenderTextureFormat format)
		{
			widthValue = width;
			heightValue = height;
		}

		public void DiscardContents () { }

		public void Release () { }
	}

	public enum TextureFormat
	{
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5,
	}

	public enum RenderTextureFormat
	{
		Default = 7,
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }

		// Only the texture is kept: nothing reads the rect or pivot back.
		public static Sprite Create (Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture }; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> properties = new Dictionary<string, object> ();

		internal Renderer owner;

		internal Material () { }

		internal Material (Material source)
		{
			name = source.name + " (Instance)";
			shader = source.shader;
			foreach (var property in source.properties) properties [property.Key] = property.Value;
		}

		public Material (Shader shader)
		{
			this.shader = shader;
		}

		public Shader shader { get; set; }

		public Texture mainTexture { get { return properties.TryGetValue ("_MainTex", out object t) ? (Texture)t : null; } set { properties ["_MainTex"] = value; } }

		public Color color { get { return properties.TryGetValue ("_Color", out object c) ? (Color)c : Color.white; } set { properties ["_Color"] = value; } }

		public void SetColor (string name, Color value) { properties [name] = value; }

		// Property 0 is the main texture.
		public void SetTexture (int nameID, Texture value) { properties [nameID == 0 ? "_MainTex" : nameID.ToString ()] = value; }

		public void SetTextureOffset (string name, Vector2 value) { properties [name + "_ST.offset"] = value; }

	}

	public class Shader : Object
	{
		static readonly Dictionary<string, float> globalFloats = new Dictionary<string, float> ();

		// Shaders are not compiled here: any name gives a shader of that name.
		public static Shader Find (string name) { return new Shader { name = name }; }

		public static void SetGlobalFloat (string name, float value) { globalFloats [name] = value; }

	}

	public class Font : Object
	{
	}

	public class TextAsset : Object
	{
		internal TextAsset () { bytes = new byte[0]; }

		public string text { get { return System.Text.Encoding.UTF8.GetString (bytes); } }

		public byte[] bytes { get; internal set; }
	}

	public class Mesh : Object
	{
		public Bounds bounds { get; private set; }

		// Meshes hold no vertices here; the combined mesh takes the combined bounds.
		public void CombineMeshes (CombineInstance[] combine)
		{
			bool first = true;
			Bounds all = default (Bounds);
			foreach (CombineInstance c in combine) {
				if (c.mesh == null) continue;
				Bounds b = c.mesh.bounds;
				// Each of the eight corners, as the transform may turn the box.
				for (int i = 0; i < 8; i++) {
					Vector3 corner = new Vector3 ((i & 1) == 0 ? b.min.x : b.max.x, (i & 2) == 0 ? b.min.y : b.max.y, (i & 4) == 0 ? b.min.z : b.max.z);
					Vector3 p = c.transform.MultiplyPoint3x4 (corner);
					if (first) all = new Bounds (p, Vector3.zero);
					all.Encapsulate (p);
					first = false;
				}
			}
			bounds = all;
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh { get; set; }

		public Matrix4x4 transform { get; set; }
	}

	public class MeshFilter : Component
	{
		Mesh meshValue;

		public Mesh mesh
		{
			get { return meshValue ?? (meshValue = new Mesh ()); }
			set { meshValue = value; }
		}
	}

	public class Renderer : Component
	{
		Material[] materialsValue = new Material[0];

		public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;

		// No geometry is kept, so the bounds are a point at the object's position.
		public Bounds bounds { get { return new Bounds (transform.position, Vector3.zero); } }

		public Material[] sharedMaterials { get { return (Material[])materialsValue.Clone (); } set { materialsValue = (Material[])value.Clone (); } }

		/// <summary>
		/// When materials is read, Unity gives the renderer its own copies. This stub returns the
		/// shared materials themselves, so changing one changes every renderer that uses it.
		/// </summary>
		public Material[] materials { get { return sharedMaterials; } set { sharedMaterials = value; } }

		Material sharedMaterial
		{
			get { return materialsValue.Length > 0 ? materialsValue [0] : null; }
			set {
				if (materialsValue.Length == 0) materialsValue = new Material[1];
				materialsValue [0] = value;
			}
		}

		// The renderer's own material: on first use, a copy of the shared one that only this renderer draws with.
		public Material material
		{
			get {
				if (sharedMaterial == null) sharedMaterial = new Material (Shader.Find ("Standard"));
				else if (sharedMaterial.owner != this) sharedMaterial = new Material (sharedMaterial);
				sharedMaterial.owner = this;
				return sharedMaterial;
			}
			set {
				sharedMaterial = value;
				if (value != null) value.owner = this;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }

		public Transform rootBone { get; set; }
	}

	public class TrailRenderer : Renderer
	{
		public bool autodestruct { get; set; }

		public void Clear () { }
	}

	public class SpriteRenderer : Renderer
	{
		// Tweened by name.
		public Color color { get; set; } = Color.white;
	}

	public class ParticleSystem : Component
	{
		bool isPlaying;
		bool isPaused;

		public bool loop { get; set; } = true;

		public float playbackSpeed { get; set; } = 1f;

		public Color startColor { get; set; } = Color.white;

		public void Play ()
		{
			isPlaying = true;
			isPaused = false;
		}

		public void Stop () { isPlaying = false; }

		public void Pause ()
		{
			isPaused = isPlaying;
			isPlaying = false;
		}

		public void Clear () { }
	}

	public class Camera : Behaviour
	{
		// The first enabled camera tagged MainCamera.
		public static Camera main
		{
			get {
				foreach (Object o in Host.LiveObjects (typeof (Camera))) {
					var c = (Camera)o;
					if (c.enabled && c.CompareTag ("MainCamera")) return c;
				}
				return null;
			}
		}

		float? aspectValue;

		public Rect rect { get; set; } = new Rect (0f, 0f, 1f, 1f);

		public float fieldOfView { get; set; } = 60f;

		public float orthographicSize { get; set; } = 5f;

		/// <summary>
		/// The near plane is fixed at Unity's default of 0.3 in this stub, where Unity lets it be
		/// set. ScreenPointToRay starts its rays on this plane.
		/// </summary>
		const float nearClipPlane = 0.3f;

		public float depth { get; set; }

		public int cullingMask { get; set; } = -1;

		public Color backgroundColor { get; set; } = new Color (0.19215687f, 0.3019608f, 0.4745098f, 0f);

		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

		public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;

		public RenderTexture targetTexture { get; set; }

		Rect pixelRect
		{
			get {
				float w = targetTexture != null ? targetTexture.width : Screen.width, h = targetTexture != null ? targetTexture.height : Screen.height;
				return new Rect (rect.x * w, rect.y * h, rect.width * w, rect.height * h);
			}
		}

		public int pixelWidth { get { return (int)pixelRect.width; } }

		public int pixelHeight { get { return (int)pixelRect.height; } }

		public float aspect
		{
			get { return aspectValue ?? (pixelRect.height > 0f ? pixelRect.width / pixelRect.height : 1f); }
			set { aspectValue = value; }
		}

		public void CopyFrom (Camera other)
		{
			rect = other.rect;
			fieldOfView = other.fieldOfView;
			orthographicSize = other.orthographicSize;
			depth = other.depth;
			cullingMask = other.cullingMask;
			backgroundColor = other.backgroundColor;
			clearFlags = other.clearFlags;
			renderingPath = other.renderingPath;
			targetTexture = other.targetTexture;
			aspectValue = other.aspectValue;
			transform.position = other.transform.position;
			transform.rotation = other.transform.rotation;
		}

		public void Render () { }

		// Half the view's width and height at distance 1 (the cameras are used in perspective).
		Vector2 HalfExtent ()
		{
			float h = (float)Math.Tan (fieldOfView * Mathf.Deg2Rad / 2f);
			return new Vector2 (h * aspect, h);
		}

		public Vector3 WorldToScreenPoint (Vector3 position)
		{
			Vector3 p = transform.InverseTransformPoint (position);
			Vector3 s = transform.lossyScale;
			p = Vector3.Scale (p, s);
			Vector2 half = HalfExtent ();
			float dx = p.x / p.z, dy = p.y / p.z;
			Rect px = pixelRect;
			return new Vector3 (px.x + (dx / half.x + 1f) * 0.5f * px.width, px.y + (dy / half.y + 1f) * 0.5f * px.height, p.z);
		}

		public Vector3 ScreenToWorldPoint (Vector3 position)
		{
			Rect px = pixelRect;
			Vector2 half = HalfExtent ();
			float dx = ((position.x - px.x) / px.width * 2f - 1f) * half.x, dy = ((position.y - px.y) / px.height * 2f - 1f) * half.y;
			var local = new Vector3 (dx * position.z, dy * position.z, position.z);
			return transform.position + transform.rotation * local;
		}

		public Ray ScreenPointToRay (Vector3 position)
		{
			Rect px = pixelRect;
			Vector2 half = HalfExtent ();
			float dx = ((position.x - px.x) / px.width * 2f - 1f) * half.x, dy = ((position.y - px.y) / px.height * 2f - 1f) * half.y;
			Vector3 dir = transform.rotation * new Vector3 (dx, dy, 1f);
			return new Ray (transform.position + dir * nearClipPlane, dir);
		}
	}

	public enum CameraClearFlags
	{
		Skybox = 1,
		SolidColor = 2,
		Depth = 3,
	}

	public enum RenderingPath
	{
		UsePlayerSettings = -1,
	}

	public class Light : Behaviour
	{
		public LightType type { get; set; } = LightType.Point;

		public Color color { get; set; } = Color.white;

		public float range { get; set; } = 10f;

		public LightShadows shadows { get; set; } = LightShadows.None;

		public float shadowBias { get; set; } = 0.05f;
	}

	public enum LightType
	{
		Directional = 1,
		Point = 2,
	}

	public enum LightShadows
	{
		None = 0,
	}

	public static class RenderSettings
	{
		public static Material skybox { get; set; }
	}

	public static class QualitySettings
	{
		static int level = 5;

		// The engine's default levels (the project's own quality settings are not here).
		public static string[] names { get { return new [] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; } }

		public static int masterTextureLimit { get; set; }

		public static int GetQualityLevel () { return level; }

		public static void SetQualityLevel (int index) { level = Mathf.Clamp (index, 0, names.Length - 1); }
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		public static void DrawSphere (Vector3 center, float radius) { }

		public static void DrawWireCube (Vector3 center, Vector3 size) { }
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;

		public bool interactable { get; set; } = true;

		public bool blocksRaycasts { get; set; } = true;
	}

	public class Canvas : Behaviour
	{
	}
}
