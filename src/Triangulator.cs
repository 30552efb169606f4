/*
 * Splits a simple polygon into triangles by ear clipping and returns indices into the given
 * points, three per triangle. The sign of Area sets the walk order so vertices are visited
 * counterclockwise. Snip accepts a corner as an ear only if it turns left and no other remaining
 * vertex lies inside it.
 */
using System.Collections.Generic;
using UnityEngine;
 
public class Triangulator
{
	
	private List<Vector2> m_points = new List<Vector2>();
 
	public Triangulator (Vector2[] points) 
	{
		m_points = new List<Vector2>(points);
	}
 
	public int[] Triangulate()
	{
		List<int> indices = new List<int>();
 
		int n = m_points.Count;
		if (n < 3)
			return indices.ToArray();
 
		int[] V = new int[n];
		if (Area() > 0)
		{
			for (int v = 0; v < n; v++)
				V[v] = v;
		}
		else
		{
			for (int v = 0; v < n; v++)
				V[v] = (n - 1) - v;
		}
 
		int nv = n;
		// Bounds the search: if twice the remaining vertex count of tries pass with no ear found,
		// the partial list is returned.
		int count = 2 * nv;
		int m = 0;
		for (int v = nv - 1; nv > 2;)
		{
			if ((count--) <= 0)
				return indices.ToArray();
 
			int u = v;
			if (nv <= u)
				u = 0;
			v = u + 1;
			if (nv <= v)
				v = 0;
			int w = v + 1;
			if (nv <= w)
				w = 0;
 
			if (Snip(u, v, w, nv, V))
			{
				int a, b, c, s, t;
				a = V[u];
				b = V[v];
				c = V[w];
				indices.Add(a);
				indices.Add(b);
				indices.Add(c);
				m++;
				// Removes the ear tip from V by shifting the later entries down.
				s = v;
				for (t = v + 1; t < nv; t++)
				{
					V[s] = V[t];
					s++;
				}
				nv--;
				count = 2 * nv;
			}
		}
 
		// A unit square (0,0),(1,0),(1,1),(0,1) clips 3,0,1 and then 1,2,3, and returns
		// 3,2,1,1,0,3.
		indices.Reverse();
		return indices.ToArray();
	}
 
	/// <summary>
	/// Shoelace formula, positive for counterclockwise points.
	/// </summary>
	float Area () 
	{
		int n = m_points.Count;
		float A = 0.0f;
 
		int p = n - 1;
		for (int q = 0; q < n; p = q++) 
		{
			Vector2 pval = m_points[p];
			Vector2 qval = m_points[q];
			A += pval.x * qval.y - qval.x * pval.y;
		}
		return (A * 0.5f);
	}
 
	bool Snip (int u, int v, int w, int n, int[] V) 
	{
		int p;
		Vector2 A = m_points[V[u]];
		Vector2 B = m_points[V[v]];
		Vector2 C = m_points[V[w]];
 
		// A cross product below Epsilon means a reflex or collinear corner, which is not an ear.
		if (Mathf.Epsilon > (((B.x - A.x) * (C.y - A.y)) - ((B.y - A.y) * (C.x - A.x))))
			return false;
 
		for (p = 0; p < n; p++) 
		{
			if ((p == u) || (p == v) || (p == w))
				continue;
 
			Vector2 P = m_points[V[p]];
			if (InsideTriangle (A, B, C, P))
				return false;
		}
 
		return true;
	}
		
	bool InsideTriangle (Vector2 A, Vector2 B, Vector2 C, Vector2 P) 
	{			
		float ax = C.x - B.x;
		float ay = C.y - B.y;
		float bx = A.x - C.x;
		float by = A.y - C.y;
		float cx = B.x - A.x;
		float cy = B.y - A.y;
		float apx = P.x - A.x;
		float apy = P.y - A.y;
		float bpx = P.x - B.x;
		float bpy = P.y - B.y;
		float cpx = P.x - C.x;
		float cpy = P.y - C.y;
 
		float aCROSSbp, cCROSSap, bCROSScp;
 
		aCROSSbp = ax * bpy - ay * bpx;
		cCROSSap = cx * apy - cy * apx;
		bCROSScp = bx * cpy - by * cpx;	
 
		// Zero counts as inside, so a vertex lying on an edge also rejects the ear.
		return ((aCROSSbp >= 0.0f) && (bCROSScp >= 0.0f) && (cCROSSap >= 0.0f));
	}
}
