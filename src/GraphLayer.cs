/*
 * Keeps a grid of tiles that carry a network piece, mirrored in an auto-tiler that picks each
 * tile's piece shape and in a grid graph used for connectivity and paths. Edits update the flag
 * matrix, the tiler and the graph together and mark the tile and its four neighbours dirty.
 * LateUpdate then rebuilds those tiles' spawned GameObjects once per frame and raises OnChanged at
 * most once. Visibility follows the underground view through hideUnderground and hideAboveground,
 * and the flag matrix is what gets saved and loaded.
 */
#region Using Directives

using System;
using System.Collections.Generic;

using UnityEngine;

#endregion

public class GraphLayer : CityLayer
{
    public bool hideAboveground;

    public bool hideUnderground;

    /// <summary>
    /// Indexed by the auto-tiler value of a tile; Rebuild spawns prefabs[value] at that tile.
    /// </summary>
    public GameObject[] prefabs;

    /// <summary>
    /// Spawned object per tile, or null; this layer destroys them on rebuild or Clear.
    /// </summary>
    public GameObject[,] tiles;

    /// <summary>
    /// Tiles whose objects must be rebuilt in the next LateUpdate; may hold indices one step
    /// outside the map.
    /// </summary>
    private readonly HashSet<TileIndex> dirtyTiles =
        new HashSet<TileIndex>();

    private AutoTiler autoTiler;

    private GridGraph gridGraph;

    private bool isUnderground;

    [SerializeField]
    private int maintenance;

    /// <summary>
    /// Set by edits so that OnChanged is raised once in LateUpdate, turning many edits in a frame
    /// into one event.
    /// </summary>
    private bool needsCallback;

    /// <summary>
    /// Number of flagged tiles; AddPrefab and RemovePrefab change it only when a flag actually
    /// flips.
    /// </summary>
    private int prefabCount;

    private TerrainLayer terrainLayer;

    /// <summary>
    /// 1 where the tile carries its own prefab, 0 otherwise; this matrix is the saved state.
    /// </summary>
    private int[,] tilesWithPrefab;

    public event Action OnChanged;

    #region Properties

    /// <summary>
    /// Example: 12 prefab tiles with maintenance 5 cost 60.
    /// </summary>
    public int MaintenanceCost
    {
        get { return this.prefabCount * this.maintenance; }
    }

    #endregion

    #region Public Methods and Operators

    /// <summary>
    /// Tiles already flagged are ignored, so a repeated add neither double-counts nor triggers a
    /// rebuild.
    /// </summary>
    public void AddPrefab(TileIndex index)
    {
        if (this.tilesWithPrefab[index.X, index.Y] == 1)
        {
            return;
        }

        this.tilesWithPrefab[index.X, index.Y] = 1;
        this.autoTiler.Fill(index.X, index.Y);
        this.gridGraph.Add(index.X, index.Y);
        this.prefabCount++;
        this.MarkDirty(index);
    }

    /// <summary>
    /// Fills the tiler and graph for a width × depth block starting at (unitX, unitY) without
    /// setting prefab flags or the count. Rebuild only spawns where a flag is set, so the block
    /// joins the network without objects of its own. There is no bounds check, so the block must
    /// lie within the map.
    /// </summary>
    public void AddRegion(int unitX, int unitY, int width, int depth)
    {
        for (var x = unitX; x < unitX + width; x++)
        {
            for (var y = unitY; y < unitY + depth; y++)
            {
                this.autoTiler.Fill(x, y);
                this.gridGraph.Add(x, y);
                this.MarkDirty(new TileIndex(x, y));
            }
        }

        this.needsCallback = true;
    }

    /// <summary>
    /// Empties the tiler and graph and destroys every spawned object; the prefab flags and
    /// prefabCount are left as they are.
    /// </summary>
    public void Clear()
    {
        this.autoTiler.Clear();
        this.gridGraph.Clear();

        for (var y = 0; y < this.City.Size; y++)
        {
            for (var x = 0; x < this.City.Size; x++)
            {
                if (this.tiles[x, y] != null)
                {
                    Destroy(this.tiles[x, y]);
                    this.tiles[x, y] = null;
                    this.dirtyTiles.Add(new TileIndex(x, y));
                }
            }
        }
    }

