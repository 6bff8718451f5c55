// Part of the engine stand-in: cameras, renderers, materials, shaders, textures and meshes are not
// drawn here; they are plain holders of the values scripts set and read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Color = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		public float orthographicSize = 5, fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000, depth;
		public bool orthographic;
		public int cullingMask = -1;
		public Color backgroundColor = Color.black;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Rect rect = new Rect(0, 0, 1, 1);
		public RenderTexture targetTexture;
		float? aspectSet;
		/// The aspect set, else its screen's (its viewport's share of it).
		public float aspect { get { Rect r = pixelRect; return aspectSet ?? r.width / r.height; } set { aspectSet = value; } }

		/// The enabled camera tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (Camera c in FindObjectsOfType<Camera>()) if (c.enabled && c.tag == "MainCamera") return c;
				return null;
			}
		}
		public static Camera mainCamera { get { return main; } }
		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }

		/// World to screen pixels (z = distance along the view).
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = transform.InverseTransformPoint(p);
			return ViewToPixels(v);
		}
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 s = WorldToScreenPoint(p); Rect r = pixelRect;
			return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			Rect r = pixelRect;
			float hx = HalfHeight(s.z) * r.width / r.height, hy = HalfHeight(s.z);
			var local = new Vector3(((s.x - r.x) / r.width * 2 - 1) * hx, ((s.y - r.y) / r.height * 2 - 1) * hy, s.z);
			return transform.TransformPoint(local);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Rect r = pixelRect;
			return ScreenToWorldPoint(new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z));
		}
		public Vector3 ViewportToScreenPoint(Vector3 v) { Rect r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
		/// <summary>
		/// The ray starts at the camera's position (perspective) or at depth zero in front of it
		/// (orthographic), unlike Unity, whose rays start on the near clip plane.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 s)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(s.x, s.y, orthographic ? 0 : 1));
			Vector3 origin = orthographic ? near : transform.position;
			return new Ray(origin, orthographic ? transform.forward : near - origin);
		}
		float HalfHeight(float z) { return orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2); }
		Vector3 ViewToPixels(Vector3 v)
		{
			Rect r = pixelRect;
			float hy = HalfHeight(v.z), hx = hy * r.width / r.height;
			if (hy == 0) return new Vector3(r.center.x, r.center.y, v.z);
			return new Vector3(r.x + (v.x / hx + 1) / 2 * r.width, r.y + (v.y / hy + 1) / 2 * r.height, v.z);
		}
		Matrix4x4? projection;
		/// The set projection, else one made from the camera's values.
		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (projection.HasValue) return projection.Value;
				float h = orthographicSize, w = h * aspect;
				return orthographic ? Matrix4x4.Ortho(-w, w, -h, h, nearClipPlane, farClipPlane) : Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
			}
			set { projection = value; }
		}
		public void ResetProjectionMatrix() { projection = null; }
		public void ResetWorldToCameraMatrix() { }
		public float fov { get { return fieldOfView; } set { fieldOfView = value; } }
		public bool isOrthoGraphic { get { return orthographic; } set { orthographic = value; } }
		public Ray ViewportPointToRay(Vector3 v) { return ScreenPointToRay(ViewportToScreenPoint(v)); }
		public void CopyFrom(Camera other)
		{
			orthographicSize = other.orthographicSize; fieldOfView = other.fieldOfView; nearClipPlane = other.nearClipPlane;
			farClipPlane = other.farClipPlane; depth = other.depth; aspectSet = other.aspectSet; orthographic = other.orthographic;
			cullingMask = other.cullingMask; backgroundColor = other.backgroundColor; clearFlags = other.clearFlags; rect = other.rect;
			projection = other.projection;
			transform.position = other.transform.position; transform.rotation = other.transform.rotation;
		}
		/// <summary>
		/// Draws nothing, where Unity renders the camera's view to its target.
		/// </summary>
		public void Render() { }
		public void ResetAspect() { aspectSet = null; }
	}

	public class Renderer : Component
	{
		public bool enabled = true, castShadows, receiveShadows;
		/// <summary>
		/// Reading material returns this array's first entry itself, not a per-renderer copy as
		/// Unity makes, so changes made through material also change sharedMaterial.
		/// </summary>
		Material[] mats = { new Material(Shader.Find("Default-Material")) };
		// As the engine's: a renderer left with no material gives a new default one when its material is read.
		public Material material { get { if (sharedMaterial == null) material = new Material(Shader.Find("Default-Material")); return mats[0]; } set { mats = new[] { value }; } }
		public Material sharedMaterial { get { return mats.Length > 0 ? mats[0] : null; } set { material = value; } }
		public Material[] materials { get { return mats; } set { mats = value ?? new Material[0]; } }
		public Material[] sharedMaterials { get { return mats; } set { materials = value; } }
		/// <summary>
		/// Centred on the position with the lossy scale as its size, ignoring the mesh and the
		/// rotation, unlike Unity's world box around the drawn geometry.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
		/// <summary>
		/// Ignores the block, where Unity applies its values when drawing.
		/// </summary>
		public void SetPropertyBlock(MaterialPropertyBlock block) { }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer
	{
		public Bounds localBounds;
		public Mesh sharedMesh;
		public Transform[] bones = new Transform[0];
	}
	public class LineRenderer : Renderer
	{
		// A line starts with two points, as the engine's does.
		public readonly List<Vector3> points = new List<Vector3> { Vector3.zero, Vector3.zero };
		public void SetVertexCount(int count)
		{
			while (points.Count < count) points.Add(Vector3.zero);
			if (points.Count > count) points.RemoveRange(count, points.Count - count);
		}
		public void SetPosition(int i, Vector3 p) { points[i] = p; }
		/// <summary>
		/// Width and colours are dropped, unlike Unity, which keeps them for drawing the line.
		/// </summary>
		public void SetWidth(float start, float end) { }
		public void SetColors(Color start, Color end) { }
	}
	public class ClothRenderer : Renderer { }
	public class SpriteRenderer : Renderer { public bool flipX; public Color color = Color.white; }
	public class TrailRenderer : Renderer { public float time, startWidth, endWidth; }

	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Shader shader;
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; props = new Dictionary<string, object>(source.props); name = source.name; }
		/// <summary>
		/// The text is ignored and the shader left null, unlike Unity, which built a shader from
		/// it.
		/// </summary>
		public Material(string contents) { }
		public int renderQueue { get; set; } = 2000;
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return Get("_MainTex_Offset", Vector2.zero); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return Get("_MainTex_Scale", Vector2.one); } set { props["_MainTex_Scale"] = value; } }
		T Get<T>(string key, T fallback) { object v; return props.TryGetValue(key, out v) && v is T ? (T)v : fallback; }
		public bool HasProperty(string name) { return props.ContainsKey(name); }
		public void SetColor(string name, Color c) { props[name] = c; }
		public Color GetColor(string name) { return Get(name, Color.white); }
		public void SetFloat(string name, float f) { props[name] = f; }
		public float GetFloat(string name) { return Get(name, 0f); }
		public void SetInt(string name, int i) { props[name] = (float)i; }
		public int GetInt(string name) { return (int)GetFloat(name); }
		public void SetMatrix(string name, Matrix4x4 m) { props[name] = m; }
		public void SetTexture(string name, Texture t) { props[name] = t; }
		public Texture GetTexture(string name) { return Get<Texture>(name, null); }
		public void SetTextureOffset(string name, Vector2 v) { props[name + "_Offset"] = v; }
		public bool SetPass(int pass) { return true; }
	}

	public class MaterialPropertyBlock
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public void Clear() { props.Clear(); }
		public void SetColor(string name, Color c) { props[name] = c; }
		public void SetFloat(string name, float f) { props[name] = f; }
		public void SetTexture(string name, Texture t) { props[name] = t; }
		public void AddFloat(string name, float f) { props[name] = f; }
		public void AddVector(string name, Vector4 v) { props[name] = v; }
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
		/// Every name finds a shader of that name (the same one each time).
		public static Shader Find(string name)
		{
			// Unlike Unity, which gives null for a shader it does not have, an unknown name is
			// added here.
			Shader s;
			if (!shaders.TryGetValue(name, out s)) shaders[name] = s = new Shader { name = name };
			return s;
		}
		public static void WarmupAllShaders() { }
	}

	public enum TextureFormat { Alpha8 = 1, ARGB4444, RGB24, RGBA32, ARGB32, RGB565 = 7, RGBA4444 = 13 }
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
	}

	/// Pixels are held as colours (white until set, made when first read or set); image bytes are
	/// kept but not decoded: a PNG's size is read from its header, as the engine takes the image's size.
	public class Texture2D : Texture
	{
		Color[] pixels;
		byte[] encoded;
		public TextureFormat format { get; private set; }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width; this.height = height; this.format = format;
		}
		Color[] Pixels
		{
			get
			{
				if (pixels != null) return pixels;
				pixels = new Color[width * height];
				for (int i = 0; i < pixels.Length; i++) pixels[i] = Color.white;
				return pixels;
			}
		}
		public Color GetPixel(int x, int y) { return Pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) Pixels[y * width + x] = c; }
		public void Apply() { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }
		public bool LoadImage(byte[] data)
		{
			encoded = data;
			// A PNG: its signature, then the IHDR chunk's width and height (big-endian).
			if (data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
				height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
				pixels = null;
			}
			// Any non-empty data counts as loaded, where Unity returns false for bytes it cannot
			// read as an image.
			return data != null && data.Length > 0;
		}
		/// <summary>
		/// Returns the bytes last given to LoadImage, not an encoding of the current pixels; a
		/// texture never loaded gives an empty array.
		/// </summary>
		public byte[] EncodeToPNG() { return encoded ?? new byte[0]; }
		public bool Resize(int w, int h) { width = w; height = h; pixels = new Color[w * h]; return true; }
		/// Lays the textures out left to right in one row; returns each one's rect in the atlas (0..1).
		public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize = 2048)
		{
			// The maximum atlas size is ignored, unlike Unity, which shrinks textures to fit it;
			// e.g. textures 4 and 6 wide with padding 2 make an atlas 14 wide.
			int w = 0, h = 0;
			foreach (Texture2D t in textures) { w += t.width + padding; h = Mathf.Max(h, t.height); }
			Resize(Mathf.Max(w, 1), Mathf.Max(h, 1));
			var rects = new Rect[textures.Length];
			int x = 0;
			for (int i = 0; i < textures.Length; i++)
			{
				Texture2D t = textures[i];
				for (int py = 0; py < t.height; py++) for (int px = 0; px < t.width; px++) SetPixel(x + px, py, t.GetPixel(px, py));
				rects[i] = new Rect((float)x / width, 0, (float)t.width / width, (float)t.height / height);
				x += t.width + padding;
			}
			return rects;
		}
		/// <summary>
		/// Leaves the pixels unchanged, where Unity copies them from the active render target.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true) { }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
		public static RenderTexture active { get; set; }
		public bool Create() { return true; }
		public void Release() { }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0], normals = new Vector3[0];
		public Vector4[] tangents = new Vector4[0];
		public BoneWeight[] boneWeights = new BoneWeight[0];
		public int subMeshCount = 1;
		public Vector2[] uv = new Vector2[0], uv2 = new Vector2[0];
		public Color[] colors = new Color[0];
		public int[] triangles = new int[0];
		public Bounds bounds;
		public int vertexCount { get { return vertices.Length; } }
		public void Clear() { vertices = normals = new Vector3[0]; uv = uv2 = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; }
		public void RecalculateBounds()
		{
			if (vertices.Length == 0) { bounds = new Bounds(); return; }
			bounds = new Bounds(vertices[0], Vector3.zero);
			foreach (Vector3 v in vertices) bounds.Encapsulate(v);
		}
		/// Joins the meshes' vertices and triangles into this one (transforms are applied when useMatrices).
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
		{
			// Only positions, triangles and first UVs are joined; normals, colours, second UVs and
			// the chosen submesh are dropped, unlike Unity.
			var verts = new List<Vector3>(); var tris = new List<int>(); var uvs = new List<Vector2>();
			foreach (CombineInstance c in combine)
			{
				if (c.mesh == null) continue;
				int start = verts.Count;
				foreach (Vector3 v in c.mesh.vertices) verts.Add(useMatrices ? c.transform.MultiplyPoint(v) : v);
				uvs.AddRange(c.mesh.uv);
				foreach (int t in c.mesh.triangles) tris.Add(start + t);
			}
			vertices = verts.ToArray(); triangles = tris.ToArray(); uv = uvs.ToArray();
			subMeshCount = mergeSubMeshes ? 1 : Mathf.Max(1, combine.Length);
		}
	}
	public struct BoneWeight { public int boneIndex0; }
	public struct CombineInstance { public Mesh mesh; public int subMeshIndex; public Matrix4x4 transform; }
	public class MeshFilter : Component
	{
		public Mesh mesh = new Mesh(), sharedMesh;
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextAlignment { Left, Center, Right }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	public struct CharacterInfo { public int index, size; public float width; public FontStyle style; }

	/// No glyphs are held: every character is reported with a width of half the font size.
	public class Font : Object
	{
		public Material material;
		public bool GetCharacterInfo(char ch, out CharacterInfo info, int size = 0, FontStyle style = FontStyle.Normal)
		{
			info = new CharacterInfo { index = ch, size = size, style = style, width = (size == 0 ? 16 : size) / 2f };
			return true;
		}
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public float characterSize = 1, lineSpacing = 1, offsetZ;
		public int fontSize;
		public TextAnchor anchor;
		public TextAlignment alignment;
		public FontStyle fontStyle;
		public bool richText = true;
		public Font font = new Font(); // every text mesh of the project's prefabs has a font
	}

	public class TextAsset : Object
	{
		public TextAsset() { }
		public TextAsset(string text) { bytes = System.Text.Encoding.UTF8.GetBytes(text); }
		public byte[] bytes { get; set; } = new byte[0];
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
	}

	public class Light : Behaviour { public Color color = Color.white; public float intensity = 1, range = 10; }
}
