/// <summary>
/// An edge between two vertices. The order doesn't matter: (a, b) equals (b, a) and hashes the
/// same, so an edge can be found or removed in a set whichever way round it was made. Vertices are
/// compared by reference.
/// </summary>
public class Edge2
{
    public Vertex2 v1 { get; private set; }
    public Vertex2 v2 { get; private set; }

    public Edge2(Vertex2 v1, Vertex2 v2)
    {
        this.v1 = v1;
        this.v2 = v2;
    }

    public override bool Equals(object obj)
    {
        Edge2 other = obj as Edge2;
        if (other == null) return false;

        return (v1 == other.v1 && v2 == other.v2) || (v1 == other.v2 && v2 == other.v1);
    }

    public override int GetHashCode()
    {
        // Adding is order-free, so both directions hash the same.
        return unchecked(v1.GetHashCode() + v2.GetHashCode());
    }
}
