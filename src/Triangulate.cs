/*
 * Builds a triangle mesh over a set of integer points by incremental insertion followed by edge
 * flipping. The four corners of the points' bounding box become vertices 0 to 3 and are split into
 * two starting triangles. Each further point is located through the octree and splits the
 * triangle, or the edge, it falls in. Edges are then flipped where the swap lowers the larger
 * circumscribed-circle size of the two triangles. All working state is static and is reset at the
 * start of each call. Because of that, calls must not overlap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Triangulate
{
    // Const members
    private const float EDGE_TOUCH_THRESHOLD = 0.01f;

    // Non-public static members
    private static Octree octree;

    /// <summary>
    /// The position of each vertex in this list equals its index field, which becomes its index in
    /// the mesh.
    /// </summary>
    private static List<_Vertex2> vertices = new List<_Vertex2>();

    private static List<_Triangle2> triangles = new List<_Triangle2>();
    /// <summary>
    /// Holds the edges of the triangles added so far. It is copied for the final global flip pass.
    /// </summary>
    private static HashSet<_Edge2> edges = new HashSet<_Edge2>();
    /// <summary>
    /// A reused buffer of edges to check after a single insertion.
    /// </summary>
    private static LinkedList<_Edge2> tempEdgesList = new LinkedList<_Edge2>();

    // public static memebrs
    public static LinkedListNode<_Vertex2> latest;
    public static LinkedListNode<_Vertex2> error;
    public static LinkedList<_Vertex2> border = new LinkedList<_Vertex2>();
    public static LinkedListNode<_Vertex2> chainStart;
    public static LinkedListNode<_Vertex2> chainEnd;

    private static void Reset()
    {
        vertices.Clear();
        triangles.Clear();
        edges.Clear();
        border.Clear();
        latest = null;
        chainStart = null;
        chainEnd = null;
    }

    public static Mesh TriangulatePointSet(List<Vector2Int> points)
    {
        // Fewer than three points return an empty mesh, and the static state is left untouched.
        if (points.Count < 3) {
            return new Mesh();
        }

        Reset();
        CreateVertices(points);
        DoTriangulation();
        // A recursive pass over a copy of every edge. It repairs triangles whose neighbours were
        // not revisited by the non-recursive checks made during insertion.
        FlipEdges(new LinkedList<_Edge2>(edges));
        return GenerateMesh();
    }

    private static void DoTriangulation()
    {
        // Corners are ordered (min,min), (min,max), (max,max), (max,min). These two triangles
        // share the diagonal from vertex 0 to vertex 2 and together cover the whole bounding box.
        AddTriangle(new _Triangle2(vertices[0], vertices[1], vertices[2]));
        AddTriangle(new _Triangle2(vertices[3], vertices[0], vertices[2]));

        List<OctreeItem> hits = new List<OctreeItem>();
        GTCodeUtils.For(vertices.Count, i => {
            // Vertices 0 to 3 are already in the two starting triangles.
            if (i < 4) return; //omit corners
            _Vertex2 vertex = vertices[i];
            hits.Clear();
            // Collects the triangles the octree reports near the point. Only these are tested, and
            // the retries test against this same list.
            octree.Intersect(vertex.position, 0, hits);

            bool vertexUsed = false;
            Vector2 offsettedPosition = vertex.position;

            int iterations = 10;
            while (!vertexUsed && iterations-- > 0) {
                foreach (_Triangle2 tri in hits) {
                    _Vertex2 v1 = (_Vertex2)tri.v1;
                    _Vertex2 v2 = (_Vertex2)tri.v2;
                    _Vertex2 v3 = (_Vertex2)tri.v3;

                    if (!tri.IsInside(offsettedPosition)) continue;

                    vertexUsed = true;
                    _Triangle2 newTriangle1 = new _Triangle2(v1, v2, vertex);
                    _Triangle2 newTriangle2 = new _Triangle2(v1, v3, vertex);
                    _Triangle2 newTriangle3 = new _Triangle2(v2, v3, vertex);

                    // Counts how many sub-triangles are flat. One flat sub-triangle means the
                    // point lies on that edge. Two or more mean it sits on an existing vertex.
                    int nrOnLine = (newTriangle1.area < EDGE_TOUCH_THRESHOLD ? 1 : 0)
                                   + (newTriangle2.area < EDGE_TOUCH_THRESHOLD ? 1 : 0)
                                   + (newTriangle3.area < EDGE_TOUCH_THRESHOLD ? 1 : 0);

                    if (nrOnLine > 1) {
                        Debug.Log($"Vertex found to be on the same location as another: {vertex.position}");
                        // Returns from the lambda only, skipping this duplicate point. Later
                        // points are still inserted.
                        return;
                    }

                    if (nrOnLine == 0) InsertVertexToTriangle(tri, newTriangle1, newTriangle2, newTriangle3, vertex);
                    else if (newTriangle1.area < EDGE_TOUCH_THRESHOLD) InsertVertexToEdge(v1, v2, vertex);
                    else if (newTriangle2.area < EDGE_TOUCH_THRESHOLD) InsertVertexToEdge(v1, v3, vertex);
                    else if (newTriangle3.area < EDGE_TOUCH_THRESHOLD) InsertVertexToEdge(v2, v3, vertex);
                }

                // Retries up to 10 times with a shifted test position. The inserted vertex keeps
                // its real position.
                if (!vertexUsed) offsettedPosition = vertex.position.Mutate(0.02f, 0.02f);
            }

            if (!vertexUsed) Debug.LogError($"Woops no triangle found on: {vertex.position} on the {hits.Count} triangles in octree");
        });

        // Removed triangles are only marked during insertion, so the list is compacted here.
        RefreshTriangleList();
    }

    private static void InsertVertexToTriangle(_Triangle2 oldTriangle, _Triangle2 newT1, _Triangle2 newT2, _Triangle2 newT3, _Vertex2 toAdd)
    {
        RemoveTriangle(oldTriangle);

        AddTriangle(newT1);
        AddTriangle(newT2);
        AddTriangle(newT3);

        tempEdgesList.Clear();
        tempEdgesList.AddLast(new _Edge2((_Vertex2)oldTriangle.v1, (_Vertex2)oldTriangle.v2));
        tempEdgesList.AddLast(new _Edge2((_Vertex2)oldTriangle.v2, (_Vertex2)oldTriangle.v3));
        tempEdgesList.AddLast(new _Edge2((_Vertex2)oldTriangle.v1, (_Vertex2)oldTriangle.v3));
        // Non-recursive: only the three outer edges of the split triangle are checked, once each.
        FlipEdges(tempEdgesList, false);
    }

    private static void InsertVertexToEdge(_Vertex2 v1, _Vertex2 v2, _Vertex2 toAdd)
    {
        _Edge2 edge = new _Edge2(v1, v2);
        // Read before any split, while the edge is still shared by its one or two triangles.
        var triangles = edge.GetTriangles();

        tempEdgesList.Clear();
        // A border edge has a single triangle, so only one side is split.
        if (triangles.one != null) InsertVertexToEdge((_Triangle2)triangles.one, v1, v2, toAdd);
        if (triangles.two != null) InsertVertexToEdge((_Triangle2)triangles.two, v1, v2, toAdd);
        FlipEdges(tempEdgesList, false);
    }

    /// <summary>
    /// Replaces one triangle on the edge with two that meet at the new point. Its outer edges are
    /// queued in tempEdgesList, which the caller cleared.
    /// </summary>
    private static void InsertVertexToEdge(_Triangle2 oldTriangle, _Vertex2 v1, _Vertex2 v2, _Vertex2 toAdd)
    {
        RemoveTriangle(oldTriangle);
        _Vertex2 opposing = (_Vertex2)oldTriangle.GetOpposingVertex(v1, v2);
        AddTriangle(new _Triangle2(v1, toAdd, opposing));
        AddTriangle(new _Triangle2(v2, toAdd, opposing));

        tempEdgesList.AddLast(new _Edge2(v1, opposing));
        tempEdgesList.AddLast(new _Edge2(v2, opposing));
    }

    // Try to flip all the edges.
    private static void FlipEdges(LinkedList<_Edge2> edgeList, bool recursive = true)
    {
        // Caps the number of flips at 50 per queued edge. It is decremented only when a flip
        // happens, so checks that don't flip cost nothing against it.
        int safety = edgeList.Count * 50;
        // Edges are taken from the end. Recursive re-queues go to the front, so the starting edges
        // are handled before the ones added later.
        while (edgeList.Last != null && safety > 0) {
            var edge = edgeList.Last.Value;
            edgeList.RemoveLast();

            //check if the edge is shared by two triangles
            var triangles = edge.GetTriangles();
            // Border edges, and edges no longer shared after earlier flips, are skipped.
            if (!triangles.Contains2()) continue;

            // calculate new triangles
            _Vertex2 v1 = (_Vertex2)edge.v1;
            _Vertex2 v2 = (_Vertex2)edge.v2;
            _Vertex2 v3 = (_Vertex2)triangles.one.GetOpposingVertex(edge);
            _Vertex2 v4 = (_Vertex2)triangles.two.GetOpposingVertex(edge);

            _Triangle2 newTriangle1 = new _Triangle2(v3, v4, v1);
            _Triangle2 newTriangle2 = new _Triangle2(v3, v4, v2);

            // calculate new triangle sizes
            float currentMaxCircleSize = Mathf.Max(triangles.one.GetCircumscribedCircleSize(), triangles.two.GetCircumscribedCircleSize());
            float newMaxCircleSize = Mathf.Max(newTriangle1.GetCircumscribedCircleSize(), newTriangle2.GetCircumscribedCircleSize());

            //check if the old edge crosses the new edge
            Line2 oldEdge = new Line2(edge.v1, edge.v2);
            Line2 newEdge = new Line2(v3, v4);
            
            // A flip needs the new diagonal to lower the larger of the two circle sizes. It also
            // needs a non-zero length and must cross the old diagonal, which holds when the four
            // points form a convex quadrilateral.
            if (newMaxCircleSize < currentMaxCircleSize && newEdge.length > 0 && oldEdge.Intersects(newEdge)) {
                safety--;

                RemoveTriangle((_Triangle2)triangles.one);
                RemoveTriangle((_Triangle2)triangles.two);

                AddTriangle(newTriangle1);
                AddTriangle(newTriangle2);

                // After a flip, the four outer edges and the old edge are queued again, because
                // their neighbouring triangles changed.
                if (recursive) {
                    edgeList.AddFirst(new _Edge2(v3, v1));
                    edgeList.AddFirst(new _Edge2(v3, v2));
                    edgeList.AddFirst(new _Edge2(v4, v1));
                    edgeList.AddFirst(new _Edge2(v4, v2));
                    edgeList.AddFirst(edge);
                }
            }
        }
        RefreshTriangleList();
    }

    private static void RefreshTriangleList()
    {
        List<_Triangle2> newTriangles = new List<_Triangle2>();
        foreach (_Triangle2 oldTriangle in triangles) {
            if (oldTriangle.IsRemoved()) continue;
            newTriangles.Add(oldTriangle);
        }
        // Replaces the shared list with only the triangles not marked as removed.
        triangles = newTriangles;
    }

    private static Mesh GenerateMesh()
    {
        Mesh mesh = new Mesh();

        List<Vector3> positions = new List<Vector3>();
        foreach (_Vertex2 vertex2 in vertices) {
            // Each Vector2 becomes a Vector3 with z = 0, in list order, so a vertex's index
            // matches its slot here.
            positions.Add(vertex2.position);
        }
        mesh.SetVertices(positions);

        int[] meshTriangles = new int[triangles.Count * 3];
        int i = 0;
        foreach (_Triangle2 triangle2 in triangles) {
            meshTriangles[i++] = ((_Vertex2)triangle2.v1).index;
            meshTriangles[i++] = ((_Vertex2)triangle2.v2).index;
            meshTriangles[i++] = ((_Vertex2)triangle2.v3).index;
        }

        // All triangles go into submesh 0.
        mesh.SetTriangles(meshTriangles, 0);
        return mesh;
    }

    private static Triangle2 AddTriangle(_Triangle2 tri)
    {
        // The octree stores the triangle by its bounding-box centre and half-diagonal.
        octree.Insert(tri);
        _Vertex2 v1 = (_Vertex2)tri.v1;
        _Vertex2 v2 = (_Vertex2)tri.v2;
        _Vertex2 v3 = (_Vertex2)tri.v3;
        triangles.Add(tri);

        // Each vertex's triangle set is what _Edge2.GetTriangles searches to find the triangles on
        // an edge.
        v1.AddTriangle(tri);
        v2.AddTriangle(tri);
        v3.AddTriangle(tri);
        edges.Add(new _Edge2(v1, v2));
        edges.Add(new _Edge2(v2, v3));
        edges.Add(new _Edge2(v3, v1));
        return tri;
    }

    private static void RemoveTriangle(_Triangle2 tri)
    {
        octree.Remove(tri);
        _Vertex2 v1 = (_Vertex2)tri.v1;
        _Vertex2 v2 = (_Vertex2)tri.v2;
        _Vertex2 v3 = (_Vertex2)tri.v3;
        // The triangle is marked, not taken out of the list, until RefreshTriangleList runs.
        tri.SetRemoved();

        v1.RemoveTriangle(tri);
        v2.RemoveTriangle(tri);
        v3.RemoveTriangle(tri);
        edges.Remove(new _Edge2(v1, v2));
        edges.Remove(new _Edge2(v2, v3));
        edges.Remove(new _Edge2(v3, v1));
    }

    private static void CreateVertices(List<Vector2Int> points)
    {
        // The points are integers, so the bounds are whole numbers and RoundInt leaves them
        // unchanged.
        Vector2 minPos = V2.one * float.MaxValue;
        Vector2 maxPos = V2.one * float.MinValue;
        foreach (var point in points) {
            minPos = minPos.Min(point);
            maxPos = maxPos.Max(point);
        }

        // The octree covers exactly the points' bounding box, with 6 as its first argument.
        octree = new Octree(6, minPos, maxPos);

        List<Vector2Int> corners = new List<Vector2Int>();
        corners.Add(new Vector2Int(minPos.x.RoundInt(), minPos.y.RoundInt()));
        corners.Add(new Vector2Int(minPos.x.RoundInt(), maxPos.y.RoundInt()));
        corners.Add(new Vector2Int(maxPos.x.RoundInt(), maxPos.y.RoundInt()));
        corners.Add(new Vector2Int(maxPos.x.RoundInt(), minPos.y.RoundInt()));

        // Copied so the caller's list is not changed. List.Remove drops only the first point equal
        // to each corner, and a copy that is still there would be found as a duplicate during
        // insertion.
        points = new List<Vector2Int>(points);
        points.Remove(corners[0]);
        points.Remove(corners[1]);
        points.Remove(corners[2]);
        points.Remove(corners[3]);

        // For example, points (0,0), (5,3) and (2,1) give corners (0,0), (0,3), (5,3) and (5,0).
        // Point (2,1) becomes index 4. The mesh gets five vertices, two of which were never in the
        // input.
        corners.AddRange(points);

        vertices.Clear();
        for (int i = 0; i < corners.Count; i++) vertices.Add(new _Vertex2(i, corners[i]));
    }

    /// <summary>
    /// A vertex with its mesh index and the set of live triangles that use it.
    /// </summary>
    public class _Vertex2 : Vertex2
    {
        public int index;

        public _Vertex2(int index, Vector2 position)
        {
            this.index = index;
            this.position = position;
        }

        public HashSet<Triangle2> triangles = new HashSet<Triangle2>();
        public void AddTriangle(Triangle2 tri) => triangles.Add(tri); 
        public void RemoveTriangle(Triangle2 tri) => triangles.Remove(tri); 
    }

    public class _Triangle2 : Triangle2, OctreeItem
    {
        private float size;
        private Vector2 center;
        private bool removed = false;

        public _Triangle2(_Vertex2 v1, _Vertex2 v2, _Vertex2 v3) : base(v1, v2, v3)
        {
            // The winding is adjusted through ReverseClock. The bounds below use the constructor
            // arguments, so they don't depend on that order.
            if (clockwise) ReverseClock();

            Vector2 min = V2.one * float.MaxValue;
            Vector2 max = V2.one * float.MinValue;

            min = min.Min(v1.position);
            max = max.Max(v1.position);

            min = min.Min(v2.position);
            max = max.Max(v2.position);

            min = min.Min(v3.position);
            max = max.Max(v3.position);

            // The centre of the axis-aligned box, with size equal to half its diagonal. For
            // example, (0,0), (4,0) and (0,2) give centre (2,1) and size √5 ≈ 2.24.
            center = (min + max) * 0.5f;
            size = min.Distance(center);
        }

        public bool IsRemoved() => removed;
        public void SetRemoved(bool removed = true) => this.removed = removed;
        public Vector3 GetPosition() => center;
        public float GetSize() => size;
    }

    public class _Edge2 : Edge2
    {
        public _Edge2(_Vertex2 v1, _Vertex2 v2) : base(v1, v2) { }

        /// <summary>
        /// Scans the live triangles of v1 for those that also contain v2, and stops as soon as two
        /// are found. Border edges return a pair with only one triangle set.
        /// </summary>
        public Pair<Triangle2> GetTriangles()
        {
            Pair<Triangle2> returnPair = new Pair<Triangle2>();
            foreach (Triangle2 triangle in ((_Vertex2)v1).triangles) {
                if (triangle.Contains(v2)) returnPair.Add(triangle);
                if (returnPair.Contains2()) return returnPair;
            }
            return returnPair;
        }
    }
}
