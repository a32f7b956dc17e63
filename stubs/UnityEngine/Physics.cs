// Stand-in for part of the Unity engine's physics: colliders and trigger overlap only, no simulated bodies.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        // Every frame: each two enabled BoxColliders on active objects, at least one a trigger, whose
        // axis-aligned world boxes overlap send OnTriggerStay(other) to both objects' scripts.
        internal static void TriggerPass()
        {
            BoxCollider[] all = Object.Live.Where(g => g.activeInHierarchy).SelectMany(g => g.comps).OfType<BoxCollider>()
                .Where(c => c.enabled && !c.destroyed).ToArray();
            var boxes = all.Select(c => c.WorldBox()).ToArray();
            var hits = new List<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                    if ((all[i].isTrigger || all[j].isTrigger) && all[i].go != all[j].go && Overlap(boxes[i], boxes[j]))
                        hits.Add((all[i], all[j]));
            foreach (var (a, b) in hits)
            {
                Deliver(a, b);
                Deliver(b, a);
            }
        }

        static bool Overlap((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b)
        {
            return a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y && a.min.z < b.max.z && b.min.z < a.max.z;
        }

        static void Deliver(Collider to, Collider other)
        {
            if (to.destroyed || other.destroyed || !to.go.activeInHierarchy) return;
            foreach (Component c in to.go.comps.ToArray())
                if (c is Behaviour && c.awoken && !c.destroyed) Messages.Send(c, "OnTriggerStay", other);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal (Vector3, Vector3) WorldBox()
        {
            Vector3 c = transform.TransformPoint(center), s = Vector3.Scale(size, transform.lossyScale) * 0.5f;
            s = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
            return (c - s, c + s);
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
    }

    public class Collision
    {
    }
}
