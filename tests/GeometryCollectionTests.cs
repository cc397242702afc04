/*
 * Checks the geometry helpers, the bit and collection types, the object pools and the extension
 * methods against fixed inputs whose results can be worked out by hand. The small nested Item,
 * Cell and Row types give the octree, grid and pooled lists something to hold. Most tests are
 * plain value checks. The pool test also runs frames through World, so that destroyed objects are
 * gone before the pool is asked again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class GeometryCollectionTests
{
	/// <summary>
	/// An octree item with a fixed position and size.
	/// </summary>
	class Item : OctreeItem { public Vector3 p; public float s; public Vector3 GetPosition() => p; public float GetSize() => s; }
	/// <summary>
	/// A grid cell whose clone is a new empty Cell.
	/// </summary>
	class Cell : GridCell { protected override GridCell clone() => new Cell(); }
	/// <summary>
	/// A component whose label the row checks read back.
	/// </summary>
	class Row : MonoBehaviour { public string label; }

	/// <summary>
	/// Lists each child's Row label, or its name when it has no Row, in sibling order, joined with
	/// commas.
	/// </summary>
	static string Labels(Transform t)
	{
		var labels = new List<string>();
		foreach (Transform child in t) labels.Add(child.GetComponent<Row>()?.label ?? child.name);
		return string.Join(",", labels);
	}

	[Fact]
	public void APointSetIsTriangulatedOverItsBoundsWithoutOverlaps()
	{
		// Corners, a point on an edge, inner points and a duplicate (logged and left out).
		var points = new List<Vector2Int> { new(0, 0), new(12, 0), new(12, 8), new(0, 8), new(6, 0), new(3, 3), new(9, 5), new(5, 6), new(8, 2), new(3, 3) };
		// Ten points with one repeat give nine distinct vertices; the method receives a copy of
		// the list.
		var mesh = Triangulate.TriangulatePointSet(new List<Vector2Int>(points));
		int[] t = mesh.triangles;
		Vector3[] v = mesh.vertices;

		// All nine distinct points appear in the triangles.
		Assert.Equal(9, t.Distinct().Count());
		Assert.Equal(0, t.Length % 3);
		float area = 0;
		for (int i = 0; i < t.Length; i += 3)
		{
			float a = Triangle2.Area(v[t[i]], v[t[i + 1]], v[t[i + 2]]);
			// No triangle is degenerate.
			Assert.True(a > 0.01f);
			area += a;
		}
		// The areas add up to the 12 by 8 bounding rectangle, 96, so the triangles fill it.
		Assert.Equal(96f, area, 3);
		// Every inner sample lies in exactly one triangle.
		for (float x = 0.25f; x < 12; x += 0.5f)
			for (float y = 0.3f; y < 8; y += 0.5f)
			{
				// The samples sit at fractional coordinates, off every input point, and each must
				// lie inside exactly one triangle.
				int covering = 0;
				for (int i = 0; i < t.Length; i += 3) if (Triangle2.IsInside(new Vector2(x, y), v[t[i]], v[t[i + 1]], v[t[i + 2]])) covering++;
				Assert.Equal(1, covering);
			}
		// Two points make no triangle.
		Assert.Empty(Triangulate.TriangulatePointSet(new List<Vector2Int> { new(0, 0), new(1, 1) }).triangles);
	}

	[Fact]
	public void GeometryPiecesGiveTheirResults()
	{
		// An octree over the 16-unit cube from the origin.
		var octree = new Octree(4, Vector3.zero, new Vector3(16, 16, 16));
		var near = new Item { p = new Vector3(1, 1, 1) };
		var far = new Item { p = new Vector3(14, 14, 14) };
		var sized = new Item { p = new Vector3(8, 3, 3), s = 1 };
		octree.Insert(near); octree.Insert(far); octree.Insert(sized);
		var hits = new List<OctreeItem>();
		// A sphere at (2,2,2) with radius 2 hits near, at distance √3 ≈ 1.73, but neither of the
		// others.
		octree.Intersect(new Vector3(2, 2, 2), 2, hits);
		Assert.Equal(new OctreeItem[] { near }, hits);
		// The query is 0.5 from the sized item with radius 0.1, so only the item's size of 1
		// brings it within reach.
		hits.Clear(); octree.Intersect(new Vector3(8.5f, 3, 3), 0.1f, hits);
		Assert.Equal(new OctreeItem[] { sized }, hits);
		octree.Remove(near);
		hits.Clear(); octree.Intersect(new Vector3(2, 2, 2), 2, hits);
		// After Remove, the same query finds nothing.
		Assert.Empty(hits);

		var diagonal = new Line2(new Vector2(0, 0), new Vector2(4, 4));
		// The two diagonals of the 4 by 4 square cross at (2,2).
		Assert.Equal(new Vector2(2, 2), diagonal.Intersect(new Line2(new Vector2(0, 4), new Vector2(4, 0))));
		var beyond = new Line2(new Vector2(5, 0), new Vector2(9, -4));
		Assert.False(diagonal.Intersects(beyond));
		// The lines x=y and x+y=5 meet at (2.5,2.5), beyond both segments. The bounded Intersect
		// therefore gives FAULTY, while IntersectUnbounded gives the point.
		Assert.Equal(Line2.FAULTY, diagonal.Intersect(beyond));
		Assert.Equal(new Vector2(2.5f, 2.5f), diagonal.IntersectUnbounded(beyond));
		// (1,0)-(5,4) runs in direction (1,1), like the diagonal.
		Assert.True(diagonal.IsParallel(new Line2(new Vector2(1, 0), new Vector2(5, 4))));

		// The corners may come in any order; the box spans x 0..3 and y 1..4.
		var box = AABB2.From2Points(new Vector2(3, 1), new Vector2(0, 4));
		Assert.True(box.IsInside(new Vector2(1, 2)));
		Assert.False(box.IsInside(new Vector2(4, 2)));

		var v1 = new Vertex2 { position = new Vector2(0, 0) };
		var v2 = new Vertex2 { position = new Vector2(4, 0) };
		var v3 = new Vertex2 { position = new Vector2(0, 4) };
		var tri = new Triangle2(v1, v2, v3);
		var reversed = new Triangle2(v1, v3, v2);
		// Legs of 4 give an area of 4·4/2 = 8.
		Assert.Equal(8f, tri.area);
		// Swapping two vertices flips the sign of the signed area and the winding, while IsInside
		// holds for both windings.
		Assert.Equal(-tri.signedArea, reversed.signedArea);
		Assert.NotEqual(tri.clockwise, reversed.clockwise);
		Assert.True(tri.IsInside(new Vector2(1, 1)) && reversed.IsInside(new Vector2(1, 1)));
		// (3,3) lies beyond the hypotenuse x+y=4.
		Assert.False(tri.IsInside(new Vector2(3, 3)));
		// In a right triangle the circumscribed centre is the hypotenuse midpoint, (2,2), and the
		// radius is half of √32, which is √8.
		Assert.Equal(new Vector2(2, 2), tri.GetCircumscribedCircleCenter());
		Assert.Equal(Mathf.Sqrt(8), tri.GetCircumscribedCircleSize(), 4);
		// The edge is given reversed, v2 to v1, and still matches, leaving v3.
		Assert.Same(v3, tri.GetOpposingVertex(new Edge2(v2, v1)));
		// Edge2 equality ignores vertex order.
		Assert.Contains(new Edge2(v2, v1), new HashSet<Edge2> { new Edge2(v1, v2) });

		// Right triangle with legs 8: 45 lattice pixels, colours interpolated from the corners.
		var pixels = new Dictionary<Vector2Int, ColorCapsule>();
		// The callback stores each pixel's colour under its coordinates.
		Scanliner.ScanColoredTriangle((x, y, w, c) => pixels[new Vector2Int(x, y)] = c,
			new Vector2(0, 0), new ColorCapsule(1, 0, 0, 1), new Vector2(8, 0), new ColorCapsule(0, 1, 0, 1), new Vector2(0, 8), new ColorCapsule(0, 0, 1, 1));
		// Lattice points with x, y ≥ 0 and x + y ≤ 8 number 9 + 8 + … + 1 = 45, edges included.
		Assert.Equal(45, pixels.Count);
		// Each channel follows one corner: green grows with x/8 and blue with y/8. So (8,0) is
		// full green, (0,4) half blue and (2,2) a quarter green.
		Assert.Equal(1f, pixels[new Vector2Int(8, 0)].g, 3);
		Assert.Equal(0.5f, pixels[new Vector2Int(0, 4)].b, 3);
		Assert.Equal(0.25f, pixels[new Vector2Int(2, 2)].g, 3);
		// A slanted triangle: its 16 lattice pixels, none right of its edges.
		var slanted = new HashSet<Vector2Int>();
		var white = new ColorCapsule(1, 1, 1, 1);
		Scanliner.ScanColoredTriangle((x, y, w, c) => slanted.Add(new Vector2Int(x, y)), new Vector2(1, 1), white, new Vector2(7, 3), white, new Vector2(3, 6), white);
		// The triangle (1,1), (7,3), (3,6) yields 16 lattice points; (5,5) and (6,4) fall outside
		// its edge from (7,3) to (3,6).
		Assert.Equal(16, slanted.Count);
		Assert.Empty(slanted.Intersect(new[] { new Vector2Int(5, 5), new Vector2Int(6, 4) }));

		var triangles = new Triangles<int>();
		triangles.Add(1, 2, 3);
		// Exists matches any rotation of the stored vertices.
		Assert.True(triangles.Exists(3, 1, 2));
		// AddUnique refuses a rotation of a stored triangle.
		Assert.False(triangles.AddUnique(2, 3, 1));
		// Remove also accepts the reversed order 2, 1, 3.
		Assert.True(triangles.Remove(2, 1, 3));
		Assert.False(triangles.Exists(1, 2, 3));
		var set = new TrianglesHashSet<string>();
		set.Add("a", "b", "c");
		set.AddUnique("c", "a", "b");
		var flat = new List<string>();
		// The Add and the rotated AddUnique leave one triangle, flattened into three entries.
		set.Triangulate(flat, (a, b, c) => true);
		Assert.Equal(3, flat.Count);
		Assert.True(set.Exists("b", "c", "a"));
		set.Clear();
		Assert.False(set.Exists("a", "b", "c"));

		// A 3 by 2 grid filled from the Cell template.
		var grid = new Grid(3, 2, new Cell());
		var corner = grid[new Vector2Int(0, 0)];
		// Left of x=0 wraps to x=2 in the same row.
		Assert.Equal(new Vector2Int(2, 0), corner.GetLeft().Point);
		// With two rows, the cell below (0,0) is (0,1).
		Assert.Equal(new Vector2Int(0, 1), corner.GetBottom().Point);
		Assert.Equal(new Vector2Int(1, 0), corner.GetRight().Point);
	}

	[Fact]
	public void CollectionsKeepAndGiveBackTheirItems()
	{
		// IOBits: bytes start on the next byte boundary, never on bits already written.
		var bits = new IOBits();
		// A single 0 bit.
		bits.WriteBits(1, 0);
		// This byte starts on the next byte boundary, bit 8, not at bit 1.
		bits.WriteBytes(new byte[] { 0xAB });
		// Nine bits, at 16..24.
		bits.WriteBits(9, 0x1FF);
		// These bytes start at bit 32, the next boundary after 25.
		bits.WriteBytes(new byte[] { 6, 7 });
		bits.WriteFloat(3.5f);
		// The float's 32 bits take 48..79, making 80 bits, or 10 bytes.
		Assert.Equal((80, 10), (bits.GetTotalBits(), bits.GetTotalBytes()));
		var three = new IOBits();
		three.WriteBytes(new byte[3]);
		// Three bytes written from the start make exactly three.
		Assert.Equal(3, three.GetTotalBytes());
		// Reads start again from bit 0, in the order written, skipping to byte boundaries the same
		// way.
		bits.ResetPointer();
		Assert.Equal(0, bits.ReadBits(1));
		Assert.Equal(new byte[] { 0xAB }, bits.ReadBytes(1));
		Assert.Equal(0x1FF, bits.ReadBits(9));
		Assert.Equal(new byte[] { 6, 7 }, bits.ReadBytes(2));
		Assert.Equal(3.5f, bits.ReadFloat());
		// Reading at 33 moves on to the boundary at 40, where 7 was written.
		Assert.Equal(new byte[] { 7 }, bits.ReadBytes(33, 1));

		var skip = new SkipList<int>();
		foreach (var i in new[] { 5, 1, 9, 3, 7 }) skip.Add(i);
		// A duplicate is refused with ArgumentException.
		Assert.Throws<ArgumentException>(() => skip.Add(5));
		Assert.True(skip.Remove(3));
		Assert.False(skip.Remove(4));
		// Enumeration is ascending, with 3 gone.
		Assert.Equal(new[] { 1, 5, 7, 9 }, skip.Cast<int>());
		Assert.Equal(1, skip.Head);
		var open = skip.GetEnumerator();
		skip.Add(2);
		// Adding invalidates an enumerator taken before, as with List<T>.
		Assert.Throws<InvalidOperationException>(() => open.MoveNext());

		var flags = new BooleanBits("10100001");
		// The bitwise or of 10100001 and 01100000 gives 11100001.
		flags.Or(new BooleanBits("01100000"));
		Assert.Equal("11100001", flags.ToString());
		flags.Subtract(new BooleanBits("10000000"));
		// Subtracting 10000000 clears bit 0 and leaves 01100001: indices 1, 2 and 7, with 3 of 8
		// bits raised, 0.375.
		Assert.Equal(new List<int> { 1, 2, 7 }, flags.GetTrueIndices());
		Assert.Equal(0.375f, flags.GetRaisedBitsPercentage());
		// Index 31 lies past the eight bits built from the string, yet can be set and read back.
		flags.Set(31, true);
		Assert.True(flags.Get(31));

		var pair = new Pair<int>();
		pair.Add(1);
		Assert.False(pair.Contains2());
		pair.Add(2); pair.Add(3);
		// Only the first two values added are kept; the third is ignored.
		Assert.Equal((1, 2, true), (pair.one, pair.two, pair.Contains2()));

		var list = ListPool<int>.Get();
		list.Add(1);
		// Put takes the list back and sets the caller's variable to null.
		ListPool<int>.Put(ref list);
		Assert.Null(list);
		// Get with a source returns a list holding its items.
		Assert.Equal(new List<int> { 4, 5 }, ListPool<int>.Get(new List<int> { 4, 5 }));
		var dict = DictionaryPool<string, int>.Get();
		dict["x"] = 1;
		DictionaryPool<string, int>.Put(dict);
		var reused = DictionaryPool<string, int>.Get(new Dictionary<string, int> { { "y", 2 } });
		// The dictionary put back is handed out again, now holding only the source's pair.
		Assert.Same(dict, reused);
		Assert.Equal("{y=2}", reused.ToDebugString());
		var pooled = ObjectPool<Stack<int>>.Get();
		ObjectPool<Stack<int>>.Put(pooled);
		// The pool returns the very stack that was put back.
		Assert.Same(pooled, ObjectPool<Stack<int>>.Get());
	}

	[Fact]
	public void PooledListsFollowTheirItemsThroughGTPool()
	{
		// One frame of 0.02 s before the pool is used.
		World.Frames(1, 0.02f);
		var prefab = new GameObject("RowPrefab");
		prefab.AddComponent<Row>();
		var listObject = new GameObject("List");
		new GameObject("Header").transform.SetParent(listObject.transform);
		var managed = listObject.AddComponent<GTPoolManagedList>();
		managed.prefab = prefab.transform;
		// Rows are keyed by their string, after the Header child, which is not pooled.
		managed.SyncFully<string, Row>(new[] { "a", "b", "c" }, s => s, (s, r) => r.label = s);
		Assert.Equal("Header,a,b,c", Labels(listObject.transform));
		var b = managed.GetInstance<Row>("b");
		// Re-syncing keeps the row for b, follows the new order, relabels every row, drops a and
		// adds d.
		managed.SyncFully<string, Row>(new[] { "c", "d", "b" }, s => s, (s, r) => r.label = s.ToUpper());
		Assert.Equal("Header,C,D,B", Labels(listObject.transform));
		Assert.Same(b, managed.GetInstance<Row>("b"));
		Assert.False(managed.HasInstance("a"));
		var used = new[] { "b", "c", "d" }.Select(id => managed.GetInstance<Row>(id)).ToList();
		managed.Clear();
		// Clear removes every pooled row and leaves the Header.
		Assert.Equal("Header", Labels(listObject.transform));
		// A pooled copy is reused; one destroyed meanwhile is forgotten.
		var again = GTPool.placeCopy(prefab.GetComponent<Row>(), listObject);
		// The copy handed out is one of the rows that Clear gave back.
		Assert.Contains(again, used);
		Assert.NotNull(again.GetComponent<PoolableObject>());
		GTPool.removeCopy(again);
		// removeCopy returns it to the pool; it is then destroyed, and a frame passes for the
		// destruction to take effect.
		UnityEngine.Object.Destroy(again.gameObject);
		World.Frames(1, 0.02f);
		// The pool no longer hands out the destroyed copy.
		Assert.NotSame(again, GTPool.placeCopy(prefab.GetComponent<Row>(), listObject));

		var dynamicObject = new GameObject("Dynamic");
		var dynamicList = dynamicObject.AddComponent<GTPoolDynamicList>();
		var separator = new GameObject("Separator");
		separator.AddComponent<Row>();
		// Main rows are keyed by their item and labelled "n" plus it.
		dynamicList.SetMainPrefab<int, Row>(prefab.GetComponent<Row>(), st => st.CurrentItem, (r, st) => r.label = "n" + st.CurrentItem);
		// Separators are keyed by "sep" plus the item after them, so each gap has its own
		// instance.
		dynamicList.AddPrefab<int, Row>("sep", separator.GetComponent<Row>(), st => "sep" + st.CurrentItem, (r, st) => r.label = "|");
		dynamicList.SetPrefabPlacer<int>(builder =>
		{
			// A separator goes before an item whose tens differ from the previous item's, as in 2
			// to 11 and 12 to 21.
			if (builder.CurrentIndex > 0 && builder.CurrentItem / 10 != builder.PreviousItem / 10) builder.PlacePrefab("sep");
			builder.PlaceMainPrefab();
		});
		dynamicList.Sync<int, Row>(new List<int> { 1, 2, 11, 12, 21 });
		Assert.Equal("n1,n2,|,n11,n12,|,n21", Labels(dynamicObject.transform));
		dynamicList.Sync<int, Row>(new List<int> { 2, 11, 30 });
		// With 2, 11 and 30 the tens change twice, so two separators are placed.
		Assert.Equal("n2,|,n11,|,n30", Labels(dynamicObject.transform));
		// Three main rows remain after the second sync.
		Assert.Equal(3, dynamicList.GetReadOnlyInstancesCollection("mainPrefab").Count);
	}

	[Fact]
	public void ListExtensionsHandleEdgesNullsAndShuffles()
	{
		var list = new List<int> { 1, 2, 3, 4, 5 };
		// GetLooped wraps -1 to the last item and 7 to index 2 (7 mod 5). GetClamped takes 9 as
		// the last index, GetReversed(1) counts from the end, and GetOrDefault gives -1 for index
		// 9.
		Assert.Equal((5, 3, 5, 4, -1), (list.GetLooped(-1), list.GetLooped(7), list.GetClamped(9), list.GetReversed(1), list.GetOrDefault(9, -1)));
		// Joins indices 1 to 3 inclusive.
		Assert.Equal("2-3-4", list.Join("-", 1, 3));
		var offset = new List<int>(list);
		offset.OffsetLooped(2);
		// Rotates the items right by two.
		Assert.Equal(new[] { 4, 5, 1, 2, 3 }, offset);
		list.SetLooped(-2, 40);
		// -2 wraps to index 3.
		Assert.Equal(40, list[3]);

		List<int> none = null;
		// On a null list the getters give the default or the fallback instead of throwing.
		Assert.Equal(0, none.GetClamped(0));
		Assert.Equal(0, none.GetLooped(1));
		Assert.Equal(7, none.GetOrDefault(0, 7));
		Assert.Equal(0, none.GetReversed(0));
		Assert.Equal(0, none.GetRandom());
		var empty = new List<int>();
		empty.SetClamped(0, 1);
		empty.SetLast(1);
		// The setters add nothing to an empty list.
		Assert.Empty(empty);
		Dictionary<string, int> noDictionary = null;
		// On a null dictionary, ClearOrCreate gives a new one filled from the source.
		Assert.Equal(1, noDictionary.ClearOrCreate(new Dictionary<string, int> { { "a", 1 } })["a"]);

		// Every order comes out of both shuffles, those of a plain shuffle equally often; a skipped index stays put.
		var orders = new List<string>();
		var kept = new HashSet<string>();
		// 60000 shuffles of three items give six orders, about 10000 each.
		for (int i = 0; i < 60000; i++)
		{
			var three = new List<int> { 1, 2, 3 };
			three.Shuffle();
			orders.Add(string.Concat(three));
			var four = new List<int> { 1, 2, 3, 4 };
			four.Shuffle(1);
			// Shuffle(1) leaves index 1 holding 2 while the other three items move, giving 3! = 6
			// orders.
			Assert.Equal(2, four[1]);
			kept.Add(string.Concat(four));
		}
		Assert.Equal(6, orders.Distinct().Count());
		// Each of the six orders must come out between 9500 and 10500 times.
		Assert.All(orders.GroupBy(o => o), order => Assert.InRange(order.Count(), 9500, 10500));
		Assert.Equal(6, kept.Count);
		// A local shuffle moves items, and keeps them all.
		var locals = Enumerable.Range(0, 10).Select(_ => Enumerable.Range(0, 8).ToList()).ToList();
		// Each of ten lists of 0..7 is shuffled locally with 3 and true.
		locals.ForEach(local => local.ShuffleLocally(3, true));
		Assert.All(locals, local => Assert.Equal(Enumerable.Range(0, 8), local.OrderBy(i => i)));
		// At least one list ends up in a new order.
		Assert.Contains(locals, local => !local.SequenceEqual(Enumerable.Range(0, 8)));
	}

	[Fact]
	public void OtherExtensionsAndSmallTypesGiveTheirResults()
	{
		Assert.Equal("Creme brulee", "Crème brûlée".RemoveDiacritics());
		// GetNumbers keeps only the digits, Price shows a whole value without decimals and any
		// other value with two, and the case helpers change only the first letter.
		Assert.Equal(("122", "5", "5.50", "Abc", "aBC"), ("a1b22c".GetNumbers(), GTStringExtensions.Price(5), GTStringExtensions.Price(5.5), "abc".ToFirstUpper(), "ABC".ToFirstLower()));
		// IsBlank is true for spaces and tabs, IsWhiteSpace is false for an empty string, and the
		// comparison trims and ignores case.
		Assert.True(" \t".IsBlank() && !"".IsWhiteSpace() && " Ab ".EqualsTrimmedIgnoreCase("aB"));
		// azAZ09_ keeps letters, digits and underscores; azAZ09 drops the underscore as well.
		Assert.Equal(("ab_c9", "abc9"), ("a-b_c 9!".azAZ09_(), "a-b_c 9!".azAZ09()));

		var d = new Dictionary<string, int>();
		// SetOrAdd replaces, AddUnique leaves an existing key alone, and SetIfContainsKey skips a
		// missing one, so only a=2 remains.
		d.SetOrAdd("a", 1); d.SetOrAdd("a", 2); d.AddUnique("a", 5); d.SetIfContainsKey("b", 3);
		Assert.Equal("{a=2}", d.ToDebugString());
		var nested = new Dictionary<string, Dictionary<int, string>>();
		nested.SetOrAdd2D("k", 1, "x");
		nested.SetOrAdd2D("k", 3, null);
		// A null value still counts as present.
		Assert.True(nested.Contains2D("k", 1) && !nested.Contains2D("k", 2) && nested.Contains2D("k", 3));
		var counts = new Dictionary<string, Dictionary<int, int>>();
		Assert.False(counts.Contains2D("k", 1));
		// Contains2D on a missing outer key adds nothing.
		Assert.Empty(counts);

		// Root objects are siblings in their scene; a root matches another; a copied built-in component stays on its own object
		var first = new GameObject("First root");
		var second = new GameObject("Second root");
		// Roots made one after the other are neighbouring siblings, and the last root has no next
		// sibling.
		Assert.Equal((first, second, (GameObject)null), (second.GetPreviousSibling(), first.GetNextSibling(), second.GetNextSibling()));
		first.transform.localScale = new Vector3(2, 2, 2);
		second.transform.Match(first.transform);
		// Match copies the scale.
		Assert.Equal(new Vector3(2, 2, 2), second.transform.localScale);
		var group = first.AddComponent<CanvasGroup>();
		group.alpha = 0.5f;
		var copy = (CanvasGroup)second.AddComponent(group);
		// The copy holds the alpha and belongs to second.
		Assert.Equal((0.5f, second), (copy.alpha, copy.gameObject));
		UnityEngine.Object.Destroy(first);
		UnityEngine.Object.Destroy(second);

		// Points within 1 of each other merge, 0 with 0.5 and 3 with 3.2, leaving two.
		Assert.Equal(new List<Vector3> { new(0, 0, 0), new(3.2f, 0, 0) }, new List<Vector3> { new(0, 0, 0), new(0.5f, 0, 0), new(3, 0, 0), new(3.2f, 0, 0) }.Merge(1));
		Assert.Equal(new List<Vector2> { new(0, -1), new(2.5f, -0.5f), new(3, 2) }, new List<Vector2> { new(0, 0), new(2, 0), new(2, 2) }.Offset(1));
		var path = new List<Vector2> { new(0, 0), new(2, 0) };
		path.Extend(1);
		// Extend(1) lengthens the path by 1 past each end.
		Assert.Equal(new List<Vector2> { new(-1, 0), new(3, 0) }, path);

		var bounds = new BoundsInt(new Vector3Int(1, 1, 1), new Vector3Int(4, 3, 2));
		// The point is local (1,2,1) in a 4 by 3 by 2 box, giving 1 + 2·4 + 1·12 = 21. x=5 lies
		// past the box's 1..4, so the result is -1.
		Assert.Equal((21, -1), (bounds.IndexOf(new Vector3Int(2, 3, 2)), bounds.IndexOf(new Vector3Int(5, 1, 1))));
		var range = new MinMaxF(2, 6);
		// The length is 6 − 2 = 4, 9 clamps to 6, and 3 lies (3 − 2) / 4 = 0.25 along.
		Assert.Equal((4f, 6f, 0.25f), (range.Length(), range.Clamp(9), range.ClampedPercentage(3)));
	}
}
