/*
 * Represents one A* graph vertex, holding a position, a neighbor set and the per-search fields
 * (state, cameFrom link, g and f scores) that Clear resets.
 */
using System.Collections.Generic;
using UnityEngine;

public class AStarNode
{
	public AStarNode()
	{
		_neighbors = new HashSet<AStarNode>();
		this.Clear();
	}

	public Vector3 position{ get; set; }

	public AStarNodeState state;

	public AStarNode cameFrom;
	public float gScore;
	public float fScore;

	private HashSet<AStarNode> _neighbors;
	public HashSet<AStarNode> neighbors{ get{ return _neighbors; } }

	public void Clear()
	{
		this.cameFrom = null;
		this.gScore = 0.0f;
		this.fScore = 0.0f;
		state = AStarNodeState.Unknown;
	}

	public AStarNode[] ReconstructPath()
	{
		return _ReconstructPath(new List<AStarNode>()).ToArray();
	}

	/// <summary>
	/// Recurses to the start node before adding itself, so the start comes first: with C.cameFrom =
	/// B and B.cameFrom = A, C yields [A, B, C].
	/// </summary>
	private List<AStarNode> _ReconstructPath(List<AStarNode> list)
	{
		if (cameFrom != null)
		{
			cameFrom._ReconstructPath(list);
		}
		
		list.Add(this);

		return list;
	}
}
