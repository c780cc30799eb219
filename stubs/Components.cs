// Stand-in for Unity's built-in components and assets that src/ touches (camera, canvas, UI image,
// renderer, colliders, audio, material, shader, texture), GL and Gizmos (which draw nothing), and a
// raycast against box colliders. Written from src/'s calls and shared/ENGINE.md; not Unity's code.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum DepthTextureMode { None, Depth }

    public class Camera : Behaviour
    {
        public DepthTextureMode depthTextureMode;
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int lightmapIndex = -1, realtimeLightmapIndex = -1;
        public Vector4 lightmapScaleOffset = new Vector4(1, 1, 0, 0), realtimeLightmapScaleOffset = new Vector4(1, 1, 0, 0);
    }

    public class Collider : Component { }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
    }

    public class AudioSource : Behaviour { }

    public class Texture : Object { }

    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Color color = new Color(1, 1, 1);
        public Texture mainTexture;
        public Material(Shader shader) { name = shader == null ? "" : shader.name; }
        public bool SetPass(int pass) { return true; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
    }

    public static class Physics
    {
        // Tests the ray against axis-aligned boxes of active box colliders whose layer is in the mask.
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = new RaycastHit { distance = float.PositiveInfinity };
            foreach (BoxCollider box in Engine.Find(typeof(BoxCollider)).Cast<BoxCollider>())
            {
                if ((layerMask & (1 << box.gameObject.layer)) == 0)
                    continue;
                Vector3 c = box.transform.TransformPoint(box.center), half = Vector3.Scale(box.transform.lossyScale, box.size) * 0.5f;
                float near = 0, far = maxDistance;
                for (int axis = 0; axis < 3 && near <= far; axis++)
                {
                    float o = axis == 0 ? ray.origin.x : axis == 1 ? ray.origin.y : ray.origin.z;
                    float d = axis == 0 ? ray.direction.x : axis == 1 ? ray.direction.y : ray.direction.z;
                    float lo = (axis == 0 ? c.x - half.x : axis == 1 ? c.y - half.y : c.z - half.z), hi = lo + 2 * (axis == 0 ? half.x : axis == 1 ? half.y : half.z);
                    if (Math.Abs(d) < 1e-8f)
                    {
                        if (o < Math.Min(lo, hi) || o > Math.Max(lo, hi))
                            near = float.PositiveInfinity;
                        continue;
                    }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far && near < hit.distance)
                    hit = new RaycastHit { distance = near, point = ray.origin + ray.direction * near, collider = box };
            }
            return hit.collider != null;
        }
    }

    public static class GL
    {
        public const int QUADS = 7;
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadOrtho() { }
        public static void Color(Color c) { }
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Vertex3(float x, float y, float z) { }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = new Color(1, 1, 1);
    }
}
