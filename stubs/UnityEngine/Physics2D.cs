// Stand-in for the Unity engine: plain 2D physics with axis-aligned boxes, no rotation.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;

        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        public static int GetMask(params string[] layerNames)
        {
            return layerNames.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (mask, layer) => mask | 1 << layer);
        }

        /// <summary>
        /// -1 for an unknown name.
        /// </summary>
        public static int NameToLayer(string layerName) => Array.IndexOf(Engine.LayerNames, layerName);
    }

    public enum ForceMode2D
    {
        Force,
        Impulse,
    }

    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezeRotation = 4,
    }

    public class Rigidbody2D : Component
    {
        private Vector2 _force;

        public Vector2 velocity;
        public float mass = 1;
        public float gravityScale = 1;
        public float drag;
        public RigidbodyConstraints2D constraints;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse)
            {
                velocity += force / mass;
            }
            else
            {
                _force += force;
            }
        }

        public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode = ForceMode2D.Force)
        {
            // The position is ignored, so no turning force arises, where Unity also applies torque
            // when the point is away from the centre of mass.
            AddForce(force, mode);
        }

        /// <summary>
        /// Gravity, the forces added since the last step, drag, the frozen axes, then the move.
        /// </summary>
        internal void Step(float dt, List<BoxCollider2D> solids)
        {
            // Gravity is fixed at 9.81 downward, where Unity reads the adjustable
            // Physics2D.gravity.
            velocity += new Vector2(0, -9.81f * gravityScale * dt) + _force / mass * dt;
            _force = Vector2.zero;
            velocity *= 1 / (1 + drag * dt);
            if (constraints.HasFlag(RigidbodyConstraints2D.FreezePositionX))
            {
                velocity.x = 0;
            }

            if (constraints.HasFlag(RigidbodyConstraints2D.FreezePositionY))
            {
                velocity.y = 0;
            }

            Move(new Vector2(velocity.x * dt, 0), solids);
            Move(new Vector2(0, velocity.y * dt), solids);
        }

        /// <summary>
        /// Moves along one axis; a body that runs into a solid collider stops at its face, and its
        /// velocity on that axis becomes 0.
        /// </summary>
        private void Move(Vector2 delta, List<BoxCollider2D> solids)
        {
            transform.position = transform.position + (Vector3)delta;
            var box = GetComponent<BoxCollider2D>();
            var solid = box == null || delta.x == 0 && delta.y == 0 ? null : solids.FirstOrDefault(box.Overlaps);
            if (solid == null)
            {
                return;
            }

            var back = new Vector2(
                delta.x > 0 ? solid.min.x - box.max.x : delta.x < 0 ? solid.max.x - box.min.x : 0,
                delta.y > 0 ? solid.min.y - box.max.y : delta.y < 0 ? solid.max.y - box.min.y : 0);
            transform.position = transform.position + (Vector3)back;
            velocity = delta.x != 0 ? new Vector2(0, velocity.y) : new Vector2(velocity.x, 0);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
    }

    /// <summary>
    /// A box at the transform's position plus offset, its size scaled by the absolute scale.
    /// </summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal Vector2 center => (Vector2)transform.position + offset;

        internal Vector2 halfSize
        {
            get
            {
                var scale = new Vector2(1, 1);
                for (var t = transform; t != null; t = t.parent)
                {
                    scale = new Vector2(scale.x * Math.Abs(t.localScale.x), scale.y * Math.Abs(t.localScale.y));
                }

                return new Vector2(size.x * scale.x, size.y * scale.y) / 2;
            }
        }

        internal Vector2 min => center - halfSize;

        internal Vector2 max => center + halfSize;

        internal bool Overlaps(BoxCollider2D other)
        {
            const float touch = 0.0001f;
            return min.x < other.max.x - touch && max.x > other.min.x + touch
                && min.y < other.max.y - touch && max.y > other.min.y + touch;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }

        public Transform transform => collider?.transform;

        public float distance { get; internal set; }

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        private static readonly HashSet<(BoxCollider2D, BoxCollider2D)> _inside = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        /// <summary>
        /// The nearest collider that the box meets sweeping from origin along direction.
        /// </summary>
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask)
        {
            // The angle is ignored and the box is swept unrotated, where Unity sweeps a box turned
            // by that angle.
            return Sweep(origin, size / 2, direction, distance, layerMask).OrderBy(h => h.distance).FirstOrDefault();
        }

        /// <summary>
        /// Every collider the circle touches along its sweep, measured as the box around the circle.
        /// </summary>
        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
        {
            return Sweep(origin, new Vector2(radius, radius), direction, distance, layerMask).ToArray();
        }

        private static IEnumerable<RaycastHit2D> Sweep(Vector2 origin, Vector2 half, Vector2 direction, float distance, int layerMask)
        {
            var length = (float)Math.Sqrt(direction.x * direction.x + direction.y * direction.y);
            var unit = length > 0 ? direction / length : Vector2.zero;
            foreach (var collider in Engine.Live<BoxCollider2D>().Where(c => c.enabled && (layerMask & 1 << c.gameObject.layer) != 0))
            {
                var enter = 0f;
                var exit = distance;
                if (Slab(origin.x, unit.x, collider.min.x - half.x, collider.max.x + half.x, ref enter, ref exit)
                    && Slab(origin.y, unit.y, collider.min.y - half.y, collider.max.y + half.y, ref enter, ref exit))
                {
                    yield return new RaycastHit2D { collider = collider, distance = enter };
                }
            }
        }

        /// <summary>
        /// Narrows [enter, exit] to the part of the ray inside one axis's slab; false when none is left.
        /// </summary>
        private static bool Slab(float origin, float direction, float min, float max, ref float enter, ref float exit)
        {
            if (direction == 0)
            {
                return origin >= min && origin <= max;
            }

            var t1 = (min - origin) / direction;
            var t2 = (max - origin) / direction;
            enter = Math.Max(enter, Math.Min(t1, t2));
            exit = Math.Min(exit, Math.Max(t1, t2));
            return enter <= exit;
        }

        /// <summary>
        /// Moves the bodies, stopping them against solid colliders, then sends OnTriggerEnter2D to a
        /// trigger's object when a body's collider starts to overlap it.
        /// </summary>
        internal static void Step(float dt, List<Rigidbody2D> bodies, List<BoxCollider2D> colliders)
        {
            var live = colliders.Where(c => c.enabled).ToList();
            // Only colliders without a Rigidbody2D of their own block bodies, so bodies pass
            // through one another, where Unity also resolves contacts between dynamic bodies.
            var solids = live.Where(c => !c.isTrigger && c.GetComponent<Rigidbody2D>() == null).ToList();
            foreach (var body in bodies)
            {
                body.Step(dt, solids);
            }

            foreach (var box in bodies.Select(b => b.GetComponent<BoxCollider2D>()).Where(b => b != null))
            {
                foreach (var trigger in live.Where(c => c.isTrigger && c.gameObject != box.gameObject))
                {
                    if (!box.Overlaps(trigger))
                    {
                        _inside.Remove((box, trigger));
                    }
                    else if (_inside.Add((box, trigger)))
                    {
                        // This step reports only the entry, and only to the trigger's object;
                        // Unity also tells the other collider's object and sends stay, exit and
                        // collision messages.
                        Engine.SendTriggerEnter(trigger.gameObject, box);
                    }
                }
            }
        }

        internal static void Reset()
        {
            _inside.Clear();
        }
    }
}
