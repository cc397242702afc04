/*
 * Keeps a set of vertex triples backed by a HashSet of pooled Triangle objects. The Triangle
 * static constructor registers a filler with ObjectPool, and Define sorts the vertices by hash
 * code, so reorderings of vertices with distinct hash codes give equal triangles. Remove and
 * Exists build a temporary probe from the pool, query the set, then clear the probe and return it
 * to the pool.
 */
using System;
using System.Collections.Generic;

public class Triangles<T>
{
    private HashSet<Triangle> triangles=new HashSet<Triangles<T>.Triangle>();

    private Triangle tester;
    private bool existsResult;

    public Triangles() {
    }

    private class Triangle
    {
        public T v1;
        public T v2;
        public T v3;

        private static void FillTrianglePool(int count) {
            for (int i = 0; i < count; i++) {
                ObjectPool<Triangle>.Put(new Triangle());
            }
        }
        static Triangle() {
            ObjectPool<Triangle>.SetPoolFiller(Triangle.FillTrianglePool);
        }
        public Triangle Define(T v1, T v2, T v3)
        {
            int code1 = v1.GetHashCode();
            int code2 = v2.GetHashCode();
            int code3 = v3.GetHashCode();
            // Three compare-and-swap steps sort by hash code: the first two move the largest to
            // v3, and the last orders v1 and v2.
            if (code3 < code1)
            {
                swap<int>(ref code1, ref code3);
                swap(ref v1, ref v3);
            }
            if (code3 < code2)
            {
                swap<int>(ref code2, ref code3);
                swap(ref v2, ref v3);
            }
            if (code2 < code1)
            {
                swap<int>(ref code1, ref code2);
                swap(ref v1, ref v2);
            }
            this.v1 = v1;
            this.v2 = v2;
            this.v3 = v3;
            return this;
        }

        private static void swap<V>(ref V a, ref V b)
        {
            V temp = a;
            a = b;
            b = temp;
        }
        public void Clear() {
            v1 = default;
            v2 = default;
            v3 = default;
        }

        public override int GetHashCode()
        {
            int hash1 = v1.GetHashCode();
            int hash2 = v2.GetHashCode();
            int hash3 = v3.GetHashCode();

            // Weights each slot after sorting; hash codes 1, 2 and 3 give 1 + 2 * 13 + 3 * 109 =
            // 354.
            return hash1 + hash2 * 13 + hash3 * 109;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Triangle))
            {
                return false;
            }
            if (obj == null)
            {
                return false;
            }
            Triangle that = (Triangle)obj;
            return v1.Equals(that.v1) && v2.Equals(that.v2) && v3.Equals(that.v3);
        }
    }

    private void PoolTriangle(Triangles<T>.Triangle t) {
        t.Clear();
        ObjectPool<Triangle>.Put(t);
    }
    public void Add(T v1, T v2, T v3)
    {
        triangles.Add(ObjectPool<Triangle>.Get().Define(v1, v2, v3));
    }

    /// <summary>
    /// Returns false when an equal triangle is already stored, leaving the set unchanged.
    /// </summary>
    public bool AddUnique(T v1, T v2, T v3) {
        Triangle t = ObjectPool<Triangle>.Get().Define(v1, v2, v3);
        if (!triangles.Contains(t)) {
            triangles.Add(t);
            return true;
        }
        return false;
    }

    public bool Remove(T v1, T v2, T v3) {
        Triangle t = ObjectPool<Triangle>.Get().Define(v1, v2, v3);
        bool res = triangles.Remove(t);
        PoolTriangle(t);
        return res;
    }

    public void Triangulate(List<T> triangles, Func<T,T,T, bool> isCounterClockwise)
    {
        // Swapping v1 and v2 when the callback returns false reverses the winding, so each
        // non-degenerate output triple is counter-clockwise by the callback's test.
        foreach (Triangle t in this.triangles) {
            if (isCounterClockwise(t.v1,t.v2,t.v3)){
                triangles.Add(t.v1);
                triangles.Add(t.v2);
                triangles.Add(t.v3);
            } else{
                triangles.Add(t.v2);
                triangles.Add(t.v1);
                triangles.Add(t.v3);
            }
        }
    }

    public bool Exists(T v1, T v2, T v3) {
        tester = ObjectPool<Triangle>.Get().Define(v1, v2, v3);
        existsResult = triangles.Contains(tester);
        PoolTriangle(tester);
        return existsResult;
    }
    public void Clear() {
        // Every stored triangle is cleared and handed back to the pool before the set itself is
        // emptied.
        foreach (Triangle t in triangles) {
            PoolTriangle(t);
        }
        triangles.Clear();
    }
}
