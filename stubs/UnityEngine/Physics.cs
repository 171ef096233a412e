// Stand-in for the Unity engine (not Unity itself): 2D bodies, box colliders, triggers and the raycast.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force
    }

    // No gravity: the body moves by its velocity each frame.
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) => velocity += force / mass * Engine.FrameTime;
    }

    public abstract class Collider2D : Component
    {
        public abstract Bounds bounds { get; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        public override Bounds bounds => new Bounds(transform.position, size);
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        internal static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        // Only a zero direction is cast: the newest collider that holds the point is hit.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => new RaycastHit2D
        {
            collider = Engine.Live().OfType<Collider2D>().LastOrDefault(c => Holds(c.bounds, origin))
        };

        static bool Holds(Bounds b, Vector2 p) => p.x >= b.min.x && p.x <= b.max.x && p.y >= b.min.y && p.y <= b.max.y;

        // Moves the bodies, then sends OnTriggerEnter2D to both sides of each pair that begins to
        // overlap, where one side has a body.
        internal static void Step()
        {
            foreach (var body in Engine.Live().OfType<Rigidbody2D>())
                body.transform.position = body.transform.position + (Vector3)(body.velocity * Time.deltaTime);
            var colliders = Engine.Live().OfType<Collider2D>().ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (a.GetComponent<Rigidbody2D>() == null && b.GetComponent<Rigidbody2D>() == null || !Overlap(a.bounds, b.bounds))
                        continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b)))
                        continue;
                    foreach (var script in a.gameObject.components.OfType<MonoBehaviour>().ToList())
                        Engine.Send(script, "OnTriggerEnter2D", b);
                    foreach (var script in b.gameObject.components.OfType<MonoBehaviour>().ToList())
                        Engine.Send(script, "OnTriggerEnter2D", a);
                }
            touching.Clear();
            touching.UnionWith(now);
        }

        static bool Overlap(Bounds a, Bounds b) =>
            a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y;
    }
}