    /// <summary>
    /// Returns false without changing anything when the current view hides this layer. Otherwise it
    /// returns true if any tile lost its prefab and, when deleted is not null, appends each such
    /// tile to it.
    /// </summary>
    public override bool ClearTiles(
        IEnumerable<TileIndex> tiles,
        bool deliberate,
        List<TileIndex> deleted)
    {
        if (this.isUnderground && this.hideUnderground)
        {
            return false;
        }

        if (!this.isUnderground && this.hideAboveground)
        {
            return false;
        }

        var anyChange = false;
        foreach (var tile in tiles)
        {
            if (this.RemovePrefab(tile, deliberate))
            {
                anyChange = true;
                if (deleted != null)
                {
                    deleted.Add(tile);
                }
            }
        }

        return anyChange;
    }

    public IEnumerable<TileIndex> GetConnected(IEnumerable<TileIndex> tiles)
    {
        return this.gridGraph.GetConnected(tiles);
    }

    public Node GetNode(TileIndex tile)
    {
        return this.gridGraph.GetNode(tile.X, tile.Y);
    }

    public List<TileIndex> GetPath(TileIndex start, TileIndex end)
    {
        return this.gridGraph.GetPath(start.X, start.Y, end.X, end.Y);
    }

    public Node GetRandomNode()
    {
        return this.gridGraph.GetRandomNode();
    }

    public bool HasNode(int x, int y)
    {
        return this.gridGraph.HasNode(x, y);
    }

    public bool HasPrefab(TileIndex tileIndex)
    {
        return this.tilesWithPrefab[tileIndex.X, tileIndex.Y] == 1;
    }

