// Stand-in for the Unity engine's built-in components: sprites, text meshes, the animator, audio and 2D physics.
// Physics is not simulated: bodies record forces, contacts come from the start, queries compute on boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Art is missing: every sprite is a blank placeholder that has only its name.</summary>
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class Renderer : Component { public bool enabled = true; }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }

    public class TextMesh : Component
    {
        public string text = string.Empty;
        public Color color = Color.white;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        public void SetInteger(string name, int value) => ints[name] = value;
        public override string ToString() => string.Join(" ", bools.Where(b => b.Value).Select(b => b.Key).Concat(ints.Select(i => i.Key + "=" + i.Value)));
    }

    public class AudioSource : Behaviour
    {
        float volumeValue = 1f;
        public bool isPlaying { get; private set; }
        public float volume { get => volumeValue; set => volumeValue = Mathf.Clamp01(value); }
        /// <summary>
        /// isPlaying stays true until Stop is called, unlike Unity, where it turns false by itself
        /// once the clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public float mass = 1f;
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public Vector2 velocity;
        /// <summary>Records the change of velocity the force would make; nothing moves the body.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (bodyType != RigidbodyType2D.Dynamic) return;
            float m = mass > 0 ? mass : 1f;
            // Velocity changes at once here. Unity applies an added force at the next physics
            // step, so there a velocity read right after the call is still the old one.
            velocity = velocity + force * (mode == ForceMode2D.Impulse ? 1f / m : Time.fixedDeltaTime / m);
        }
        public void AddForce(Vector3 force, ForceMode2D mode) => AddForce((Vector2)force, mode);
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        internal virtual Vector2 Size => new Vector2(1, 1);

        internal (Vector2 min, Vector2 max) Box
        {
            get
            {
                // The box takes position, scale and offset but ignores rotation, unlike Unity,
                // where a BoxCollider2D turns with its transform.
                Vector3 p = transform.position, s = transform.lossyScale;
                Vector2 half = new Vector2(Math.Abs(Size.x * s.x) / 2, Math.Abs(Size.y * s.y) / 2);
                Vector2 c = new Vector2(p.x + offset.x * s.x, p.y + offset.y * s.y);
                return (c - half, c + half);
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 Size => size;
    }

    public class Collision2D
    {
        internal Collision2D(GameObject other) { gameObject = other; }
        public GameObject gameObject { get; }
        public Transform transform => gameObject.transform;
        public Collider2D collider => gameObject.GetComponent<Collider2D>();
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Transform transform => collider?.transform;
        public float distance;
        public Vector2 point;
        public Vector2 normal;
    }

    public static class Physics2D
    {
        static IEnumerable<Collider2D> Active() =>
            Engine.AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabledValue && !c.destroyed);

        /// <summary>Active colliders whose box comes within the radius of the point.</summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) =>
            Active().Where(c =>
            {
                var (min, max) = c.Box;
                float dx = Math.Max(min.x - point.x, Math.Max(0, point.x - max.x));
                float dy = Math.Max(min.y - point.y, Math.Max(0, point.y - max.y));
                return dx * dx + dy * dy <= radius * radius;
            }).ToArray();

        /// <summary>The nearest active collider box in the layer mask that the ray meets within the distance.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 d = direction.normalized;
            var best = new RaycastHit2D();
            float bestT = float.MaxValue;
            foreach (Collider2D c in Active())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                var (min, max) = c.Box;
                float tmin = 0, tmax = distance;
                Vector2 normal = Vector2.zero;
                bool miss = false;
                for (int axis = 0; axis < 2 && !miss; axis++)
                {
                    float o = axis == 0 ? origin.x : origin.y, v = axis == 0 ? d.x : d.y;
                    float lo = axis == 0 ? min.x : min.y, hi = axis == 0 ? max.x : max.y;
                    if (Math.Abs(v) < 1e-6f) { if (o < lo || o > hi) miss = true; continue; }
                    float t1 = (lo - o) / v, t2 = (hi - o) / v;
                    float sign = -1;
                    if (t1 > t2) { (t1, t2) = (t2, t1); sign = 1; }
                    if (t1 > tmin) { tmin = t1; normal = axis == 0 ? new Vector2(sign, 0) : new Vector2(0, sign); }
                    tmax = Math.Min(tmax, t2);
                    if (tmin > tmax) miss = true;
                }
                if (miss || tmin >= bestT) continue;
                bestT = tmin;
                best = new RaycastHit2D { collider = c, distance = tmin, point = origin + d * tmin, normal = normal };
            }
            return best;
        }
    }
}
