// Stand-in for the Unity engine: a plain 2D physics with axis-aligned boxes, gravity, landing on static
// colliders, friction, trigger and collision messages and raycasts. No rotation, joints or materials.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
        public float mass = 1;

        public Vector2 position { get => transform.position; set => transform.position = value; }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            velocity += mode == ForceMode2D.Impulse ? force / mass : force * Time.fixedDeltaTime / mass;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        /// <summary>The body on this object or on its nearest parent.</summary>
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D body = t.GetComponent<Rigidbody2D>();
                    if (body != null) return body;
                }
                return null;
            }
        }

        internal abstract Vector2 HalfSize { get; }
        internal Vector2 Min => (Vector2)transform.position + offset - HalfSize;
        internal Vector2 Max => (Vector2)transform.position + offset + HalfSize;
        internal bool Working => enabled && !destroyed && gameObject.activeInHierarchy;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Vector2 HalfSize => size / 2;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        /// <summary>
        /// The circle is handled as the square around it, so its corners overlap and raycasts hit
        /// where Unity's round collider would not.
        /// </summary>
        internal override Vector2 HalfSize => new Vector2(radius, radius);
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);

        /// <summary>Horizontal speed a resting body loses each second.</summary>
        private const float Friction = 10f;
        private const float Epsilon = 0.001f;
        private static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
        private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) ignoredLayers.Add(Pair(layer1, layer2));
            else ignoredLayers.Remove(Pair(layer1, layer2));
        }

        private static (int, int) Pair(int layer1, int layer2) => (System.Math.Min(layer1, layer2), System.Math.Max(layer1, layer2));

        /// <summary>
        /// The nearest working collider on the mask's layers that the segment meets, with a contact skin of
        /// Epsilon; an origin inside is a hit at 0.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 dir = direction.normalized;
            RaycastHit2D nearest = new RaycastHit2D();
            foreach (Collider2D collider in Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                float enter = 0, exit = distance;
                if (Slab(origin.x, dir.x, collider.Min.x - Epsilon, collider.Max.x + Epsilon, ref enter, ref exit)
                    && Slab(origin.y, dir.y, collider.Min.y - Epsilon, collider.Max.y + Epsilon, ref enter, ref exit)
                    && (nearest.collider == null || enter < nearest.distance))
                {
                    nearest = new RaycastHit2D { collider = collider, distance = enter, point = origin + dir * enter };
                }
            }
            return nearest;
        }

        private static bool Slab(float start, float dir, float min, float max, ref float enter, ref float exit)
        {
            if (dir == 0) return start >= min && start <= max;
            float t1 = (min - start) / dir, t2 = (max - start) / dir;
            enter = System.Math.Max(enter, System.Math.Min(t1, t2));
            exit = System.Math.Min(exit, System.Math.Max(t1, t2));
            return enter <= exit;
        }

        private static List<Collider2D> Colliders() =>
            Engine.SceneObjects().SelectMany(go => go.components.OfType<Collider2D>()).Where(c => c.Working).ToList();

        /// <summary>Moves every body once, then sends the messages of the overlaps that began.</summary>
        internal static void Simulate(float dt)
        {
            List<Collider2D> colliders = Colliders();
            List<Collider2D> ground = colliders.Where(c => !c.isTrigger && c.attachedRigidbody == null).ToList();
            foreach (Rigidbody2D body in Engine.SceneObjects().Where(go => go.activeInHierarchy).Select(go => go.GetComponent<Rigidbody2D>()).Where(b => b != null))
            {
                body.velocity += gravity * body.gravityScale * dt;
                Vector2 move = body.velocity * dt;
                float? landing = null;
                // Only landing from above on a collider with no body stops the move. Walls,
                // ceilings and other bodies are passed through, where Unity resolves contact in
                // every direction.
                foreach (Collider2D own in colliders.Where(c => !c.isTrigger && c.attachedRigidbody == body))
                {
                    foreach (Collider2D below in ground.Where(g => !Ignored(own, g)))
                    {
                        bool across = own.Min.x + move.x < below.Max.x && own.Max.x + move.x > below.Min.x;
                        float fall = below.Max.y - own.Min.y;
                        if (across && body.velocity.y <= 0 && fall <= Epsilon && fall >= move.y && (landing == null || fall > landing))
                        {
                            landing = fall;
                        }
                    }
                }
                if (landing.HasValue)
                {
                    move.y = landing.Value;
                    body.velocity.y = 0;
                    float slowed = Mathf.Abs(body.velocity.x) - Friction * dt;
                    body.velocity.x = slowed > 0 ? System.Math.Sign(body.velocity.x) * slowed : 0;
                }
                body.position += move;
            }
            SendContacts(colliders);
        }

        private static bool Ignored(Collider2D a, Collider2D b) => ignoredLayers.Contains(Pair(a.gameObject.layer, b.gameObject.layer));

        private static void SendContacts(List<Collider2D> colliders)
        {
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            List<(Collider2D, Collider2D)> began = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D bodyA = a.attachedRigidbody, bodyB = b.attachedRigidbody;
                    if ((bodyA == null && bodyB == null) || (bodyA != null && bodyA == bodyB) || Ignored(a, b)) continue;
                    if (a.Min.x < b.Max.x && a.Max.x > b.Min.x && a.Min.y < b.Max.y && a.Max.y > b.Min.y)
                    {
                        now.Add((a, b));
                        if (!touching.Contains((a, b))) began.Add((a, b));
                    }
                }
            }
            // Pairs that stop touching are dropped without a message, and pairs that keep touching
            // get none. Unity also sends the Stay and Exit messages for triggers and collisions.
            touching = now;
            foreach ((Collider2D a, Collider2D b) in began)
            {
                Contact(a, b, a.isTrigger || b.isTrigger);
                Contact(b, a, a.isTrigger || b.isTrigger);
            }
        }

        /// <summary>Tells the collider's object, and its body's object, that the other began to touch it.</summary>
        private static void Contact(Collider2D self, Collider2D other, bool trigger)
        {
            List<GameObject> receivers = new List<GameObject> { self.gameObject };
            if (self.attachedRigidbody != null && self.attachedRigidbody.gameObject != self.gameObject) receivers.Add(self.attachedRigidbody.gameObject);
            foreach (GameObject receiver in receivers)
            {
                if (!self.Working || !other.Working) return;
                if (trigger)
                {
                    Engine.SendMessage(receiver, "OnTriggerEnter2D", other);
                }
                else
                {
                    GameObject otherObject = other.attachedRigidbody != null ? other.attachedRigidbody.gameObject : other.gameObject;
                    Engine.SendMessage(receiver, "OnCollisionEnter2D", new Collision2D { gameObject = otherObject });
                }
            }
        }
    }
}
