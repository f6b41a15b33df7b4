using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The terrain surface of ChunkSize x ChunkSize tiles: two triangles a tile, six vertices each,
/// coloured from the terrain's colour grid. Its MeshCollider is what the player's clicks hit.
/// </summary>
public class TerrainChunk : MonoBehaviour
{
    private int chunkX;
    private int chunkY;
    private bool isDirty;
    private Mesh mesh;
    private MeshCollider meshCollider;
    private MeshRenderer meshRenderer;
    private TerrainLayer terrain;

    /// <summary>
    /// The chunk is built at once, so the terrain can be clicked from the first frame; it lies at
    /// the parent's origin, in the terrain's tile coordinates.
    /// </summary>
    public static TerrainChunk Create(Transform parent, TerrainLayer terrain, int chunkX, int chunkY)
    {
        var go = new GameObject("TerrainChunk " + chunkX + "," + chunkY);
        go.layer = terrain.gameObject.layer;
        go.transform.SetParent(parent != null ? parent : terrain.transform, false);
        go.transform.localPosition = Vector3.zero;

        var chunk = go.AddComponent<TerrainChunk>();
        chunk.terrain = terrain;
        chunk.chunkX = chunkX;
        chunk.chunkY = chunkY;
        chunk.mesh = new Mesh();
        chunk.mesh.name = go.name;
        go.AddComponent<MeshFilter>().sharedMesh = chunk.mesh;
        chunk.meshRenderer = go.AddComponent<MeshRenderer>();
        chunk.meshRenderer.sharedMaterial = terrain.terrainMaterial;
        chunk.meshCollider = go.AddComponent<MeshCollider>();
        chunk.Rebuild();
        return chunk;
    }

    /// <summary>
    /// Corners run (X,Y), (X,Y+1), (X+1,Y+1), then (X,Y), (X+1,Y+1), (X+1,Y), at the corner
    /// heights; the triangles index the six new vertices.
    /// </summary>
    public void GetVertices(TileIndex tile, List<Vector3> outputVertices, List<int> outputTriangles)
    {
        var first = outputVertices.Count;
        var heights = this.terrain.vertexHeights;
        var step = this.terrain.stepHeight;
        var x = tile.X;
        var y = tile.Y;
        outputVertices.Add(new Vector3(x, heights[x, y] * step, y));
        outputVertices.Add(new Vector3(x, heights[x, y + 1] * step, y + 1));
        outputVertices.Add(new Vector3(x + 1, heights[x + 1, y + 1] * step, y + 1));
        outputVertices.Add(new Vector3(x, heights[x, y] * step, y));
        outputVertices.Add(new Vector3(x + 1, heights[x + 1, y + 1] * step, y + 1));
        outputVertices.Add(new Vector3(x + 1, heights[x + 1, y] * step, y));
        for (var i = 0; i < 6; i++)
        {
            outputTriangles.Add(first + i);
        }
    }

    public void SetDirty()
    {
        this.isDirty = true;
    }

    public void ShowUnderground(bool value)
    {
        this.meshRenderer.sharedMaterial = value ? this.terrain.undergroundMaterial : this.terrain.terrainMaterial;
    }

    private void LateUpdate()
    {
        if (this.isDirty)
        {
            this.Rebuild();
        }
    }

    private void Rebuild()
    {
        this.isDirty = false;
        var vertices = new List<Vector3>();
        var triangles = new List<int>();
        var colors = new List<Color>();
        var size = this.terrain.ChunkSize;
        for (var x = this.chunkX * size; x < (this.chunkX + 1) * size; x++)
        {
            for (var y = this.chunkY * size; y < (this.chunkY + 1) * size; y++)
            {
                this.GetVertices(new TileIndex(x, y), vertices, triangles);
                var c0 = this.terrain.GetColor(x, y, 0);
                var c1 = this.terrain.GetColor(x, y, 1);
                var c2 = this.terrain.GetColor(x, y, 2);
                var c3 = this.terrain.GetColor(x, y, 3);
                colors.Add(c0);
                colors.Add(c1);
                colors.Add(c3);
                colors.Add(c0);
                colors.Add(c3);
                colors.Add(c2);
            }
        }

        this.mesh.Clear();
        this.mesh.vertices = vertices.ToArray();
        this.mesh.triangles = triangles.ToArray();
        this.mesh.colors = colors.ToArray();
        this.mesh.RecalculateBounds();
        this.meshCollider.sharedMesh = this.mesh;
    }
}
