// Stand-in for the Unity engine's physics and camera: box colliders hit by rays, rigidbodies moved by
// their velocity, and an orthographic pixel camera (one world unit a pixel).
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public Vector3 center = Vector3.zero;
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public class Rigidbody : MonoBehaviour
    {
        public Vector3 velocity = Vector3.zero;
        public float mass = 1;

        // A force for one physics step, falling off with distance to nothing at the radius.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            Vector3 d = transform.position - explosionPosition;
            float falloff = explosionRadius <= 0 ? 1 : Mathf.Clamp01(1 - d.magnitude / explosionRadius);
            velocity = velocity + d.normalized * (explosionForce * falloff / mass * Time.fixedDeltaTime);
        }

        /// <summary>
        /// Velocity is applied each frame with no gravity, drag or collision response, unlike
        /// Unity's Rigidbody, which simulates these.
        /// </summary>
        void Update()
        {
            transform.position = transform.position + velocity * Time.deltaTime;
        }
    }

    public static class Physics
    {
        // The nearest enabled box collider on an active object along the ray (boxes are taken unrotated).
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            float best = float.MaxValue;
            foreach (GameObject g in Engine.Live().Where(o => o.activeInHierarchy))
            {
                foreach (BoxCollider box in g.components.OfType<BoxCollider>())
                {
                    if (!box.enabled) continue;
                    Vector3 s = box.transform.lossyScale;
                    Vector3 c = box.transform.position + Vector3.Scale(s, box.center);
                    Vector3 h = Vector3.Scale(s, box.size) * 0.5f;
                    float d;
                    if (Hit(ray, c, new Vector3(Mathf.Abs(h.x), Mathf.Abs(h.y), Mathf.Abs(h.z)), out d) && d < best)
                    {
                        best = d;
                        hitInfo.collider = box;
                        hitInfo.distance = d;
                        hitInfo.point = ray.origin + ray.direction * d;
                    }
                }
            }
            return hitInfo.collider != null;
        }

        static bool Hit(Ray r, Vector3 c, Vector3 h, out float dist)
        {
            // tmin starts at 0, so a ray whose origin is inside a box hits it at distance 0, where
            // Unity's Raycast does not report colliders that contain its origin.
            float tmin = 0, tmax = float.MaxValue;
            float[] o = { r.origin.x, r.origin.y, r.origin.z }, dir = { r.direction.x, r.direction.y, r.direction.z };
            float[] lo = { c.x - h.x, c.y - h.y, c.z - h.z }, hi = { c.x + h.x, c.y + h.y, c.z + h.z };
            dist = 0;
            for (int i = 0; i < 3; i++)
            {
                if (System.Math.Abs(dir[i]) < 1e-8f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) return false;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / dir[i], t2 = (hi[i] - o[i]) / dir[i];
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                tmin = System.Math.Max(tmin, t1);
                tmax = System.Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            dist = tmin;
            return true;
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                return Engine.Live().Where(g => g.activeInHierarchy && g.tag == "MainCamera")
                    .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
            }
        }
        public static Camera mainCamera { get { return main; } }

        // Screen pixel (0,0) is the bottom left of the view; the camera's position moves the view.
        public Vector3 ScreenToWorldPoint(Vector3 position) { return transform.position + position; }
        public Vector3 WorldToScreenPoint(Vector3 position) { return position - transform.position; }
    }
}
