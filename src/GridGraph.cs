using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A node on every filled tile of a size x size grid, linked to the nodes on its four side
/// neighbours. Tiles outside the grid are ignored.
/// </summary>
public class GridGraph
{
    private readonly List<Node> allNodes = new List<Node>();
    private readonly Node[,] nodes;
    private readonly int size;

    public GridGraph(int size)
    {
        this.size = size;
        this.nodes = new Node[size, size];
    }

    public void Add(int x, int y)
    {
        if (!this.IsInside(x, y) || this.nodes[x, y] != null)
        {
            return;
        }

        var node = new Node(new TileIndex(x, y));
        this.nodes[x, y] = node;
        this.allNodes.Add(node);
        this.Link(node, x + 1, y);
        this.Link(node, x - 1, y);
        this.Link(node, x, y + 1);
        this.Link(node, x, y - 1);
    }

    public void Clear()
    {
        for (var x = 0; x < this.size; x++)
        {
            for (var y = 0; y < this.size; y++)
            {
                this.nodes[x, y] = null;
            }
        }
        this.allNodes.Clear();
    }

    /// <summary>
    /// Every tile reachable from the given tiles, the given ones first; tiles without a node are
    /// left out.
    /// </summary>
    public IEnumerable<TileIndex> GetConnected(IEnumerable<TileIndex> tiles)
    {
        var start = new List<Node>();
        foreach (var tile in tiles)
        {
            var node = this.GetNode(tile.X, tile.Y);
            if (node != null)
            {
                start.Add(node);
            }
        }
        return Pathfinder.GetConnected(start);
    }

    /// <summary>
    /// Null when the tile has no node.
    /// </summary>
    public Node GetNode(int x, int y)
    {
        return this.IsInside(x, y) ? this.nodes[x, y] : null;
    }

    /// <summary>
    /// Tiles from start to end, both included; empty when either has no node or end cannot be
    /// reached.
    /// </summary>
    public List<TileIndex> GetPath(int startX, int startY, int endX, int endY)
    {
        var start = this.GetNode(startX, startY);
        var end = this.GetNode(endX, endY);
        if (start == null || end == null)
        {
            return new List<TileIndex>();
        }
        return Pathfinder.FindPath(start, end);
    }

    /// <summary>
    /// Null when the graph is empty.
    /// </summary>
    public Node GetRandomNode()
    {
        return this.allNodes.Count == 0 ? null : this.allNodes[Random.Range(0, this.allNodes.Count)];
    }

    public bool HasNode(int x, int y)
    {
        return this.GetNode(x, y) != null;
    }

    public void Remove(int x, int y)
    {
        var node = this.GetNode(x, y);
        if (node == null)
        {
            return;
        }

        foreach (var neighbour in node.Neighbours)
        {
            neighbour.Neighbours.Remove(node);
        }
        node.Neighbours.Clear();
        this.nodes[x, y] = null;
        this.allNodes.Remove(node);
    }

    private bool IsInside(int x, int y)
    {
        return x >= 0 && y >= 0 && x < this.size && y < this.size;
    }

    private void Link(Node node, int x, int y)
    {
        var neighbour = this.GetNode(x, y);
        if (neighbour != null)
        {
            node.Neighbours.Add(neighbour);
            neighbour.Neighbours.Add(node);
        }
    }
}