    /// <summary>
    /// Allocates all per-tile state at City.Size. If save data is given, it re-adds a prefab for
    /// each cell equal to 1 in the stored matrix. Any exception while loading is only logged, and
    /// the layer keeps whatever was added up to that point.
    /// </summary>
    public override void InitializeLayer(City city, Dictionary<string, object> data)
    {
        base.InitializeLayer(city, data);

        this.terrainLayer = city.GetLayer<TerrainLayer>("Terrain");
        this.autoTiler = new AutoTiler(this.City.Size);
        this.gridGraph = new GridGraph(this.City.Size);
        this.tilesWithPrefab = new int[this.City.Size, this.City.Size];
        this.tiles = new GameObject[this.City.Size, this.City.Size];

        if (data != null)
        {
            try
            {
                this.Clear();
                var tiles = SerializationHelper.GetString(data, "Tiles", string.Empty);
                if (!string.IsNullOrEmpty(tiles))
                {
                    var matrix = SerializationHelper.DeserializeIntMatrix(tiles);
                    for (var y = 0; y < this.City.Size; y++)
                    {
                        for (var x = 0; x < this.City.Size; x++)
                        {
                            if (matrix[x, y] == 1)
                            {
                                this.AddPrefab(new TileIndex(x, y));
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
        }
    }

    public override bool IsOccupied(TileIndex tile)
    {
        return this.HasPrefab(tile);
    }

    /// <summary>
    /// Returns false for tiles without a flag, so ClearTiles reports only real removals.
    /// </summary>
    public bool RemovePrefab(TileIndex index, bool isBulldozer = true)
    {
        if (this.tilesWithPrefab[index.X, index.Y] == 0)
        {
            return false;
        }

        this.tilesWithPrefab[index.X, index.Y] = 0;
        this.autoTiler.Unfill(index.X, index.Y);
        this.gridGraph.Remove(index.X, index.Y);
        this.prefabCount--;
        this.MarkDirty(index);
        return true;
    }

    /// <summary>
    /// Undoes AddRegion over the block but skips tiles that carry their own prefab, so those stay
    /// in the tiler and graph.
    /// </summary>
    public void RemoveRegion(int unitX, int unitY, int width, int depth)
    {
        for (var x = unitX; x < unitX + width; x++)
        {
            for (var y = unitY; y < unitY + depth; y++)
            {
                if (this.tilesWithPrefab[x, y] == 0)
                {
                    this.autoTiler.Unfill(x, y);
                    this.gridGraph.Remove(x, y);
                    this.MarkDirty(new TileIndex(x, y));
                }
            }
        }

        this.needsCallback = true;
    }

    public override Dictionary<string, object> SaveLayer()
    {
        var data = new Dictionary<string, object>
        {
            { "Tiles", SerializationHelper.SerializeIntMatrix(this.tilesWithPrefab) }
        };
        return data;
    }

    /// <summary>
    /// Only objects that already exist are updated here; objects spawned later get the same rule in
    /// Rebuild.
    /// </summary>
    public override void ShowUnderground(bool value)
    {
        this.isUnderground = value;
        if (this.hideUnderground)
        {
            foreach (var go in this.tiles)
            {
                if (go != null)
                {
                    // With hideUnderground set, objects show only in the above-ground view.
                    this.UpdateVisibility(go, !this.isUnderground);
                }
            }
        }

        if (this.hideAboveground)
        {
            foreach (var go in this.tiles)
            {
                if (go != null)
                {
                    // With hideAboveground set, objects show only in the underground view.
                    this.UpdateVisibility(go, this.isUnderground);
                }
            }
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Runs after all Update calls, so every edit made during the frame is rebuilt together.
    /// </summary>
    private void LateUpdate()
    {
        if (this.dirtyTiles.Count > 0)
        {
            this.Rebuild();
            // Cleared only after Rebuild, because Rebuild iterates over this set.
            this.dirtyTiles.Clear();
        }

        if (this.needsCallback)
        {
            if (this.OnChanged != null)
            {
                this.OnChanged();
            }

            this.needsCallback = false;
        }
    }

    /// <summary>
    /// Neighbours are included because a tile's auto-tile shape depends on them; indices outside
    /// the map are skipped in Rebuild.
    /// </summary>
    private void MarkDirty(TileIndex index)
    {
        this.dirtyTiles.Add(new TileIndex(index.X, index.Y));
        this.dirtyTiles.Add(new TileIndex(index.X + 1, index.Y));
        this.dirtyTiles.Add(new TileIndex(index.X - 1, index.Y));
        this.dirtyTiles.Add(new TileIndex(index.X, index.Y + 1));
        this.dirtyTiles.Add(new TileIndex(index.X, index.Y - 1));
        this.needsCallback = true;
    }

    private void Rebuild()
    {
        foreach (var change in this.dirtyTiles)
        {
            if (this.City.IsOutsideBounds(new TileIndex(change.X, change.Y)))
            {
                continue;
            }

            // A negative value means the tiler gives no shape, so no object is spawned.
            var value = this.autoTiler.GetValue(change.X, change.Y);
            if (this.tiles[change.X, change.Y] != null)
            {
                Destroy(this.tiles[change.X, change.Y]);
                this.tiles[change.X, change.Y] = null;
            }

            if (this.HasPrefab(change) && value >= 0)
            {
                // Placed at the tile's lowest terrain height, so the piece sits on the ground
                // before the slope is applied.
                var height = this.terrainLayer.GetMinHeight(change);
                var go = (GameObject)Instantiate(
                    this.prefabs[value],
                    new Vector3(change.X, height, change.Y),
                    Quaternion.identity);

                go.transform.parent = this.transform;
                this.tiles[change.X, change.Y] = go;

                // Apply slope:
                float slopeX;
                float slopeY;
                // Bends each child mesh to follow the terrain slope reported for this tile.
                if (this.terrainLayer.IsSlope(change, 2, out slopeX, out slopeY))
                {
                    foreach (var meshFilter in go.GetComponentsInChildren<MeshFilter>())
                    {
                        SlopeGenerator.Apply(meshFilter, slopeX, slopeY);
                    }
                }

                // Newly spawned objects are hidden at once if the current view hides this layer.
                if (this.hideUnderground && this.isUnderground)
                {
                    this.UpdateVisibility(go, false);
                }

                if (this.hideAboveground && !this.isUnderground)
                {
                    this.UpdateVisibility(go, false);
                }
            }
        }
    }

    private void UpdateVisibility(GameObject go, bool value)
    {
        var renderers = go.GetComponentsInChildren<Renderer>();
        foreach (var renderer in renderers)
        {
            renderer.enabled = value;
        }
    }

    /// <summary>
    /// Raw tiler value for a tile, the same value Rebuild uses to pick a prefab.
    /// </summary>
    public int GetAutoTile(TileIndex tile)
    {
        return autoTiler.GetValue(tile.X, tile.Y);
    }

    #endregion
}
