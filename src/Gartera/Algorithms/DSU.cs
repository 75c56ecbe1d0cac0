/*
 * Disjoint-set union over any key type, stored as a parent map; an unknown key becomes its own set
 * on first use. Find_set points each visited key straight at its root, and Union_set hangs the
 * second root under the first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Gartera.Algorithms
{
	public class DSU<T>
	{
		Dictionary<T, T> _parent = new Dictionary<T, T>();

		public DSU()
		{

		}

		public void Make_set(T p)
		{
			_parent.Add(p, p);
		}

		public T Find_set(T p, int d = 0)
		{
			// Past 100 recursive steps it logs and returns the current parent rather than the
			// root.
			if (d >= 100)
			{
				Debug.Log("Depth");
				return _parent[p];
			}

			if (!_parent.ContainsKey(p))
			{
				Make_set(p);
			}

			if (p.Equals(_parent[p])) return p;
			
			T root = Find_set(_parent[p], d + 1);
			_parent[p] = root;

			return root;
		}

		public void Union_set(T p1, T p2)
		{
			if (!_parent.ContainsKey(p1))
			{
				Make_set(p1);
			}

			if (!_parent.ContainsKey(p2))
			{
				Make_set(p2);
			}

			p1 = Find_set(p1);
			p2 = Find_set(p2);

			if (!p1.Equals(p2))
			{
				_parent[p2] = p1;
			}
		}

		public override string ToString()
		{
			return Gartera.YString.To<T, T>(_parent);
		}
	}
}
