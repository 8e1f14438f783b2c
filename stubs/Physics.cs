// Stand-in for the game engine's 2D physics (not the engine itself): bodies, box-shaped colliders,
// box queries and the physics step that follows each FixedUpdate step.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
    }

    public enum RigidbodyType2D
    {
        Dynamic,
        Static
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
        public bool simulated = true;
        public RigidbodyType2D bodyType;
        internal Vector2 force;

        // Forces add up and act in the next physics step (mass 1).
        public void AddForce(Vector2 force)
        {
            this.force += force;
        }
    }

    /// <summary>
    /// A collider is the box of its size around its object's position, scaled by its object's scale.
    /// </summary>
    public class Collider2D : Component
    {
        public bool isTrigger;
        public Vector2 size = new Vector2(1, 1);

        internal Rigidbody2D body { get { return GetComponent<Rigidbody2D>(); } }

        // A collider whose body is not simulated takes no part and is not found.
        internal bool live { get { return isActive && (body == null || body.simulated); } }

        internal Vector2 min { get { return center - extents; } }
        internal Vector2 max { get { return center + extents; } }

        Vector2 center
        {
            get { return transform.position; }
        }

        Vector2 extents
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return new Vector2(Mathf.Abs(size.x * scale.x), Mathf.Abs(size.y * scale.y)) / 2;
            }
        }

        public Vector2 ClosestPoint(Vector2 position)
        {
            return new Vector2(Mathf.Min(Mathf.Max(position.x, min.x), max.x), Mathf.Min(Mathf.Max(position.y, min.y), max.y));
        }

        public bool OverlapPoint(Vector2 point)
        {
            return point.x >= min.x && point.x <= max.x && point.y >= min.y && point.y <= max.y;
        }

        internal bool Overlaps(Vector2 otherMin, Vector2 otherMax)
        {
            return min.x < otherMax.x && otherMin.x < max.x && min.y < otherMax.y && otherMin.y < max.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
    }

    // Counts as its box.
    public class CapsuleCollider2D : Collider2D
    {
    }

    public static class Physics2D
    {
        static readonly Vector2 gravity = new Vector2(0, -9.81f);
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask)
        {
            Vector2 half = size / 2;
            // The angle is ignored and the box stays axis-aligned; Unity turns the box by it.
            return Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.Overlaps(point - half, point + half)).ToArray();
        }

        static Collider2D[] Colliders()
        {
            return Engine.components.OfType<Collider2D>().Where(c => c.live).ToArray();
        }

        /// <summary>
        /// Gravity and forces change each dynamic body's speed, the body moves, and it is pushed out
        /// of every solid collider along the shorter way; then triggers that start to overlap a body's
        /// collider send OnTriggerEnter2D to both objects.
        /// </summary>
        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            Collider2D[] colliders = Colliders();
            foreach (var body in Engine.components.OfType<Rigidbody2D>().Where(b => b.isActive && b.simulated && b.bodyType == RigidbodyType2D.Dynamic).ToArray())
            {
                body.velocity += (gravity * body.gravityScale + body.force) * dt;
                body.force = Vector2.zero;
                body.transform.position += (Vector3)(body.velocity * dt);
                foreach (var own in colliders.Where(c => c.gameObject == body.gameObject && !c.isTrigger))
                {
                    foreach (var other in colliders.Where(c => c.gameObject != body.gameObject && !c.isTrigger))
                        PushOut(body, own, other);
                }
            }

            var bodyColliders = colliders.Where(c => c.body != null && c.body.bodyType == RigidbodyType2D.Dynamic);
            var now = new HashSet<(Collider2D, Collider2D)>();
            foreach (var trigger in colliders.Where(c => c.isTrigger))
            {
                foreach (var other in bodyColliders.Where(c => c.gameObject != trigger.gameObject && c.Overlaps(trigger.min, trigger.max)))
                {
                    now.Add((trigger, other));
                    if (!touching.Contains((trigger, other)))
                    {
                        // Only OnTriggerEnter2D is sent; Unity also sends OnTriggerStay2D and
                        // OnTriggerExit2D.
                        SendTrigger(trigger.gameObject, other);
                        SendTrigger(other.gameObject, trigger);
                    }
                }
            }
            touching = now;
        }

        static void SendTrigger(GameObject target, Collider2D other)
        {
            foreach (var component in target.components.ToArray())
                Engine.Send(component, "OnTriggerEnter2D", other);
        }

        /// <summary>
        /// Pushes the body apart without sending OnCollisionEnter2D, which Unity sends to both
        /// objects when solid colliders meet.
        /// </summary>
        static void PushOut(Rigidbody2D body, Collider2D own, Collider2D other)
        {
            if (!own.Overlaps(other.min, other.max))
                return;
            float left = own.max.x - other.min.x, right = other.max.x - own.min.x;
            float down = own.max.y - other.min.y, up = other.max.y - own.min.y;
            Vector2 velocity = body.velocity;
            if (Mathf.Min(left, right) < Mathf.Min(up, down))
            {
                bool toLeft = left < right;
                body.transform.position += new Vector3(toLeft ? -left : right, 0);
                if (toLeft ? velocity.x > 0 : velocity.x < 0)
                    velocity.x = 0;
            }
            else
            {
                bool toBottom = down < up;
                body.transform.position += new Vector3(0, toBottom ? -down : up);
                if (toBottom ? velocity.y > 0 : velocity.y < 0)
                    velocity.y = 0;
            }
            body.velocity = velocity;
        }
    }
}
