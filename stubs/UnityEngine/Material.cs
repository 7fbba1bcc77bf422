// Part of the stand-in for the Unity engine: a material keeps its shader and the values set on it (nothing is rendered).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A material: the values set on its shader's properties. A property exists once a value was set on it.
	/// </summary>
	public class Material : Object
	{
		#region Fields

		private const string MAIN_COLOR = "_Color";

		private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		private readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		private readonly Dictionary<string, Vector2> m_TextureScales = new Dictionary<string, Vector2>();
		private readonly Dictionary<string, Vector2> m_TextureOffsets = new Dictionary<string, Vector2>();
		private readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();

		private const string MAIN_TEXTURE = "_MainTex";

		#endregion

		#region Construction

		/// <summary>A material of the shader.</summary>
		public Material(Shader shader)
		{
			this.shader = shader;
		}

		/// <summary>A copy of the material, with its shader and values.</summary>
		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			m_Floats = new Dictionary<string, float>(source.m_Floats);
			m_Colors = new Dictionary<string, Color>(source.m_Colors);
			m_TextureScales = new Dictionary<string, Vector2>(source.m_TextureScales);
			m_TextureOffsets = new Dictionary<string, Vector2>(source.m_TextureOffsets);
			m_Textures = new Dictionary<string, Texture>(source.m_Textures);
		}

		#endregion

		#region Properties

		/// <summary>The main color ("_Color"), white until set.</summary>
		public Color color
		{
			get
			{
				Color value;
				return m_Colors.TryGetValue(MAIN_COLOR, out value) ? value : Color.white;
			}
			set { m_Colors[MAIN_COLOR] = value; }
		}

		/// <summary>The shader used.</summary>
		public Shader shader { get; set; }

		/// <summary>The main texture (_MainTex).</summary>
		public Texture mainTexture
		{
			get { return GetTexture(MAIN_TEXTURE); }
			set { SetTexture(MAIN_TEXTURE, value); }
		}

		/// <summary>The tiling of the main texture (_MainTex), (1, 1) until set.</summary>
		public Vector2 mainTextureScale
		{
			get
			{
				Vector2 value;
				return m_TextureScales.TryGetValue(MAIN_TEXTURE, out value) ? value : Vector2.one;
			}
			set { SetTextureScale(MAIN_TEXTURE, value); }
		}

		/// <summary>The offset of the main texture (_MainTex), zero until set.</summary>
		public Vector2 mainTextureOffset
		{
			get
			{
				Vector2 value;
				return m_TextureOffsets.TryGetValue(MAIN_TEXTURE, out value) ? value : Vector2.zero;
			}
			set { SetTextureOffset(MAIN_TEXTURE, value); }
		}

		#endregion

		#region Public API

		/// <summary>Does the material have the property?</summary>
		public bool HasProperty(string name)
		{
			return m_Floats.ContainsKey(name) || m_Colors.ContainsKey(name) || m_TextureScales.ContainsKey(name) || m_TextureOffsets.ContainsKey(name) || m_Textures.ContainsKey(name);
		}

		/// <summary>The float value of the property (0 until set).</summary>
		public float GetFloat(string name)
		{
			float value;
			return m_Floats.TryGetValue(name, out value) ? value : 0f;
		}

		/// <summary>Sets the float value of the property.</summary>
		public void SetFloat(string name, float value)
		{
			m_Floats[name] = value;
		}

		/// <summary>Sets the tiling of the texture property.</summary>
		/// <summary>The texture set under the name, or null.</summary>
		private Texture GetTexture(string name)
		{
			Texture value;
			return m_Textures.TryGetValue(name, out value) ? value : null;
		}

		/// <summary>Sets the color under the name.</summary>
		public void SetColor(string name, Color value)
		{
			m_Colors[name] = value;
		}

		/// <summary>Sets the texture under the name.</summary>
		public void SetTexture(string name, Texture value)
		{
			m_Textures[name] = value;
		}

		public void SetTextureScale(string name, Vector2 value)
		{
			m_TextureScales[name] = value;
		}

		/// <summary>Sets the offset of the texture property.</summary>
		public void SetTextureOffset(string name, Vector2 value)
		{
			m_TextureOffsets[name] = value;
		}

		#endregion
	}
}
