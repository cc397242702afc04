using UnityEngine;

public abstract class GridCell {
    private Grid g;
    private int x;
    private int y;

    public int X { get => x; }
    public int Y { get => y; }
    public Vector2 Vector { get => new Vector2(x, y); }
    public Vector2Int Point { get => new Vector2Int(x, y); }

    /// <summary>
    /// Adding Width before the modulo keeps x - 1 non-negative, so x = 0 wraps to Width - 1; the
    /// other three getters wrap the same way.
    /// </summary>
    public GridCell GetLeft() => g[new Vector2Int((x- 1 + g.Width) % g.Width, y)];
    public GridCell GetRight() => g[new Vector2Int((x + 1) % g.Width, y)];
    public GridCell GetTop() => g[new Vector2Int(x, (y + 1) % g.Height)];
    public GridCell GetBottom() => g[new Vector2Int(x, (y - 1 + g.Height) % g.Height)];

    protected abstract GridCell clone();
    public GridCell Clone(Grid g, int x, int y) {
        GridCell gridCell = clone();
        gridCell.g = g;
        gridCell.x = x;
        gridCell.y = y;
        return gridCell;
    }
}
