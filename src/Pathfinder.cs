/*
 * Graph searches over Node neighbours. Traverse visits each reachable node once, breadth-first.
 * FindPath is an A* search ranked by distance travelled plus straight-line distance to the goal,
 * and returns the tiles from start to destination or an empty list. GetConnected collects every
 * tile reachable from a set of seed nodes. Paths are immutable linked lists that share their
 * earlier steps, and PriorityQueue serves the lowest priority first.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Pathfinder
{
    /// <summary>
    /// Each Path holds only its last step and a link to the path before it, so branching allocates
    /// one object and shares the prefix; enumeration runs from the last step back to the start.
    /// </summary>
    private class Path : IEnumerable<Node>
    {
        private readonly Path previousSteps;

        public Path(Node start) : this(start, null, 0) { }

        private Path(Node lastStep, Path previousSteps, float totalCost)
        {
            LastStep = lastStep;
            this.previousSteps = previousSteps;
            TotalCost = totalCost;
        }

        public Node LastStep { get; private set; }
        public float TotalCost { get; private set; }

        public Path AddStep(Node step, float stepCost)
        {
            return new Path(step, this, TotalCost + stepCost);
        }

        public IEnumerator<Node> GetEnumerator()
        {
            Path current = this;
            while (current != null)
            {
                yield return current.LastStep;
                current = current.previousSteps;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }

    public static void Traverse(Node start, System.Action<Node> action)
    {
        HashSet<Node> closed = new HashSet<Node>();
        Queue<Node> notVisited = new Queue<Node>();
        notVisited.Enqueue(start);
        while (notVisited.Count > 0)
        {
            Node node = notVisited.Dequeue();
            // A node can be queued more than once before it is visited, and the failed Add drops
            // the repeats so the action runs once per node.
            if (!closed.Add(node)) continue;
            action(node);
            for (int i = 0; i < node.Neighbours.Count; i++)
            {
                Node neighbour = node.Neighbours[i];
                if (!closed.Contains(neighbour))
                {
                    notVisited.Enqueue(neighbour);
                }
            }
        }
    }

    public static List<TileIndex> FindPath(Node start, Node destination)
    {
        HashSet<Node> closed = new HashSet<Node>();
        PriorityQueue<double, Path> open = new PriorityQueue<double, Path>();
        open.Enqueue(0, new Path(start));

        while (!open.IsEmpty)
        {
            Path path = open.Dequeue();

            // A node may be queued under several paths, so only its first, lowest-scored arrival
            // is expanded and later ones are discarded.
            if (closed.Contains(path.LastStep)) continue;
            // The path enumerates from last step to first, so Reverse yields the route from start
            // to destination.
            if (path.LastStep.Equals(destination)) return path.Reverse().Select(p => p.Tile).ToList();
            closed.Add(path.LastStep);

            foreach (Node node in path.LastStep.Neighbours)
            {
                Path newPath = path.AddStep(node, Vector2.Distance(path.LastStep.Position, node.Position));
                // Priority is the cost so far plus the straight-line distance left; for example 3
                // travelled and 4 remaining gives 7.
                open.Enqueue(newPath.TotalCost + Vector2.Distance(node.Position, destination.Position), newPath);
            }
        }

        // Returned when the destination cannot be reached from start.
        return new List<TileIndex>();
    }

    public static IEnumerable<TileIndex> GetConnected(IEnumerable<Node> inputNodes)
    {
        HashSet<Node> closed = new HashSet<Node>();
        Queue<Node> notVisited = new Queue<Node>();
        List<TileIndex> indices = new List<TileIndex>();
        foreach (Node inputNode in inputNodes)
        {
            notVisited.Enqueue(inputNode);
            // Unlike Traverse, nodes are marked closed when queued, so each tile appears once in
            // the result, with the seeds first.
            closed.Add(inputNode);
            indices.Add(inputNode.Tile);
        }
        while (notVisited.Count > 0)
        {
            Node node = notVisited.Dequeue();
            for (int i = 0; i < node.Neighbours.Count; i++)
            {
                Node neighbour = node.Neighbours[i];
                if (!closed.Contains(neighbour))
                {
                    notVisited.Enqueue(neighbour);
                    closed.Add(neighbour);
                    indices.Add(neighbour.Tile);
                }
            }
        }

        return indices;
    }
}

/// <summary>
/// A sorted dictionary of FIFO buckets: equal priorities come out in insertion order, and Dequeue
/// on an empty queue throws from First(), so callers check IsEmpty first.
/// </summary>
public class PriorityQueue<TPriority, TValue>
{
    private readonly SortedDictionary<TPriority, Queue<TValue>> sortedDictionary =
        new SortedDictionary<TPriority, Queue<TValue>>();

    public PriorityQueue() {}

    public bool IsEmpty
    {
        get { return !sortedDictionary.Any(); }
    }

    public TValue Dequeue()
    {
        var pair = sortedDictionary.First();
        var v = pair.Value.Dequeue();
        if (pair.Value.Count == 0) // nothing left of the top priority.
            sortedDictionary.Remove(pair.Key);
        return v;
    }

    public void Enqueue(TPriority priority, TValue value)
    {
        Queue<TValue> q;
        if (!sortedDictionary.TryGetValue(priority, out q))
        {
            q = new Queue<TValue>();
            sortedDictionary.Add(priority, q);
        }
        q.Enqueue(value);
    }
}
