using UnityEngine;

/// <summary>
/// A Width x Height grid of cells. Every cell is a clone of one prototype that knows its place
/// (GridCell.X, Y) and the grid, so it can find its neighbours.
/// </summary>
public class Grid
{
    private readonly GridCell[,] cells;

    public int Width { get; private set; }
    public int Height { get; private set; }

    public Grid(int width, int height, GridCell prototype)
    {
        Width = width;
        Height = height;
        cells = new GridCell[width, height];
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                cells[x, y] = prototype.Clone(this, x, y);
            }
        }
    }

    public GridCell this[Vector2Int point] => cells[point.x, point.y];
}
