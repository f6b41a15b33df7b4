/*
 * Builds one chunk's overlay mesh from the terrain's own tile vertices, raised by Lift so it sits
 * just over the ground. Each vertex's x and z are spread across the whole city to give texture
 * coordinates. Create sets the object up with the terrain's overlay material and its renderer off.
 * SetDirty only marks the chunk, and the next LateUpdate rebuilds the mesh once, however many
 * SetDirty calls came that frame.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A copy of a terrain chunk's surface, lifted a little, that shows the current overlay texture
/// (one texel a tile). The terrain turns its renderer on and off; the mesh is built in the
/// LateUpdate after SetDirty.
/// </summary>
public class OverlayChunk : MonoBehaviour
{
    private const float Lift = 0.02f;

    private int chunkX;
    private int chunkY;
    private bool isDirty;
    private Mesh mesh;
    private TerrainLayer terrain;

    public static OverlayChunk Create(Transform parent, TerrainLayer terrain, int chunkX, int chunkY)
    {
        var go = new GameObject("OverlayChunk " + chunkX + "," + chunkY);
        // With no parent given, the chunk hangs under the terrain's transform.
        go.transform.SetParent(parent != null ? parent : terrain.transform, false);
        go.transform.localPosition = Vector3.zero;

        var chunk = go.AddComponent<OverlayChunk>();
        chunk.terrain = terrain;
        chunk.chunkX = chunkX;
        chunk.chunkY = chunkY;
        chunk.mesh = new Mesh();
        chunk.mesh.name = go.name;
        go.AddComponent<MeshFilter>().sharedMesh = chunk.mesh;
        var meshRenderer = go.AddComponent<MeshRenderer>();
        meshRenderer.sharedMaterial = terrain.overlayMaterial;
        meshRenderer.enabled = false;
        return chunk;
    }

    public void SetDirty()
    {
        this.isDirty = true;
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
        var uvs = new List<Vector2>();
        var size = this.terrain.ChunkSize;
        var citySize = (float)this.terrain.City.Size;
        // Walks the chunk's block of tiles: with size 16, chunk (1,2) covers x 16 to 31 and y 32
        // to 47.
        for (var x = this.chunkX * size; x < (this.chunkX + 1) * size; x++)
        {
            for (var y = this.chunkY * size; y < (this.chunkY + 1) * size; y++)
            {
                // GetVertices appends to the shared lists, so first marks where this tile's
                // vertices start, and only those are lifted and given UVs.
                var first = vertices.Count;
                this.terrain.GetVertices(new TileIndex(x, y), vertices, triangles);
                for (var i = first; i < vertices.Count; i++)
                {
                    var vertex = vertices[i];
                    vertices[i] = new Vector3(vertex.x, vertex.y + Lift, vertex.z);
                    // UVs come from the unlifted vertex: on a 64-tile city, x 32 gives u 0.5.
                    uvs.Add(new Vector2(vertex.x / citySize, vertex.z / citySize));
                }
            }
        }

        this.mesh.Clear();
        this.mesh.vertices = vertices.ToArray();
        this.mesh.triangles = triangles.ToArray();
        this.mesh.uv = uvs.ToArray();
    }
}
