// Stand-in for the Unity engine: cameras, renderers, materials, shaders and textures. Nothing is drawn:
// these keep the values the scripts set, and the camera projects points as a real perspective camera.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float farClipPlane = 1000f;
        public int cullingMask = -1;
        public float[] layerCullDistances = new float[32];
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        /// <summary>
        /// The first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (Object o in Engine.FindAll(typeof(Camera)))
                {
                    Camera c = (Camera)o;
                    if (c.enabled && c.CompareTag("MainCamera")) return c;
                }
                return null;
            }
        }

        public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }
        /// <summary>
        /// Unity's Camera.aspect can also be set, which overrides the ratio; here it is read-only
        /// and always follows pixelRect.
        /// </summary>
        public float aspect { get { Rect r = pixelRect; return r.height > 0f ? r.width / r.height : 1f; } }

        /// <summary>
        /// Pixels from the bottom left of the screen; z is the distance in front of the camera.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float ndcX = local.x / (local.z * tan * aspect), ndcY = local.y / (local.z * tan);
            Rect r = pixelRect;
            return new Vector3(r.x + (ndcX + 1f) * 0.5f * r.width, r.y + (ndcY + 1f) * 0.5f * r.height, local.z);
        }
    }

    public sealed class FlareLayer : Behaviour { }

    public sealed class Projector : Behaviour
    {
        public float orthographicSize = 10f;
        public float aspectRatio = 1f;
        public bool orthographic = true;
        public Material material;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material[] shared = new Material[1];
        readonly HashSet<int> instanced = new HashSet<int>();
        MaterialPropertyBlock block;

        public Material sharedMaterial { get { return shared.Length > 0 ? shared[0] : null; } set { SetShared(0, value); } }
        public Material[] sharedMaterials { get { return (Material[])shared.Clone(); } set { shared = (Material[])value.Clone(); instanced.Clear(); } }

        /// <summary>
        /// This renderer's own copy of its first material, made on first use as in Unity.
        /// </summary>
        public Material material { get { return Instance(0); } set { SetShared(0, value); } }

        public Material[] materials
        {
            get
            {
                Material[] all = new Material[shared.Length];
                for (int i = 0; i < all.Length; i++) all[i] = Instance(i);
                return all;
            }
            set { sharedMaterials = value; }
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties) { block = properties; }

        void SetShared(int index, Material value)
        {
            if (shared.Length <= index) System.Array.Resize(ref shared, index + 1);
            shared[index] = value;
            instanced.Remove(index);
        }

        Material Instance(int index)
        {
            if (index >= shared.Length || shared[index] == null) return null;
            if (instanced.Add(index)) shared[index] = new Material(shared[index]) { name = shared[index].name + " (Instance)" };
            return shared[index];
        }
    }

    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component { }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];

        public int positionCount { get { return points.Length; } set { System.Array.Resize(ref points, value); } }

        [System.Obsolete("Use positionCount instead.")]
        public void SetVertexCount(int count) { positionCount = count; }

        public void SetPositions(Vector3[] positions)
        {
            for (int i = 0; i < positions.Length && i < points.Length; i++) points[i] = positions[i];
        }
    }

    public class Shader : Object
    {
        internal static readonly Dictionary<string, object> globals = new Dictionary<string, object>();

        public Shader(string name) { this.name = name; }

        /// <summary>
        /// Unity returns null for a name that matches no shader and gives back the same Shader
        /// object for the same name; here every call makes a new Shader, whatever the name.
        /// </summary>
        public static Shader Find(string name) { return new Shader(name); }
        public static void SetGlobalFloat(string name, float value) { globals[name] = value; }
        public static float GetGlobalFloat(string name) { return globals.TryGetValue(name, out object v) ? (float)v : 0f; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public Shader shader;

        public Material(Shader shader) { this.shader = shader; name = shader == null ? "Material" : shader.name; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            properties = new Dictionary<string, object>(source.properties);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public void SetFloat(string name, float value) { properties[name] = value; }
        public float GetFloat(string name) { return properties.TryGetValue(name, out object v) && v is float f ? f : 0f; }
        public void SetColor(string name, Color value) { properties[name] = value; }
        public Color GetColor(string name) { return properties.TryGetValue(name, out object v) && v is Color c ? c : Color.white; }
        public void SetVector(string name, Vector4 value) { properties[name] = value; }
        public void SetMatrix(string name, Matrix4x4 value) { properties[name] = value; }
        public void SetTexture(string name, Texture value) { properties[name] = value; }
        /// <summary>
        /// No shader variants are compiled here, so there is no keyword to turn off.
        /// </summary>
        public void DisableKeyword(string keyword) { }

        internal override Object CloneAsset() { return new Material(this); }
    }

    public sealed class MaterialPropertyBlock
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public void SetColor(string name, Color value) { properties[name] = value; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// Unity uses depth to choose the depth-buffer bits; here it is ignored.
        /// </summary>
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public static class Graphics
    {
        /// <summary>
        /// Unity draws source into dest through the material and pass; this body is empty, so dest
        /// keeps whatever it held.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        /// <summary>
        /// Unity keeps the pivot, which its Sprite.pivot returns; here the pivot argument is
        /// ignored and the Sprite has no pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect };
        }
    }
}
