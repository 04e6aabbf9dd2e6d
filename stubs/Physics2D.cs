// Stand-in for Unity's 2D physics (namespace UnityEngine): bodies move by their velocity; a moving
// circle that touches a collider without a body enters it (a trigger) or bounces off it (solid).
// Moving bodies do not meet each other. Steps are always 0.02 s, whatever Time.timeScale is.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;

        internal override void Added() => Host.bodies.Add(this);

        /// <summary>A body of mass 1: an impulse adds straight to the velocity.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) =>
            velocity += mode == ForceMode2D.Impulse ? force : force * Host.FrameTime;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        internal override void Added() => Host.colliders.Add(this);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
    }

    public static class Physics2D
    {
        internal static HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        internal static HashSet<(Collider2D, Collider2D)> inside = new HashSet<(Collider2D, Collider2D)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore)
            {
                ignored.Add((layer1, layer2));
                ignored.Add((layer2, layer1));
            }
            else
            {
                ignored.Remove((layer1, layer2));
                ignored.Remove((layer2, layer1));
            }
        }

        internal static void Step(float dt)
        {
            List<BoxCollider2D> boxes = Host.colliders.OfType<BoxCollider2D>().Where(c => c.GetComponent<Rigidbody2D>() == null).ToList();
            foreach (Rigidbody2D body in Host.bodies.Where(b => b.gameObject.activeInHierarchy).ToList())
            {
                body.transform.position += (Vector3)(body.velocity * dt);
                CircleCollider2D circle = body.GetComponent<CircleCollider2D>();
                foreach (BoxCollider2D box in boxes)
                {
                    bool live = circle != null && circle.enabled && body.gameObject.activeInHierarchy && box.enabled && box.gameObject.activeInHierarchy
                        && !ignored.Contains((body.gameObject.layer, box.gameObject.layer));
                    if (!live || !Touch(circle, box, out Vector2 normal, out Vector2 contact))
                    {
                        // Leaving a trigger only clears the record here; no OnTriggerExit2D is
                        // sent, unlike Unity.
                        inside.Remove((circle, box));
                    }
                    else if (box.isTrigger)
                    {
                        if (inside.Add((circle, box)))
                        {
                            Host.SendAll(body.gameObject, "OnTriggerEnter2D", box);
                            Host.SendAll(box.gameObject, "OnTriggerEnter2D", circle);
                        }
                    }
                    else if (Vector2.Dot(body.velocity, normal) < 0)
                    {
                        // The velocity along the normal is reflected in full, unlike Unity, where
                        // a collider without a bouncy material stops that part of the motion.
                        body.velocity -= normal * (2 * Vector2.Dot(body.velocity, normal));
                        Vector2 pushed = contact + normal * circle.radius;
                        body.transform.position = new Vector3(pushed.x, pushed.y, body.transform.position.z);
                        Host.SendAll(body.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = box.gameObject });
                        Host.SendAll(box.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = body.gameObject });
                    }
                }
            }
        }

        /// <summary>Whether a circle touches a box; the normal points from the box to the circle.</summary>
        private static bool Touch(CircleCollider2D circle, BoxCollider2D box, out Vector2 normal, out Vector2 contact)
        {
            // Collider offsets and transform scale are ignored here, unlike Unity, which applies
            // both to the shape.
            Vector2 c = circle.transform.position;
            Vector2 center = box.transform.position;
            Vector2 half = box.size * 0.5f;
            Vector2 d = c - center;
            contact = new Vector2(Mathf.Clamp(d.x, -half.x, half.x), Mathf.Clamp(d.y, -half.y, half.y)) + center;
            Vector2 off = c - contact;
            if (off.magnitude > 1e-5f)
            {
                normal = off.normalized;
                return off.magnitude < circle.radius;
            }
            // The centre is inside the box: leave by the nearest side.
            bool sideways = half.x - Mathf.Abs(d.x) < half.y - Mathf.Abs(d.y);
            normal = sideways ? new Vector2(d.x < 0 ? -1 : 1, 0) : new Vector2(0, d.y < 0 ? -1 : 1);
            contact = sideways ? new Vector2(center.x + normal.x * half.x, c.y) : new Vector2(c.x, center.y + normal.y * half.y);
            return true;
        }
    }
}
