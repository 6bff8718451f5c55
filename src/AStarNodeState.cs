/// <summary>
/// Where a node stands in an A* search.
/// </summary>
public enum AStarNodeState
{
    Unknown,
    Open,
    Closed,
}
