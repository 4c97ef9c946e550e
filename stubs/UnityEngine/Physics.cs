// Stand-in for the Unity engine: physics enough for the game — colliders with world bounds, a
// rigidbody, downward raycasts against terrain heights, OverlapSphere on collider bounds, and layers.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        /// <summary>
        /// The project's layer names, as its settings name them (the host sets the project's own).
        /// </summary>
        public static readonly string[] names = new string[32];

        static LayerMask()
        {
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
        }

        int mask;

        public int value { get { return mask; } set { mask = value; } }

        public static implicit operator int(LayerMask layerMask) { return layerMask.mask; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { mask = intVal }; }

        public static int NameToLayer(string layerName) { return System.Array.IndexOf(names, layerName); }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 velocity;
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body != null) return body;
                }
                return null;
            }
        }

        public abstract Bounds bounds { get; }

        /// <summary>
        /// The world box around a local box of this object.
        /// </summary>
        protected Bounds WorldBounds(Vector3 localCenter, Vector3 localSize)
        {
            Vector3 half = Vector3.Scale(localSize * 0.5f, transform.lossyScale);
            Quaternion q = transform.rotation;
            Vector3 ax = q * new Vector3(half.x, 0, 0), ay = q * new Vector3(0, half.y, 0), az = q * new Vector3(0, 0, half.z);
            Vector3 extents = new Vector3(
                Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x),
                Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y),
                Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
            return new Bounds(transform.TransformPoint(localCenter), extents * 2f);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        public override Bounds bounds { get { return WorldBounds(center, size); } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
                return new Bounds(transform.TransformPoint(center), Vector3.one * (r * 2f));
            }
        }
    }

    public class TerrainCollider : Collider
    {
        public TerrainData terrainData;

        public override Bounds bounds
        {
            get
            {
                if (terrainData == null) return new Bounds(transform.position, Vector3.zero);
                Bounds local = terrainData.bounds;
                return new Bounds(transform.position + local.center, local.size);
            }
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = -1;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        /// <summary>
        /// Casts a ray down onto the terrains of the layers in the mask (the only rays the game casts):
        /// the nearest terrain surface below the origin, within maxDistance. Other directions hit nothing.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            // A direction more than about 0.8 degrees from straight down (dot below 0.9999), or a
            // zero direction, gives no hit in this stub; Unity casts rays in any direction.
            if (Vector3.Dot(direction.normalized, Vector3.down) < 0.9999f) return false;
            bool found = false;
            foreach (Object o in Engine.FindAll(typeof(TerrainCollider)))
            {
                TerrainCollider terrain = (TerrainCollider)o;
                if (!terrain.enabled || terrain.terrainData == null || (layerMask & (1 << terrain.gameObject.layer)) == 0) continue;
                Vector3 corner = terrain.transform.position;
                Vector3 size = terrain.terrainData.size;
                float u = (origin.x - corner.x) / size.x, v = (origin.z - corner.z) / size.z;
                if (u < 0f || u > 1f || v < 0f || v > 1f) continue;
                float height = corner.y + terrain.terrainData.GetInterpolatedHeight(u, v);
                float distance = origin.y - height;
                if (distance < 0f || distance > maxDistance || found && distance >= hitInfo.distance) continue;
                found = true;
                hitInfo.point = new Vector3(origin.x, height, origin.z);
                hitInfo.normal = terrain.terrainData.GetInterpolatedNormal(u, v);
                hitInfo.distance = distance;
                hitInfo.collider = terrain;
            }
            return found;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            List<Collider> found = new List<Collider>();
            foreach (Object o in Engine.FindAll(typeof(Collider)))
            {
                Collider c = (Collider)o;
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                // Measures the distance to each collider's axis-aligned world bounds, not to its
                // shape, so a sphere or rotated box counts as soon as a corner of its bounding box
                // is within radius. Unity tests the collider's actual shape.
                if (c.bounds.SqrDistance(position) <= radius * radius) found.Add(c);
            }
            return found.ToArray();
        }
    }
}
