// Stand-in for UnityEngine's rendering side: Camera (main, field of view, pinhole projection between screen pixels and
// world points through its transform), renderers with shared and per-renderer instanced materials, Material (named
// colours and floats stored), Mesh/MeshFilter (vertex data kept, normals and bounds computed), Sprite, Texture,
// RenderTexture, Light, LODGroup, Canvas and CanvasGroup. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        /// <summary>
        /// Aspect is always derived from Screen here and cannot be set, unlike Unity's
        /// Camera.aspect, which has a setter.
        /// </summary>
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (var c in Object.FindObjectsOfType<Camera>())
                {
                    if (c == null || !c.enabled)
                        continue;
                    if (c.gameObject.tag == "MainCamera")
                        return c;
                    if (first == null)
                        first = c;
                }
                // When no enabled camera is tagged MainCamera, this stub falls back to the first
                // enabled camera of any tag, unlike Unity, which returns null in that case.
                return first;
            }
        }

        float TanHalf { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

        // Camera space: x right, y up, z forward; screen origin bottom-left, Screen.width x Screen.height pixels.
        Vector3 ScreenToCameraDirection(Vector3 p)
        {
            float nx = 2f * p.x / Screen.width - 1f, ny = 2f * p.y / Screen.height - 1f;
            return new Vector3(nx * TanHalf * aspect, ny * TanHalf, 1f);
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            Vector3 local = ScreenToCameraDirection(pos);
            Quaternion rot = transform.rotation;
            return new Ray(transform.position + rot * (local * nearClipPlane), (rot * local).normalized);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float x = local.x / (local.z * TanHalf * aspect), y = local.y / (local.z * TanHalf);
            return new Vector3((x + 1f) * 0.5f * Screen.width, (y + 1f) * 0.5f * Screen.height, local.z);
        }
    }

    public class Material : Object
    {
        Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        Dictionary<string, float> _floats = new Dictionary<string, float>();
        internal Renderer instanceOwner;

        public Material(string name)
        {
            this.name = name;
            _colors["_Color"] = Color.white;
        }

        public Material(Material source)
        {
            name = source.name;
            _colors = new Dictionary<string, Color>(source._colors);
            _floats = new Dictionary<string, float>(source._floats);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public Color GetColor(string name)
        {
            Color c;
            return _colors.TryGetValue(name, out c) ? c : default(Color);
        }

        public void SetColor(string name, Color value)
        {
            _colors[name] = value;
        }

        public void SetFloat(string name, float value)
        {
            _floats[name] = value;
        }
    }

    public class Renderer : Component
    {
        Material[] _materials = new Material[0];

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get { return _materials.Length > 0 ? _materials[0] : null; }
            set { var m = (Material[])_materials.Clone(); if (m.Length == 0) m = new Material[1]; m[0] = value; _materials = m; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])_materials.Clone(); }
            set { _materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        // Reading material(s) gives this renderer its own copies of the shared materials, made once.
        public Material material
        {
            get { return Instanced()[0]; }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get { return (Material[])Instanced().Clone(); }
            set { sharedMaterials = value; }
        }

        Material[] Instanced()
        {
            var m = (Material[])_materials.Clone();
            if (m.Length == 0)
                m = new Material[1];
            for (int i = 0; i < m.Length; i++)
            {
                if (m[i] == null)
                    m[i] = new Material("Default-Material");
                if (m[i].instanceOwner != this)
                    m[i] = new Material(m[i]) { name = m[i].name + " (Instance)", instanceOwner = this };
            }
            _materials = m;
            return m;
        }

        public Bounds bounds
        {
            get
            {
                var filter = GetComponent<MeshFilter>();
                Mesh mesh = filter != null ? filter.sharedMesh : null;
                // Bounds come only from a MeshFilter on the same object, so a SpriteRenderer or
                // SkinnedMeshRenderer without one gets a zero-size box at the transform's position
                // in this stub, unlike Unity, which bounds the sprite or the skinned mesh.
                if (mesh == null || mesh.vertexCount == 0)
                    return new Bounds(transform.position, Vector3.zero);
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
                foreach (var v in mesh.vertices)
                {
                    Vector3 p = transform.TransformPoint(v);
                    min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
                    max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public class Mesh : Object
    {
        Vector3[] _vertices = new Vector3[0];
        Vector3[] _normals = new Vector3[0];
        int[] _triangles = new int[0];
        internal MeshFilter instanceOwner;

        public Mesh()
        {
        }

        internal Mesh(Mesh source)
        {
            name = source.name;
            _vertices = source._vertices;
            _normals = source._normals;
            _triangles = source._triangles;
            bounds = source.bounds;
        }

        public int vertexCount { get { return _vertices.Length; } }
        public Bounds bounds { get; set; }

        public Vector3[] vertices
        {
            get { return (Vector3[])_vertices.Clone(); }
            set { _vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); RecalculateBounds(); }
        }

        public int[] triangles
        {
            get { return (int[])_triangles.Clone(); }
            // Setting triangles here neither checks the indices against the vertex count nor
            // recalculates bounds, unlike Unity, which rejects out-of-range indices and recomputes
            // bounds on this assignment; bad indices only fail later, in RecalculateNormals.
            set { _triangles = value == null ? new int[0] : (int[])value.Clone(); }
        }

        public void Clear()
        {
            _vertices = new Vector3[0];
            _normals = new Vector3[0];
            _triangles = new int[0];
            bounds = default(Bounds);
        }

        // Each vertex normal is the normalised sum of the (area weighted) normals of the triangles using it.
        public void RecalculateNormals()
        {
            var n = new Vector3[_vertices.Length];
            for (int i = 0; i + 2 < _triangles.Length; i += 3)
            {
                int a = _triangles[i], b = _triangles[i + 1], c = _triangles[i + 2];
                Vector3 face = Vector3.Cross(_vertices[b] - _vertices[a], _vertices[c] - _vertices[a]);
                n[a] += face;
                n[b] += face;
                n[c] += face;
            }
            for (int i = 0; i < n.Length; i++)
                n[i] = n[i].normalized;
            _normals = n;
        }

        public void RecalculateBounds()
        {
            if (_vertices.Length == 0)
            {
                bounds = default(Bounds);
                return;
            }
            Vector3 min = _vertices[0], max = _vertices[0];
            foreach (var v in _vertices)
            {
                min = new Vector3(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y), Mathf.Min(min.z, v.z));
                max = new Vector3(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y), Mathf.Max(max.z, v.z));
            }
            bounds = new Bounds((min + max) * 0.5f, max - min);
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }

        // Like material on a renderer: reading mesh gives this filter its own copy of a shared mesh.
        public Mesh mesh
        {
            get
            {
                if (sharedMesh == null)
                    sharedMesh = new Mesh { instanceOwner = this };
                else if (sharedMesh.instanceOwner != this)
                    sharedMesh = new Mesh(sharedMesh) { name = sharedMesh.name + " Instance", instanceOwner = this };
                return sharedMesh;
            }
            set
            {
                if (value != null)
                    value.instanceOwner = this;
                sharedMesh = value;
            }
        }
    }

    public class Texture : Object
    {
    }

    public class RenderTexture : Texture
    {
    }

    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; } = Color.gray;
        public static bool fog { get; set; }
        public static Color fogColor { get; set; } = Color.gray;
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
        public static Material skybox { get; set; }
    }

    public class LODGroup : Component
    {
    }

    public class Canvas : Behaviour
    {
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }
}
