/*
 * Abstract cell that knows its grid and integer coordinates. Neighbour lookups wrap around both
 * edges of the grid, and Clone has a subclass copy itself before binding the copy to a grid and
 * position.
 */
using UnityEngine;

public abstract class GridCell {
    private Grid grid;
    private int x;
    private int y;

    public int X { get => x; }
    public int Y { get => y; }
    public Vector2 Vector { get => new Vector2(x, y); }
    public Vector2Int Point { get => new Vector2Int(x, y); }

    /// <summary>
    /// Adding Width before the modulo keeps the index non-negative: at x = 0 with width 5, (0 - 1 +
    /// 5) % 5 = 4, the last column.
    /// </summary>
    public GridCell GetLeft() => grid[new Vector2Int((x- 1 + grid.Width) % grid.Width, y)];
    public GridCell GetRight() => grid[new Vector2Int((x + 1) % grid.Width, y)];
    public GridCell GetTop() => grid[new Vector2Int(x, (y + 1) % grid.Height)];
    public GridCell GetBottom() => grid[new Vector2Int(x, (y - 1 + grid.Height) % grid.Height)];

    protected abstract GridCell clone();
    public GridCell Clone(Grid grid, int x, int y) {
        GridCell gridCell = clone();
        gridCell.grid = grid;
        gridCell.x = x;
        gridCell.y = y;
        return gridCell;
    }
}
