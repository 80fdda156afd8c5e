// Stand-in for Unity's physics and scene helpers: Physics (raycasts hit only flat terrains), RaycastHit, Ray, LayerMask, Gizmos (no-op), Terrain (flat).
using System.Linq;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
    }

    public struct LayerMask
    {
        private int _mask;

        public int value
        {
            get { return _mask; }
            set { _mask = value; }
        }
    }

    public static class Physics
    {
        // The only colliders are flat terrains (TerrainCollider at its transform's height): a ray going down hits them.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            bool found = false;
            foreach (TerrainCollider ground in Object.FindObjectsOfType<TerrainCollider>())
            {
                float distance = direction.y < 0 ? (origin.y - ground.transform.position.y) / -direction.normalized.y : -1f;
                if (distance >= 0 && distance <= maxDistance && (!found || distance < hitInfo.distance))
                {
                    hitInfo = new RaycastHit { point = origin + direction.normalized * distance, normal = Vector3.up, distance = distance };
                    found = true;
                }
            }
            return found;
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawSphere(Vector3 center, float radius)
        {
        }
    }

    // Heights (0..1) of a flat terrain unless the host fills them.
    public sealed class TerrainData : Object
    {
        public int heightmapResolution = 33;
        public Vector3 size = new Vector3(100f, 10f, 100f);

        public float[,] GetHeights(int xBase, int yBase, int width, int height)
        {
            return new float[height, width];
        }
    }

    public class Collider : Component
    {
    }

    public sealed class TerrainCollider : Collider
    {
        public TerrainData terrainData;
    }

    // A flat terrain at its transform's height.
    public sealed class Terrain : Behaviour
    {
        public TerrainData terrainData;

        public static Terrain activeTerrain => Object.FindObjectsOfType<Terrain>().FirstOrDefault(t => t.enabled);

        public float SampleHeight(Vector3 worldPosition)
        {
            return 0f;
        }
    }
}
