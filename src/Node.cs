using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A tile of a network graph; Position is the tile as a point, for path costs.
/// </summary>
public class Node
{
    private readonly List<Node> neighbours = new List<Node>();

    public Node(TileIndex tile)
    {
        this.Tile = tile;
        this.Position = new Vector2(tile.X, tile.Y);
    }

    public List<Node> Neighbours
    {
        get { return this.neighbours; }
    }

    public Vector2 Position { get; private set; }

    public TileIndex Tile { get; private set; }
}
