/*
 * Draws the selection overlay for a placement tool. Selected tiles are tinted green or red by
 * validity and extra ghost tiles get their own colour, with an optional translucent copy of a
 * prefab and a price label. SetSelection stores the tiles and rebuilds one mesh from the terrain
 * vertices of each in-bounds tile, and Clear empties it all. Awake creates the mesh and Start
 * fetches the terrain layer, so a selection can only be built once Start has run.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class SelectionMesh : MonoBehaviour
{
    /// <summary>
    /// Swapped onto every renderer of the preview copy, with each renderer's own main texture
    /// carried over.
    /// </summary>
    public Material ghostMaterial;
    [SerializeField]
    private PriceMesh priceObject;
    /// <summary>
    /// Must match the vertex count when assigned to the mesh, so the rebuild adds six colours for
    /// each tile it draws.
    /// </summary>
    private readonly List<Color> colors = new List<Color>();
    private GameObject ghostMesh;
    private readonly List<TileIndex> ghost = new List<TileIndex>();
    /// <summary>
    /// Translucent yellow by default; SetGhostColor changes the hue but always keeps alpha at 0.5.
    /// </summary>
    private Color ghostColor = new Color(1, 1, 0, 0.5f);
    private bool isGood;
    private Mesh mesh;
    private MeshFilter meshFilter;
    private readonly List<TileIndex> selection = new List<TileIndex>();
    private readonly List<int> triangles = new List<int>();
    private readonly List<Vector3> vertices = new List<Vector3>();
    private TerrainLayer terrainLayer;

    public IEnumerable<TileIndex> CurrentSelection
    {
        get
        {
            return selection;
        }
    }

    public bool IsGood
    {
        get
        {
            return isGood;
        }
    }

    public void Clear()
    {
        selection.Clear();
        ghost.Clear();
        vertices.Clear();
        triangles.Clear();
        colors.Clear();
        mesh.Clear();
    }

    public void SetGhost(GameObject prefab)
    {
        if (ghostMesh != null)
        {
            // The previous preview is destroyed first, so at most one exists, and passing null
            // only removes it.
            Destroy(ghostMesh);
            ghostMesh = null;
        }
        if (prefab != null)
        {
            ghostMesh = Instantiate<GameObject>(prefab);
            // As a child it is destroyed along with this object.
            ghostMesh.transform.parent = transform;
            foreach (Renderer renderer in ghostMesh.GetComponentsInChildren<Renderer>())
            {
                Texture texture = renderer.material.mainTexture;
                // The texture is read before the swap so the preview keeps its look under the
                // ghost material.
                renderer.material = ghostMaterial;
                renderer.material.mainTexture = texture;
            }
        }
    }

    public void SetGhostPosition(Vector3 position)
    {
        if (ghostMesh != null)
        {
            // The prefab root must carry a Unit, which positions the preview.
            ghostMesh.GetComponent<Unit>().SetPosition(position);
        }
    }

    public void SetGhostRotation(int rotation)
    {
        if (ghostMesh != null)
        {
            ghostMesh.GetComponent<Unit>().SetRotation(rotation);
        }
    }

    public void SetPrice(string label, float height)
    {
        // A null or empty label hides the price instead of showing blank text.
        if (string.IsNullOrEmpty(label))
        {
            priceObject.Hide();
            return;
        }

        priceObject.SetText(label);
        priceObject.Show(height);
    }

    public void SetPricePosition(Vector3 position)
    {
        // Example: position (3, 0, 7) places the label at (3.5, 0, 7.5).
        priceObject.transform.position = position + new Vector3(0.5f, 0, 0.5f);
    }

    public void SetSelection(IEnumerable<TileIndex> tiles, bool valid, IEnumerable<TileIndex> ghostTiles = null)
    {
        selection.Clear();
        // The tiles are copied, so later changes to the caller's sequences leave the mesh
        // untouched.
        selection.AddRange(tiles);
        ghost.Clear();
        if (ghostTiles != null)
        {
            ghost.AddRange(ghostTiles);
        }
        isGood = valid;
        RebuildVertices();
    }

    void Awake()
    {
        meshFilter = GetComponent<MeshFilter>();
        mesh = new Mesh();
        mesh.name = "SelectionMesh";
        meshFilter.sharedMesh = mesh;
    }

    private bool OutsideBounds(int x, int y)
    {
        // The city is square, so both axes are checked against the single Size.
        return (x < 0 || y < 0 || x >= Game.Instance.City.Size || y >= Game.Instance.City.Size);
    }

    public void SetGhostColor(Color color)
    {
        ghostColor = color;
        ghostColor.a = 0.5f;
    }

    private void RebuildVertices()
    {
        vertices.Clear();
        triangles.Clear();
        colors.Clear();
        Color red = new Color(1, 0, 0, 0.5f);
        Color green = new Color(0, 1, 0, 0.5f);
        foreach (TileIndex selectedTile in selection)
        {
            if (OutsideBounds(selectedTile.X, selectedTile.Y))
            {
                continue;
            }
            terrainLayer.GetVertices(selectedTile, vertices, triangles);
            // Validity covers the whole selection, so every selected tile gets the same colour.
            Color color = IsGood ? green : red;
            // 6 pointsU per face per tile
            colors.Add(color);
            colors.Add(color);
            colors.Add(color);
            colors.Add(color);
            colors.Add(color);
            colors.Add(color);
        }
        foreach (TileIndex ghostTile in ghost)
        {
            if (OutsideBounds(ghostTile.X, ghostTile.Y))
            {
                continue;
            }
            // Ghost tiles already in the selection are skipped so no tile is drawn twice; the
            // check is a linear scan of the selection for each ghost tile.
            bool isContained = false;
            foreach (TileIndex selectedTile in CurrentSelection)
            {
                if (selectedTile.Equals(ghostTile))
                {
                    isContained = true;
                    break;
                }
            }
            if (isContained)
            {
                continue;
            }
            terrainLayer.GetVertices(ghostTile, vertices, triangles);
            // 6 pointsU per face per tile
            colors.Add(ghostColor);
            colors.Add(ghostColor);
            colors.Add(ghostColor);
            colors.Add(ghostColor);
            colors.Add(ghostColor);
            colors.Add(ghostColor);
        }
        // Clearing first keeps a shorter vertex array from being checked against the old triangle
        // indices.
        mesh.Clear();
        mesh.vertices = vertices.ToArray();
        mesh.triangles = triangles.ToArray();
        mesh.colors = colors.ToArray();
    }

    void Start()
    {
        terrainLayer = Game.Instance.City.GetLayer<TerrainLayer>("Terrain");
    }
}
