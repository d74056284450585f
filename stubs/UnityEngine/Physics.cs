// Stand-in for Unity's 2D physics: Rigidbody2D integration and circle trigger overlaps (no collision response).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force,
        Impulse,
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);

        private static readonly HashSet<(Collider2D, Collider2D)> _touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void ResetState()
        {
            gravity = new Vector2(0, -9.81f);
            _touching.Clear();
        }

        internal static void Step(float dt)
        {
            var colliders = new List<CircleCollider2D>();
            foreach (var c in Engine._components.ToArray())
            {
                if (c is Rigidbody2D body && c._gameObject.activeInHierarchy && !c._destroying) body.Integrate(dt);
                else if (c is CircleCollider2D circle && circle._onEnabled) colliders.Add(circle);
            }

            var events = new List<(Collider2D self, Collider2D other, bool enter)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    CircleCollider2D a = colliders[i], b = colliders[j];
                    if (a._gameObject == b._gameObject) continue;
                    var pair = a._id < b._id ? (a, b) : (b, a);
                    // Any two overlapping enabled circle colliders on different objects produce
                    // trigger enter and exit messages here. Unity sends trigger messages only when
                    // one collider is a trigger and a Rigidbody2D is involved, and otherwise makes
                    // them collide.
                    if (!Overlap(a, b) || _touching.Contains(pair)) continue;
                    _touching.Add(pair);
                    events.Add((a, b, true));
                    events.Add((b, a, true));
                }
            }
            foreach (var pair in new List<(Collider2D, Collider2D)>(_touching))
            {
                Collider2D a = pair.Item1, b = pair.Item2;
                bool aOn = a._onEnabled && !a._destroying, bOn = b._onEnabled && !b._destroying;
                if (aOn && bOn && Overlap((CircleCollider2D)a, (CircleCollider2D)b)) continue;
                _touching.Remove(pair);
                if (!a._destroying) events.Add((a, b, false));
                if (!b._destroying) events.Add((b, a, false));
            }

            foreach (var (self, other, enter) in events)
            {
                if (self._destroying || self._destroyed) continue;
                foreach (var c in self._gameObject._components.ToArray())
                {
                    if (!(c is MonoBehaviour) || c._destroying) continue;
                    var m = Engine.Messages.Of(c);
                    Engine.Send(c, enter ? m.OnTriggerEnter2D : m.OnTriggerExit2D, other);
                }
            }
        }

        private static bool Overlap(CircleCollider2D a, CircleCollider2D b)
        {
            float r = a.worldRadius + b.worldRadius;
            return (a.worldCenter - b.worldCenter).sqrMagnitude < r * r;
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1;
        /// <summary>
        /// gravityScale is internal here, while Unity's Rigidbody2D exposes it publicly.
        /// </summary>
        internal float gravityScale = 1;
        [NonSerialized] private Vector2 _force;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse) velocity += force / mass;
            else _force += force;
        }

        internal void Integrate(float dt)
        {
            velocity += (Physics2D.gravity * gravityScale + _force / mass) * dt;
            _force = Vector2.zero;
            transform.position += (Vector3)(velocity * dt);
        }
    }

    public class Collider2D : Behaviour { }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal Vector2 worldCenter => transform.position;

        internal float worldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            }
        }
    }
}
