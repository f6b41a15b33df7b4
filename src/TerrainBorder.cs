/*
 * Builds one mesh of upright quads along the four map edges, one quad a tile on each side. Each
 * quad runs from the edge vertex heights down to a shared bottom at depth steps below zero.
 * Initialize adds any missing MeshFilter and MeshRenderer, makes the mesh and builds it once.
 * After that, SetDirty asks LateUpdate for a rebuild, which waits until Initialize has made the
 * mesh.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The skirt around the map: a wall down from each edge corner of the terrain to its bottom,
/// depth steps below 0.
/// </summary>
public class TerrainBorder : MonoBehaviour
{
    public TerrainLayer terrain;

    private bool isDirty;
    private Mesh mesh;

    public void Initialize()
    {
        var meshFilter = this.GetComponent<MeshFilter>();
        if (meshFilter == null)
        {
            meshFilter = this.gameObject.AddComponent<MeshFilter>();
        }
        if (this.GetComponent<MeshRenderer>() == null)
        {
            this.gameObject.AddComponent<MeshRenderer>();
        }

        this.mesh = new Mesh();
        this.mesh.name = "TerrainBorder";
        meshFilter.sharedMesh = this.mesh;
        this.Rebuild();
    }

    public void SetDirty()
    {
        this.isDirty = true;
    }

    private void AddWall(List<Vector3> vertices, List<int> triangles, int x1, int y1, int x2, int y2)
    {
        var step = this.terrain.stepHeight;
        // With depth 4 and stepHeight 0.5, the bottom sits at y -2.
        var bottom = -this.terrain.depth * step;
        var first = vertices.Count;
        vertices.Add(new Vector3(x1, this.terrain.vertexHeights[x1, y1] * step, y1));
        vertices.Add(new Vector3(x2, this.terrain.vertexHeights[x2, y2] * step, y2));
        vertices.Add(new Vector3(x2, bottom, y2));
        vertices.Add(new Vector3(x1, bottom, y1));
        // Two triangles, 0-1-2 and 0-2-3, cover the quad, so its facing follows the order of the
        // corners passed in.
        triangles.Add(first);
        triangles.Add(first + 1);
        triangles.Add(first + 2);
        triangles.Add(first);
        triangles.Add(first + 2);
        triangles.Add(first + 3);
    }

    private void LateUpdate()
    {
        if (this.isDirty && this.mesh != null)
        {
            this.Rebuild();
        }
    }

    private void Rebuild()
    {
        this.isDirty = false;
        var vertices = new List<Vector3>();
        var triangles = new List<int>();
        var size = this.terrain.City.Size;
        for (var i = 0; i < size; i++)
        {
            // Each side passes its corners in the order that winds all four walls the same way
            // round the map, and vertexHeights must reach index size.
            this.AddWall(vertices, triangles, i + 1, 0, i, 0);
            this.AddWall(vertices, triangles, i, size, i + 1, size);
            this.AddWall(vertices, triangles, 0, i, 0, i + 1);
            this.AddWall(vertices, triangles, size, i + 1, size, i);
        }

        this.mesh.Clear();
        this.mesh.vertices = vertices.ToArray();
        this.mesh.triangles = triangles.ToArray();
    }
}
