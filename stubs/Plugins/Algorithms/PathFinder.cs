// Stand-in for the path-finder library (Algorithms: Point, PathFinderNode, PathFinderFast):
// a small A* over a byte grid (0 = blocked, any other value = walkable), written from the
// calls in MapManager and the computer players.
using System.Collections.Generic;

namespace Algorithms
{
	public struct Point
	{
		public int X { get; set; }
		public int Y { get; set; }

		public Point(int x, int y) { X = x; Y = y; }

		public static bool operator ==(Point a, Point b) { return a.X == b.X && a.Y == b.Y; }
		public static bool operator !=(Point a, Point b) { return !(a == b); }
		public override bool Equals(object obj) { return obj is Point && (Point)obj == this; }
		public override int GetHashCode() { return X * 397 ^ Y; }
		public override string ToString() { return "(" + X + "," + Y + ")"; }
	}

	public struct PathFinderNode
	{
		public int F, G, H;
		public int X, Y;
		public int PX, PY;
	}

	public class PathFinderFast
	{
		static readonly int[,] s_kDirs = { { 1, 0 }, { -1, 0 }, { 0, 1 }, { 0, -1 }, { 1, 1 }, { 1, -1 }, { -1, 1 }, { -1, -1 } };
		private byte[,] m_kGrid;

		/// <summary>
		/// Takes a grid of any size with no check here, while the PathFinderFast library throws
		/// unless both sides of the grid are powers of two.
		/// </summary>
		public PathFinderFast(byte[,] grid) { m_kGrid = grid; }

		private bool Free(int x, int y)
		{
			return x >= 0 && y >= 0 && x < m_kGrid.GetLength(0) && y < m_kGrid.GetLength(1) && m_kGrid[x, y] != 0;
		}

		/// <summary>
		/// 8-way search, no corner cutting. Returns the nodes from end back to start (the caller
		/// reverses them), or null when the end can't be reached.
		/// </summary>
		public List<PathFinderNode> FindPath(Point start, Point end)
		{
			if (!Free(end.X, end.Y))
				return null;

			var closed = new Dictionary<Point, PathFinderNode>();
			var open = new Dictionary<Point, PathFinderNode>();
			var queue = new PriorityQueue<Point, int>();
			var first = new PathFinderNode { X = start.X, Y = start.Y, PX = start.X, PY = start.Y, H = Heuristic(start, end) };
			first.F = first.H;
			open[start] = first;
			queue.Enqueue(start, first.F);

			while (queue.Count > 0)
			{
				Point p = queue.Dequeue();
				PathFinderNode node;
				if (!open.TryGetValue(p, out node))
					continue;
				open.Remove(p);
				closed[p] = node;

				if (p == end)
				{
					var path = new List<PathFinderNode>();
					while (true)
					{
						path.Add(node);
						if (node.X == start.X && node.Y == start.Y)
							return path;
						node = closed[new Point(node.PX, node.PY)];
					}
				}

				for (int i = 0; i < 8; i++)
				{
					int dx = s_kDirs[i, 0], dy = s_kDirs[i, 1];
					var np = new Point(p.X + dx, p.Y + dy);
					if (!Free(np.X, np.Y) || closed.ContainsKey(np))
						continue;
					if (dx != 0 && dy != 0 && (!Free(p.X + dx, p.Y) || !Free(p.X, p.Y + dy)))
						continue;

					int g = node.G + (dx != 0 && dy != 0 ? 14 : 10) * m_kGrid[np.X, np.Y];
					PathFinderNode old;
					if (open.TryGetValue(np, out old) && old.G <= g)
						continue;

					var next = new PathFinderNode { X = np.X, Y = np.Y, PX = p.X, PY = p.Y, G = g, H = Heuristic(np, end) };
					next.F = next.G + next.H;
					open[np] = next;
					queue.Enqueue(np, next.F);
				}
			}
			return null;
		}

		private static int Heuristic(Point a, Point b)
		{
			int dx = System.Math.Abs(a.X - b.X), dy = System.Math.Abs(a.Y - b.Y);
			return 10 * System.Math.Max(dx, dy) + 4 * System.Math.Min(dx, dy);
		}
	}
}
