using System.Collections.Generic;

/// <summary>
/// Carves a perfect maze by a depth-first walk: every cell at odd coordinates is open and joined to
/// the others through the even cells between them; the border stays closed.
/// </summary>
public class MazeGenerator
{
    public bool[,] GenerateMaze(int width, int height)
    {
        var maze = new bool[width, height];
        var path = new Stack<(int x, int y)>();
        maze[1, 1] = true;
        path.Push((1, 1));

        while (path.Count > 0)
        {
            var (x, y) = path.Peek();
            var next = new List<(int x, int y)>();
            foreach (var (dx, dy) in new[] { (2, 0), (-2, 0), (0, 2), (0, -2) })
            {
                if (0 < x + dx && x + dx < width - 1 && 0 < y + dy && y + dy < height - 1 && !maze[x + dx, y + dy])
                {
                    next.Add((x + dx, y + dy));
                }
            }

            if (next.Count == 0)
            {
                path.Pop();
                continue;
            }

            var (nx, ny) = next[global.R(next.Count)];
            maze[(x + nx) / 2, (y + ny) / 2] = true;
            maze[nx, ny] = true;
            path.Push((nx, ny));
        }

        return maze;
    }
}
