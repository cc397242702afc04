using System.Collections.Generic;
using System;

/// <summary>
/// A hash set of triangles where the order of the three vertices doesn't matter.
/// Vertices are sorted by hash code so that equal triangles hash the same.
/// </summary>
public class TrianglesHashSet<T>
{
    /// <summary>
    /// Pooled triangle whose vertices are stored sorted by hash code, so triangles built from the
    /// same three vertices in any order hash and compare equal.
    /// </summary>
    private class Triangle
    {
        static void FillTrianglePool(int count)
        {
            for (int i = 0; i < count; i++)
            {
                var t = new Triangle();
                ObjectPool<Triangle>.Put(t);
            }
        }
        /// <summary>
        /// Registers FillTrianglePool with the pool; it puts count new triangles in. This runs
        /// once, before Triangle is first used.
        /// </summary>
        static Triangle()
        {
            ObjectPool<Triangle>.SetPoolFiller(FillTrianglePool);
        }

        public T v1;
        public T v2;
        public T v3;

        bool problemTriangle;
        public Triangle Define(T v1, T v2, T v3)
        {
            // Each vertex is hashed here, so reference-type vertices must not be null.
            var h0 = v1.GetHashCode();
            var h1 = v2.GetHashCode();
            var h2 = v3.GetHashCode();

            GTCodeUtils.Sort(ref h0, ref v1, ref h1, ref v2, ref h2, ref v3);
            this.v1 = v1;
            this.v2 = v2;
            this.v3 = v3;

            problemTriangle = h0 == h1 || h1 == h2;//equal hash codes mean the sorted order isn't guaranteed
            return this;
        }
        public void Clear()
        {
            v1 = default(T);
            v2 = default(T);
            v3 = default(T);
        }
        public override int GetHashCode()
        {
            var h0 = v1.GetHashCode();
            var h1 = v2.GetHashCode();
            var h2 = v3.GetHashCode();

            // Weighting by slot gives the same hash for any input order only because Define sorted
            // the slots. Hashes 2, 5, 9 give 2 + 65 + 981 = 1048. In an unchecked context,
            // overflow wraps, which is harmless for a hash.
            return h0 + (h1 * 13) + (h2 * 109);
        }
        public override bool Equals(object obj)
        {
            if (!(obj is Triangle)) return false;
            if (obj == null) return false;
            Triangle other = (Triangle)obj;
            // Equal vertex sets have equal hashes and so the same flag, which makes a flag
            // mismatch a valid early reject.
            if (problemTriangle != other.problemTriangle) return false;

            if (!problemTriangle) return v1.Equals(other.v1) && v2.Equals(other.v2) && v3.Equals(other.v3);//order is reliable, compare directly

            //order isn't reliable, compare every arrangement
            if (v1.Equals(other.v1)) return v2.Equals(other.v2) ? v3.Equals(other.v3) : v2.Equals(other.v3) ? v3.Equals(other.v2) : false;
            else
                if (v1.Equals(other.v2)) return v2.Equals(other.v1) ? v3.Equals(other.v3) : v2.Equals(other.v3) ? v3.Equals(other.v1) : false;
            else
                    if (v1.Equals(other.v3)) return v2.Equals(other.v2) ? v3.Equals(other.v1) : v2.Equals(other.v1) ? v3.Equals(other.v2) : false;

            return false;
        }
    }

    FastHashSet<Triangle> triangles = new FastHashSet<Triangle>();

    void PoolTriangle(Triangle t)
    {
        // Drops vertex references so pooled triangles don't keep them alive.
        t.Clear();
        ObjectPool<Triangle>.Put(t);
    }

    public void Add(T v1, T v2, T v3)
    {
        var tri = ObjectPool<Triangle>.Get().Define(v1, v2, v3);
        triangles.Add(tri);
    }
    /// <summary>
    /// Adds the new triangle only if that triangle doesn't already exist
    /// </summary>
    public void AddUnique(T v1, T v2, T v3)
    {
        var tri = ObjectPool<Triangle>.Get().Define(v1, v2, v3);

        if (!triangles.Contains(tri))
        {
            triangles.Add(tri);
        }
    }
    /// <summary>
    /// Puts the triangle vertices into a list, ordered so that each triangle is counter-clockwise
    /// </summary>
    public void Triangulate(List<T> triangles, Func<T, T, T, bool> isCounterClockwise)
    {
        foreach (var t in this.triangles)
        {
            if (isCounterClockwise(t.v1, t.v2, t.v3))
            {
                triangles.Add(t.v1);
                triangles.Add(t.v2);
                triangles.Add(t.v3);
            }
            else
            {
                // Swapping the first two vertices reverses the winding. Three entries are appended
                // per triangle in set order, and the list is not cleared first.
                triangles.Add(t.v2);
                triangles.Add(t.v1);
                triangles.Add(t.v3);
            }
        }
    }

    Triangle tester;
    bool existsResult;
    public bool Exists(T v1, T v2, T v3)
    {
        // The probe goes back to the pool right after the lookup, so the set never holds it.
        tester = ObjectPool<Triangle>.Get().Define(v1, v2, v3);
        existsResult = triangles.Contains(tester);
        PoolTriangle(tester);

        return existsResult;
    }
    //remove all triangles from this triangle hash set
    public void Clear()
    {
        // Each triangle goes back to the pool before the set lets go of it.
        foreach (var t in triangles)
        {
            PoolTriangle(t);
        }
        triangles.Clear();
    }
}
