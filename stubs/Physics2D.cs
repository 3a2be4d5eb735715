// Stand-in for the Unity engine's 2D physics, plainly: bodies move by their velocity and slow by
// their drag, circles bounce off boxes, overlaps raise the trigger and collision messages, and
// point and circle queries find colliders. No gravity, joints, rotation or body-to-body response.
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float drag;
        public float mass = 1;
        /// <summary>
        /// Defaults to 0 here, unlike Unity's 1, and the physics step never applies gravity.
        /// </summary>
        public float gravityScale;

        public Vector2 position => transform.position;

        /// <summary>
        /// A force acts for one fixed step: force / mass × step is added to the velocity.
        /// </summary>
        public void AddForce(Vector2 force)
        {
            velocity += force * (Time.fixedDeltaTime / mass);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var body = t.gameObject.GetComponent<Rigidbody2D>();
                    if (body)
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// The offset is added as it stands, unlike Unity, where it is in local space and so scaled
        /// and rotated with the transform.
        /// </summary>
        internal Vector2 center => (Vector2)transform.position + offset;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float worldRadius
        {
            get
            {
                var s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal Vector2 half
        {
            get
            {
                var s = transform.lossyScale;
                return new Vector2(size.x * Math.Abs(s.x) / 2, size.y * Math.Abs(s.y) / 2);
            }
        }

        internal Vector2 Closest(Vector2 p)
        {
            var c = center;
            var h = half;
            return new Vector2(Math.Clamp(p.x, c.x - h.x, c.x + h.x), Math.Clamp(p.y, c.y - h.y, c.y + h.y));
        }
    }

    public class Collision2D
    {
        public Collider2D collider;
        public GameObject gameObject => collider.gameObject;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Transform transform => collider ? collider.transform : null;
    }

    public static class Physics2D
    {
        const float contactOffset = 0.01f;
        static readonly HashSet<(Collider2D, Collider2D)> ignored = new HashSet<(Collider2D, Collider2D)>();
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset()
        {
            ignored.Clear();
            contacts.Clear();
        }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true)
        {
            if (ignore)
            {
                ignored.Add((collider1, collider2));
                ignored.Add((collider2, collider1));
            }
            else
            {
                ignored.Remove((collider1, collider2));
                ignored.Remove((collider2, collider1));
            }
        }

        /// <summary>
        /// With a zero direction, the colliders under the point.
        /// </summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction)
        {
            // The direction is never used, so every call returns only the colliders under the
            // origin, unlike Unity, which returns the colliders along the ray in that direction.
            return Live().Where(c => Distance(c, origin) <= 0).Select(c => new RaycastHit2D { collider = c }).ToArray();
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            return Live().Where(c => Distance(c, point) <= radius).ToArray();
        }

        static List<Collider2D> Live()
        {
            return Engine.All<Collider2D>().Where(c => c && c.enabled).ToList();
        }

        /// <summary>
        /// How far a point lies outside a collider's shape; 0 or less inside.
        /// </summary>
        static float Distance(Collider2D c, Vector2 p)
        {
            if (c is CircleCollider2D circle)
            {
                return (p - circle.center).magnitude - circle.worldRadius;
            }
            var box = (BoxCollider2D)c;
            return (p - box.Closest(p)).magnitude;
        }

        static bool Touching(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D ca)
            {
                return Distance(b, ca.center) <= ca.worldRadius + contactOffset;
            }
            if (b is CircleCollider2D)
            {
                return Touching(b, a);
            }
            BoxCollider2D ba = (BoxCollider2D)a, bb = (BoxCollider2D)b;
            return Math.Abs(ba.center.x - bb.center.x) <= ba.half.x + bb.half.x && Math.Abs(ba.center.y - bb.center.y) <= ba.half.y + bb.half.y;
        }

        internal static void Step(float dt)
        {
            var colliders = Live();
            var bodyOf = colliders.ToDictionary(c => c, c => c.attachedRigidbody);
            foreach (var body in Engine.All<Rigidbody2D>())
            {
                if (!body)
                {
                    continue;
                }
                body.velocity *= 1 / (1 + body.drag * dt);
                body.transform.position += (Vector3)(body.velocity * dt);
            }
            foreach (var circle in colliders.OfType<CircleCollider2D>())
            {
                var body = bodyOf[circle];
                if (circle.isTrigger || !body)
                {
                    continue;
                }
                foreach (var wall in colliders.OfType<BoxCollider2D>())
                {
                    if (!wall.isTrigger && bodyOf[wall] != body && !ignored.Contains((circle, wall)))
                    {
                        Bounce(body, circle, wall);
                    }
                }
            }

            var now = new HashSet<(Collider2D, Collider2D)>();
            for (var i = 0; i < colliders.Count; i++)
            {
                for (var j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (a.id > b.id)
                    {
                        (a, b) = (b, a);
                    }
                    var bodyA = bodyOf[a];
                    var bodyB = bodyOf[b];
                    if ((bodyA || bodyB) && bodyA != bodyB && !ignored.Contains((a, b)) && Touching(a, b))
                    {
                        now.Add((a, b));
                    }
                }
            }
            foreach (var pair in now.Except(contacts).ToList())
            {
                Tell(pair, "Enter");
            }
            foreach (var pair in contacts.Except(now).ToList())
            {
                if (pair.Item1 && pair.Item2 && pair.Item1.enabled && pair.Item2.enabled)
                {
                    Tell(pair, "Exit");
                }
            }
            contacts = now;
        }

        static void Bounce(Rigidbody2D body, CircleCollider2D circle, BoxCollider2D wall)
        {
            var c = circle.center;
            var r = circle.worldRadius;
            var closest = wall.Closest(c);
            var d = c - closest;
            var distance = d.magnitude;
            if (distance >= r)
            {
                return;
            }
            Vector2 normal;
            if (distance > 1e-5f)
            {
                normal = d / distance;
            }
            else
            {
                // The centre is inside the box: out through the nearest side.
                var w = wall.center;
                var h = wall.half;
                float[] gaps = { w.x + h.x - c.x, c.x - (w.x - h.x), w.y + h.y - c.y, c.y - (w.y - h.y) };
                var side = Array.IndexOf(gaps, gaps.Min());
                normal = new[] { new Vector2(1, 0), new Vector2(-1, 0), new Vector2(0, 1), new Vector2(0, -1) }[side];
                distance = -gaps[side];
            }
            body.transform.position += (Vector3)(normal * (r - distance));
            var into = Vector2.Dot(body.velocity, normal);
            if (into < 0)
            {
                // The whole inward speed is reflected, as if fully elastic, unlike Unity, whose
                // default physics material has zero bounciness.
                body.velocity -= normal * (2 * into);
            }
        }

        /// <summary>
        /// The message goes to each collider's object and to its body's object; OnTrigger where
        /// either is a trigger, else OnCollision.
        /// </summary>
        static void Tell((Collider2D, Collider2D) pair, string phase)
        {
            var trigger = pair.Item1.isTrigger || pair.Item2.isTrigger;
            void To(Collider2D self, Collider2D other)
            {
                object arg = trigger ? other : new Collision2D { collider = other };
                var message = (trigger ? "OnTrigger" : "OnCollision") + phase + "2D";
                var targets = new List<GameObject> { self.gameObject };
                var body = self.attachedRigidbody;
                if (body && body.gameObject != self.gameObject)
                {
                    targets.Add(body.gameObject);
                }
                foreach (var go in targets)
                {
                    foreach (var b in go.components.OfType<MonoBehaviour>().ToArray())
                    {
                        Engine.Call(b, message, arg);
                    }
                }
            }
            To(pair.Item1, pair.Item2);
            To(pair.Item2, pair.Item1);
        }
    }
}
