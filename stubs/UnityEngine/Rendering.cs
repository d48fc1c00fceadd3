// Stand-in for UnityEngine's renderers, Material, Shader, Texture/Texture2D, Font and Light (the engine is not here):
// they hold their values and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Base of every renderer. As in Unity, `material`/`materials` hand out, on first access, a copy of the shared
    /// material that belongs to this renderer from then on; `sharedMaterial` is the material as assigned. A material
    /// assigned through `material`/`materials` that no renderer owns yet becomes this renderer's own.
    /// </summary>
    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];
        bool m_Enabled = true;

        public Renderer() { }

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public int sortingOrder { get; set; }

        /// <summary>Shown when it is enabled and its object is active (no culling here).</summary>
        public bool isVisible { get { return m_Enabled && gameObject != null && gameObject.activeInHierarchy; } }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { SetSlot(0, value); }
        }

        public Material material
        {
            get { return InstanceAt(0); }
            set { SetSlot(0, value); Own(value); }
        }

        public Material[] materials
        {
            get
            {
                var result = new Material[m_Materials.Length];
                for (int i = 0; i < result.Length; i++) result[i] = InstanceAt(i);
                return result;
            }
            set
            {
                m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
                foreach (var m in m_Materials) Own(m);
            }
        }

        void SetSlot(int i, Material m)
        {
            var copy = new Material[Math.Max(m_Materials.Length, i + 1)];
            Array.Copy(m_Materials, copy, m_Materials.Length);
            copy[i] = m;
            m_Materials = copy;
        }

        void Own(Material m)
        {
            if (!ReferenceEquals(m, null) && m.owner == null) m.owner = this;
        }

        Material InstanceAt(int i)
        {
            if (i >= m_Materials.Length) return null;
            Material m = m_Materials[i];
            if (m == null) return null;
            if (ReferenceEquals(m.owner, this)) return m;
            var inst = new Material(m);
            inst.name = m.name + " (Instance)";
            inst.owner = this;
            SetSlot(i, inst);
            return inst;
        }

        /// <summary>
        /// World box of what is drawn. A TextMesh on the same object gives an estimate of its text block
        /// (Unity's text mesh: a font pixel is 0.1 unit times characterSize; a glyph is about half as wide as
        /// it is high); anything else is a point at the object's position.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                Transform t = transform;
                Vector3 pos = t != null ? t.position : Vector3.zero;
                TextMesh tm = GetComponent<TextMesh>();
                if (tm == null) return new Bounds(pos, Vector3.zero);
                return tm.EstimateBounds(pos, t != null ? t.lossyScale : Vector3.one);
            }
        }
    }

    public class MeshRenderer : Renderer
    {
        public MeshRenderer() { }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public SkinnedMeshRenderer() { }
    }

    public class ParticleSystemRenderer : Renderer
    {
        public ParticleSystemRenderer() { }
    }

    public class LineRenderer : Renderer
    {
        // Unity's line starts with two points and width 1.
        Vector3[] m_Positions = new Vector3[2];
        float m_StartWidth = 1f, m_EndWidth = 1f;

        public LineRenderer() { }

        public void SetVertexCount(int count)
        {
            Array.Resize(ref m_Positions, Math.Max(0, count));
        }

        /// <summary>An index outside the vertex count is ignored (Unity only logs it).</summary>
        public void SetPosition(int index, Vector3 position)
        {
            if (index >= 0 && index < m_Positions.Length) m_Positions[index] = position;
        }

        public void SetWidth(float start, float end) { m_StartWidth = start; m_EndWidth = end; }
    }

    public class TrailRenderer : Renderer
    {
        public TrailRenderer() { }

        public float time { get; set; } = 5f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
    }

    public class Shader : Object
    {
        public Shader() { }
    }

    /// <summary>A material: a shader and named colors, floats, textures and texture offsets/scales.</summary>
    public class Material : Object
    {
        Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();
        Dictionary<string, Vector2> m_Scales = new Dictionary<string, Vector2>();

        /// <summary>The renderer this material is an instance of (see Renderer.material).</summary>
        internal Renderer owner;

        public Material() { }

        public Material(Material source)
        {
            if (ReferenceEquals(source, null)) throw new ArgumentNullException("source");
            name = source.name;
            shader = source.shader;
            m_Colors = new Dictionary<string, Color>(source.m_Colors);
            m_Floats = new Dictionary<string, float>(source.m_Floats);
            m_Textures = new Dictionary<string, Texture>(source.m_Textures);
            m_Offsets = new Dictionary<string, Vector2>(source.m_Offsets);
            m_Scales = new Dictionary<string, Vector2>(source.m_Scales);
        }

        public Shader shader { get; set; }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

        public void SetColor(string propertyName, Color value) { m_Colors[propertyName] = value; }

        /// <summary>An unset color reads white, the usual default of a shader's color property.</summary>
        public Color GetColor(string propertyName)
        {
            Color c;
            return m_Colors.TryGetValue(propertyName, out c) ? c : Color.white;
        }

        public void SetFloat(string propertyName, float value) { m_Floats[propertyName] = value; }

        public float GetFloat(string propertyName)
        {
            float f;
            return m_Floats.TryGetValue(propertyName, out f) ? f : 0f;
        }

        public void SetTexture(string propertyName, Texture value) { m_Textures[propertyName] = value; }

        public Texture GetTexture(string propertyName)
        {
            Texture t;
            return m_Textures.TryGetValue(propertyName, out t) ? t : null;
        }

        public void SetTextureOffset(string propertyName, Vector2 offset) { m_Offsets[propertyName] = offset; }

        public Vector2 GetTextureOffset(string propertyName)
        {
            Vector2 v;
            return m_Offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero;
        }

        public void SetTextureScale(string propertyName, Vector2 scale) { m_Scales[propertyName] = scale; }

        public Vector2 GetTextureScale(string propertyName)
        {
            Vector2 v;
            return m_Scales.TryGetValue(propertyName, out v) ? v : Vector2.one;
        }
    }

    public class Texture : Object
    {
        public Texture() { }

        public virtual int width { get { return 256; } }
        public virtual int height { get { return 256; } }
    }

    /// <summary>
    /// A texture of a given size, no pixels. A blank placeholder (parameterless ctor, as Resources makes them) is
    /// 256x256; Resize gives it another size.
    /// </summary>
    public class Texture2D : Texture
    {
        int m_Width, m_Height;

        public Texture2D() : this(256, 256) { }

        public Texture2D(int width, int height)
        {
            m_Width = Math.Max(0, width);
            m_Height = Math.Max(0, height);
        }

        public override int width { get { return m_Width; } }
        public override int height { get { return m_Height; } }

        public bool Resize(int width, int height)
        {
            m_Width = Math.Max(0, width);
            m_Height = Math.Max(0, height);
            return true;
        }
    }

    public class Font : Object
    {
        Material m_Material;

        public Font() { }

        /// <summary>The font's material (made on first use, named after the font).</summary>
        public Material material
        {
            get
            {
                if (ReferenceEquals(m_Material, null))
                {
                    m_Material = new Material();
                    m_Material.name = name;
                }
                return m_Material;
            }
            set { m_Material = value; }
        }
    }

    public class Light : Behaviour
    {
        public Light() { }

        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
    }
}
