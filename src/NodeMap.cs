using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The walkable field as a grid of A* nodes one unit apart inside the stage walls, each joined to
/// its eight neighbours. FindPath searches it around the obstacles and then keeps only the
/// corners, so an open field gives the straight line from start to goal.
/// </summary>
public class NodeMap
{
	const float INTERVAL = 1f;

	private readonly Stage _stage;
	private readonly List<AStarNode> _nodes = new List<AStarNode>();

	public NodeMap(Stage stage)
	{
		_stage = stage;
		var grid = new Dictionary<long, AStarNode>();
		foreach (var point in AIUtil.GridPoints(stage, INTERVAL, 0f, 0f))
		{
			var node = new AStarNode { position = point };
			grid[Key(point)] = node;
			_nodes.Add(node);
		}
		foreach (var node in _nodes)
		{
			for (int dx = -1; dx <= 1; dx++)
				for (int dz = -1; dz <= 1; dz++)
				{
					AStarNode neighbor;
					if ((dx != 0 || dz != 0) && grid.TryGetValue(Key(node.position + new Vector3(dx, 0f, dz) * INTERVAL), out neighbor))
						node.neighbors.Add(neighbor);
				}
		}
	}

	static long Key(Vector3 p)
	{
		return ((long)Mathf.RoundToInt(p.x / INTERVAL) << 32) ^ (uint)Mathf.RoundToInt(p.z / INTERVAL);
	}

	/// <summary>
	/// The path for a body of the radius from start to goal, starting with start and ending with
	/// goal; [start, goal] when the way is open or no way is found.
	/// </summary>
	public Vector3[] FindPath(Vector3 start, Vector3 goal, float radius, Sphere[] obstacles)
	{
		var straight = new[] { start, goal };
		if (IsClear(start, goal, radius, obstacles))
			return straight;

		var walkable = _stage.CalculateFoldWallPoints(radius);
		var open = _nodes.Where(n => _stage.IsInnerPointXZ(n.position, walkable) && !Blocked(n.position, radius, obstacles)).ToList();
		if (open.Count == 0)
			return straight;
		foreach (var node in _nodes) node.Clear();

		var from = open.OrderBy(n => Flat(n.position - start).sqrMagnitude).First();
		var to = open.OrderBy(n => Flat(n.position - goal).sqrMagnitude).First();
		var allowed = new HashSet<AStarNode>(open);

		from.state = AStarNodeState.Open;
		from.fScore = Flat(to.position - from.position).magnitude;
		var frontier = new List<AStarNode> { from };
		while (frontier.Count > 0)
		{
			var current = frontier.OrderBy(n => n.fScore).First();
			if (current == to)
				return Corners(start, current.ReconstructPath().Select(n => n.position), goal, radius, obstacles);
			frontier.Remove(current);
			current.state = AStarNodeState.Closed;
			foreach (var next in current.neighbors)
			{
				if (!allowed.Contains(next) || next.state == AStarNodeState.Closed)
					continue;
				var g = current.gScore + Flat(next.position - current.position).magnitude;
				if (next.state == AStarNodeState.Open && g >= next.gScore)
					continue;
				next.cameFrom = current;
				next.gScore = g;
				next.fScore = g + Flat(to.position - next.position).magnitude;
				if (next.state != AStarNodeState.Open)
				{
					next.state = AStarNodeState.Open;
					frontier.Add(next);
				}
			}
		}
		return straight;
	}

	/// <summary>
	/// Drops every point that the previous kept point can see past, leaving the corners.
	/// </summary>
	Vector3[] Corners(Vector3 start, IEnumerable<Vector3> nodes, Vector3 goal, float radius, Sphere[] obstacles)
	{
		var points = new List<Vector3> { start };
		points.AddRange(nodes.Select(p => new Vector3(p.x, start.y, p.z)));
		points.Add(goal);
		var result = new List<Vector3> { start };
		for (int i = 1; i < points.Count - 1; i++)
		{
			if (!IsClear(result.Last(), points[i + 1], radius, obstacles))
				result.Add(points[i]);
		}
		result.Add(goal);
		return result.ToArray();
	}

	static bool Blocked(Vector3 point, float radius, Sphere[] obstacles)
	{
		return obstacles.Any(o => Flat(o.center - point).magnitude < o.radius + radius);
	}

	/// <summary>
	/// Whether a body of the radius moves from a to b without touching an obstacle.
	/// </summary>
	static bool IsClear(Vector3 a, Vector3 b, float radius, Sphere[] obstacles)
	{
		var segment = Flat(b - a);
		foreach (var o in obstacles)
		{
			var offset = Flat(o.center - a);
			var t = segment.sqrMagnitude > 0f ? Mathf.Clamp01(Vector3.Dot(offset, segment) / segment.sqrMagnitude) : 0f;
			if ((offset - segment * t).magnitude < o.radius + radius)
				return false;
		}
		return true;
	}

	static Vector3 Flat(Vector3 v)
	{
		return new Vector3(v.x, 0f, v.z);
	}
}
