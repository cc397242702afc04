/*
 * Spatial index over a box that recursively splits into eight octants, creating child voxels only
 * when an item first needs one. An item stays in the voxel whose middle planes it overlaps, or in
 * a voxel at maxLevels; otherwise it descends into the octant holding its position. Insert, Remove
 * and the sphere query all start at the root and follow the same path, so an item must keep the
 * position and size it had on insertion to be removed.
 */
using System.Collections.Generic;
using UnityEngine;

public class Octree {

    public class Voxel {
        public List<OctreeItem> items = new List<OctreeItem>();
        public List<Voxel> children = new List<Voxel>(8);
        public Octree tree;
        public Voxel parent;
        public Vector3 min;
        public Vector3 middle;
        public Vector3 max;
        public int level;


        public Voxel(Octree tree, Voxel parent, int level, Vector3 min, Vector3 max) {
            this.tree = tree;
            this.parent = parent;
            this.level = level;
            this.min = min;
            this.max = max;
            for (int i = 0; i < 8; i++) {
                children.Add(null);
            }
            middle = (min + max) * 0.5f;
        }

        /// <summary>
        /// Items stop here either at the depth limit or when they reach across a middle plane and
        /// so fit no single child.
        /// </summary>
        public void Insert(OctreeItem item) {
            if(tree.maxLevels == level) {
                items.Add(item);
                return;
            }

            if (item.TouchesAxis(middle)) {
                items.Add(item);
                return;
            }

            int octant = item.DetermineOctant(middle);
            if(children[octant] == null) {
                CreateOctant(octant);
            }
            children[octant].Insert(item);

        }

        public void Remove(OctreeItem item) {
            if (tree.maxLevels == level) {
                items.Remove(item);
                return;
            }
            if (item.TouchesAxis(middle)) {
                items.Remove(item);
                return;
            }
            int octant = item.DetermineOctant(middle);
            if (children[octant] == null) {
                CreateOctant(octant);
            }
            children[octant].Remove(item);
        }
        private void CreateOctant(int octant) {
            Vector3 size = middle - min;
            Vector3 child_min = min;
            // Each octant bit picks the upper half on its axis; for octant 5 (0b101) the child
            // starts half a size further along x and z, and at min on y.
            child_min += size.Times((octant >> 2) & 0b1, (octant >> 1) & 0b1, (octant >> 0) & 0b1);
            children[octant] = new Voxel(tree, this, level + 1, child_min, child_min + size);
        }

        public void Visualize() {
            Gizmos.DrawWireCube(middle, max - min);
            for (int i = 0; i < 8; i++) {
                children[i]?.Visualize();
            }
        }

        public void Intersect(Vector3 sphereCenter, float size, List<OctreeItem> results) {
            // Clamping the centre into the box gives the box's nearest point, so a squared
            // distance above size squared means the sphere misses this voxel and all its children.
            float dmin =  (Vector3.Max(Vector3.Min(sphereCenter, max), min).SqrDistance(sphereCenter));
            if (dmin > size*size) {
                return;
            }
            for (int i = 0; i < items.Count; i++) {
                // An item matches when the centre distance is under the sum of the sphere size and
                // the item size, compared squared.
                if (sphereCenter.SqrDistance(items[i].GetPosition()) < (size + items[i].GetSize())*(size + items[i].GetSize())) {
                    results.Add(items[i]);
                }
            }
            for (int i = 0; i < 8; ++i) {
                if (children[i] != null) {
                    children[i].Intersect(sphereCenter, size, results);
                }
            }
        }
        /// <summary>
        /// Yields this voxel's items before recursing into the children in octant order, a
        /// depth-first walk.
        /// </summary>
        public IEnumerator<OctreeItem> GetEnumerator() {
            for (int i = 0; i < items.Count; i++) {
                yield return items[i];
            }
            for (int i = 0; i < 8; ++i) {
                if (children[i] != null) {
                    IEnumerator<OctreeItem> enumerator = children[i].GetEnumerator();
                    while (enumerator.MoveNext()) {
                        yield return enumerator.Current;
                    }
                }
            }
        }
    }

    private int maxLevels;
    public Vector3 min;
    public Vector3 max;
    public Voxel root;

    public Octree(int maxLevels, Vector3 min, Vector3 max) {
        this.maxLevels = maxLevels;
        this.max = max;
        this.min = min;
        this.root = new Voxel(this, null, 0, min, max);
    }
    public void Insert(OctreeItem item) => root.Insert(item);
    public void Remove(OctreeItem item) => root.Remove(item);
    public void Visualize() => root.Visualize();
    public void Intersect(Vector3 sphereCenter, float size, List<OctreeItem> results) {
        root.Intersect(sphereCenter, size, results);
    }

    
}
public static class OctreeItemExtension {
    public static bool TouchesAxis(this OctreeItem item, Vector3 origin) {
        // A zero-size item never counts as crossing a plane, so it always descends to the depth
        // limit.
        if(item.GetSize() == 0) {
            return false;
        }
        Vector3 item_pos = item.GetPosition();
        return (origin.x - item_pos.x).Abs() <= item.GetSize() ||
                (origin.y - item_pos.y).Abs() <= item.GetSize() ||
                (origin.z - item_pos.z).Abs() <= item.GetSize();
    }
    public static int DetermineOctant(this OctreeItem item, Vector3 origin) {
        Vector3 item_pos = item.GetPosition();

        // Positions exactly on a plane count as the lower side, since the comparison is strictly
        // greater.
        int greaterX = ((item_pos.x - origin.x) > 0 ? 1 : 0);
        int greaterY = ((item_pos.y - origin.y) > 0 ? 1 : 0);
        int greaterZ = ((item_pos.z - origin.z) > 0 ? 1 : 0);

        return (greaterX << 2) + (greaterY << 1) + greaterZ;
    }
}
