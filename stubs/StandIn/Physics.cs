// Stand-in for the engine's 2D physics step: velocities applied, trigger contacts found (sort and sweep) and reported.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace StandIn
{
	internal static class Physics
	{
		// Which layers meet which (host setting, all by default).
		internal static readonly bool[] matrix = new bool[32 * 32];
		static Dictionary<long, (Collider2D a, Collider2D b)> _contacts = new Dictionary<long, (Collider2D, Collider2D)>();

		struct Shape
		{
			internal Collider2D c;
			internal Rigidbody2D body;
			internal Vector2 centre, half;
			internal float radius;
			internal bool circle;
			internal float MinX { get { return centre.x - half.x; } }
			internal float MaxX { get { return centre.x + half.x; } }
		}

		internal static void Reset()
		{
			Array.Fill(matrix, true);
			_contacts.Clear();
		}

		internal static void Step(float dt)
		{
			// Bodies only move by velocity times dt here, with no gravity or drag. In Unity, a
			// dynamic body with a nonzero gravity scale also falls under gravity.
			foreach (Rigidbody2D rb in World.bodies.ToArray())
				if (!rb.destroyed && rb.simulated && !rb.isKinematic && rb.velocity != Vector2.zero && rb.gameObject.activeInHierarchy)
					rb.position = rb.position + rb.velocity * dt;

			// Only trigger contacts are found and reported here. Solid colliders never push each
			// other apart or get OnCollisionEnter2D, as they do in Unity.
			List<Shape> shapes = Shapes();
			shapes.Sort((p, q) => p.MinX.CompareTo(q.MinX));
			var now = new Dictionary<long, (Collider2D, Collider2D)>();
			var open = new List<Shape>();
			var pairs = new List<(Shape, Shape)>();
			foreach (Shape s in shapes)
			{
				open.RemoveAll(o => o.MaxX < s.MinX);
				foreach (Shape o in open)
					if (Pairs(o, s) && Overlap(o, s)) pairs.Add((o, s));
				open.Add(s);
			}
			foreach (var (a, b) in pairs)
			{
				long key = Key(a.c, b.c);
				now[key] = (a.c, b.c);
				string message = _contacts.Remove(key) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
				Tell(a.c, b.c, message);
				Tell(b.c, a.c, message);
			}
			// Parted pairs get Exit; a destroyed or switched-off collider just drops out.
			foreach (var (a, b) in _contacts.Values)
				if (Takes(a, out _) && Takes(b, out _))
				{
					Tell(a, b, "OnTriggerExit2D");
					Tell(b, a, "OnTriggerExit2D");
				}
			_contacts = now;
		}

		static long Key(Collider2D a, Collider2D b)
		{
			return a.id < b.id ? ((long)a.id << 32) | (uint)b.id : ((long)b.id << 32) | (uint)a.id;
		}

		// Enabled, on an active object, and not attached to a body taken out of the simulation.
		static bool Takes(Collider2D c, out Rigidbody2D body)
		{
			body = null;
			if (c.destroyed || !c.enabled || !c.gameObject.activeInHierarchy) return false;
			for (Transform t = c.transform; t != null && body == null; t = t.parent) body = t.gameObject.GetComponent<Rigidbody2D>();
			return body == null || body.simulated;
		}

		static List<Shape> Shapes(int layerMask = -1)
		{
			var list = new List<Shape>();
			foreach (Collider2D c in World.colliders)
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0 || !Takes(c, out Rigidbody2D body)) continue;
				Vector3 scale = c.transform.lossyScale;
				// Boxes stay axis-aligned whatever the object's rotation. In Unity, a
				// BoxCollider2D turns with its Transform.
				var s = new Shape { c = c, body = body, centre = c.transform.TransformPoint(c.offset) };
				if (c is CircleCollider2D circle)
				{
					s.circle = true;
					s.radius = circle.radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
					s.half = new Vector2(s.radius, s.radius);
				}
				else if (c is BoxCollider2D box) s.half = new Vector2(box.size.x * Math.Abs(scale.x) / 2, box.size.y * Math.Abs(scale.y) / 2);
				else continue;
				list.Add(s);
			}
			return list;
		}

		// At least one trigger, at least one on a body, not both on the same body, layers allowed to meet.
		static bool Pairs(Shape a, Shape b)
		{
			return (a.c.isTrigger || b.c.isTrigger) && (a.body != null || b.body != null) && !ReferenceEquals(a.body, b.body)
				&& matrix[a.c.gameObject.layer * 32 + b.c.gameObject.layer];
		}

		static bool Overlap(Shape a, Shape b)
		{
			if (a.circle && b.circle)
			{
				float dx = a.centre.x - b.centre.x, dy = a.centre.y - b.centre.y, r = a.radius + b.radius;
				return dx * dx + dy * dy < r * r;
			}
			if (!a.circle && !b.circle)
				return Math.Abs(a.centre.x - b.centre.x) < a.half.x + b.half.x && Math.Abs(a.centre.y - b.centre.y) < a.half.y + b.half.y;
			Shape c = a.circle ? a : b, box = a.circle ? b : a;
			float nx = Math.Clamp(c.centre.x, box.centre.x - box.half.x, box.centre.x + box.half.x) - c.centre.x;
			float ny = Math.Clamp(c.centre.y, box.centre.y - box.half.y, box.centre.y + box.half.y) - c.centre.y;
			return nx * nx + ny * ny < c.radius * c.radius;
		}

		// To the collider's object and, if different, to its body's object.
		static void Tell(Collider2D self, Collider2D other, string message)
		{
			if (!Takes(self, out Rigidbody2D body)) return;
			GameObject go = self.gameObject;
			Messages.Deliver(go, message, other, true);
			if (body != null && !ReferenceEquals(body.gameObject, go) && !body.destroyed && body.gameObject.activeInHierarchy)
				Messages.Deliver(body.gameObject, message, other, true);
		}

		internal static Collider2D[] OverlapCircle(Vector2 point, float radius, int layerMask)
		{
			var probe = new Shape { circle = true, centre = point, radius = radius };
			var found = new List<Collider2D>();
			foreach (Shape s in Shapes(layerMask))
				if (Overlap(probe, s)) found.Add(s.c);
			return found.ToArray();
		}
	}
}
