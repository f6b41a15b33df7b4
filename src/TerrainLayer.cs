/*
 * Holds the city terrain as a grid of integer vertex heights with one more vertex than tiles on
 * each axis. A tile reads its four corners at (X,Y), (X+1,Y), (X,Y+1) and (X+1,Y+1), and world
 * height is the integer times stepHeight. InitializeLayer loads or generates the heights, derives
 * per-tile colors and builds square grids of terrain and overlay chunks. Edits such as Displace
 * and Plane clamp heights and call SetDirty, which recolors nearby tiles, marks their chunks and
 * the border for rebuild, and flags wind for regeneration in the next Update. Queries report
 * flatness, slopes, water and blended corner colors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

[SelectionBase]
public class TerrainLayer : CityLayer {
  public Transform ChunksFolder;
  public int ChunkSize = 32;
  public int depth = 20;
  public float[,] humidity;
  public Transform OverlaysFolder;
  public int minHeight = -10;
  public Material overlayMaterial;
  public float stepHeight = 0.25f;
  public Material terrainMaterial;
  public Material undergroundMaterial;
  /// <summary>
  /// vertexWidth and vertexDepth are both set to City.Size + 1 so that the last row and column of
  /// tiles have far corners.
  /// </summary>
  public int vertexDepth;
  /// <summary>
  /// Height steps indexed [x, y]. Because neighbouring tiles share corners, changing one tile's
  /// corners also reshapes its neighbours.
  /// </summary>
  public int[,] vertexHeights;
  public int vertexWidth;

  public TerrainBorder border;
  public TerrainChunk[,] chunks;
  /// <summary>
  /// One color per tile, sized City.Size on each axis, unlike the vertex grid.
  /// </summary>
  public Color[,] colorGrid;
  public OverlayChunk[,] overlays;
  public TerrainWater water;
  /// <summary>
  /// Chunks per axis, equal to City.Size / ChunkSize.
  /// </summary>
  private int chunkCount;


  /// <summary>
  /// Set by SetDirty and cleared by Update once wind has been regenerated.
  /// </summary>
  private bool isDirty = true;
  private int maxHeight = 20;

  public int LayerMask {
    get { return gameObject.layer; }
  }

  public void Displace(IEnumerable<TileIndex> tiles, int amount) {
    foreach (var tile in tiles) Displace(tile, amount);
  }

  /// <summary>
  /// A flat tile moves as a whole. Otherwise a raise lifts only the corners below the highest one,
  /// and a lowering drops only the corners above the lowest one, so repeated calls pull a slope
  /// toward one level. Example: corners 2,2,3,3 raised by 1 become 3,3,3,3.
  /// </summary>
  public void Displace(TileIndex tile, int amount) {
    if (amount == 0) return;

    var h1 = vertexHeights[tile.X, tile.Y];
    var h2 = vertexHeights[tile.X + 1, tile.Y];
    var h3 = vertexHeights[tile.X, tile.Y + 1];
    var h4 = vertexHeights[tile.X + 1, tile.Y + 1];

    if (h1 == h2 && h2 == h3 && h3 == h4) {
      vertexHeights[tile.X, tile.Y] += amount;
      vertexHeights[tile.X + 1, tile.Y] += amount;
      vertexHeights[tile.X, tile.Y + 1] += amount;
      vertexHeights[tile.X + 1, tile.Y + 1] += amount;
    } else if (amount > 0) {
      var max = Mathf.Max(h1, h2, h3, h4);
      if (vertexHeights[tile.X, tile.Y] < max) vertexHeights[tile.X, tile.Y] += amount;
      if (vertexHeights[tile.X + 1, tile.Y] < max) vertexHeights[tile.X + 1, tile.Y] += amount;
      if (vertexHeights[tile.X, tile.Y + 1] < max) vertexHeights[tile.X, tile.Y + 1] += amount;
      if (vertexHeights[tile.X + 1, tile.Y + 1] < max) vertexHeights[tile.X + 1, tile.Y + 1] += amount;
    } else {
      var min = Mathf.Min(h1, h2, h3, h4);
      if (vertexHeights[tile.X, tile.Y] > min) vertexHeights[tile.X, tile.Y] += amount;
      if (vertexHeights[tile.X + 1, tile.Y] > min) vertexHeights[tile.X + 1, tile.Y] += amount;
      if (vertexHeights[tile.X, tile.Y + 1] > min) vertexHeights[tile.X, tile.Y + 1] += amount;
      if (vertexHeights[tile.X + 1, tile.Y + 1] > min) vertexHeights[tile.X + 1, tile.Y + 1] += amount;
    }

    // Clamping comes after the change, so a raise past maxHeight stops at maxHeight instead of
    // being refused.
    vertexHeights[tile.X, tile.Y] = Mathf.Clamp(vertexHeights[tile.X, tile.Y], minHeight, maxHeight);
    vertexHeights[tile.X + 1, tile.Y] = Mathf.Clamp(vertexHeights[tile.X + 1, tile.Y], minHeight, maxHeight);
    vertexHeights[tile.X, tile.Y + 1] = Mathf.Clamp(vertexHeights[tile.X, tile.Y + 1], minHeight, maxHeight);
    vertexHeights[tile.X + 1, tile.Y + 1] = Mathf.Clamp(vertexHeights[tile.X + 1, tile.Y + 1], minHeight, maxHeight);
    SetDirty(tile);
  }

  /// <summary>
  /// Only the terrain chunks are marked here; overlays and the border keep their current meshes.
  /// </summary>
  public void GenerateColors() {
    MonoSingleton<TerrainGenerator>.Instance.GenerateColors(vertexHeights, humidity, colorGrid);
    foreach (var chunk in chunks) {
      chunk.SetDirty();
    }
  }

  /// <summary>
  /// Fills the existing array in place, then marks every chunk, every overlay and the border,
  /// because all of them depend on height.
  /// </summary>
  public void GenerateHeights() {
    MonoSingleton<TerrainGenerator>.Instance.GenerateHeights(vertexHeights);
    foreach (var chunk in chunks) {
      chunk.SetDirty();
    }
    foreach (var chunk in overlays) {
      chunk.SetDirty();
    }
    border.SetDirty();
  }

  /// <summary>
  /// Every tile receives the same soil value of 75.
  /// </summary>
  public void GenerateSoil() {
    var soilLayer = City.GetLayer<DataLayer>("Soil");
    for (var x = 0; x < City.Size; x++)
      for (var y = 0; y < City.Size; y++) {
        var tile = new TileIndex(x, y);
        soilLayer.SetValue(tile, 75);
      }
  }

  /// <summary>
  /// Tiles whose average height is at or below zero get no wind; higher tiles scale linearly up to
  /// 100 at 3 steps, with ±10% random noise. Example: an average of 1.5 steps gives 0.5 × 0.9–1.1,
  /// truncated to between 45 and 55. The noise is redrawn for every tile on each call.
  /// </summary>
  public void GenerateWind() {
    var windLayer = City.GetLayer<DataLayer>("Wind");
    for (var x = 0; x < City.Size; x++)
      for (var y = 0; y < City.Size; y++) {
        var tile = new TileIndex(x, y);
        // Dividing by stepHeight turns GetAverageHeight's world units back into height steps.
        var average = GetAverageHeight(tile) / stepHeight;

        var windValue = 0f;
        var maxTerrainHeight = 3f;
        if (average > 0)
          windValue = Mathf.Clamp01((average / maxTerrainHeight) * Random.Range(0.9f, 1.1f));
        windLayer.SetValue(tile, (int) (windValue * 100));
      }
  }

  /// <summary>
  /// Mean of the four corners in world units. Example: corners 0,0,1,1 with stepHeight 0.25 give
  /// 0.5 × 0.25 = 0.125.
  /// </summary>
  public float GetAverageHeight(TileIndex tile) {
    var result = 0f;
    result += vertexHeights[tile.X, tile.Y];
    result += vertexHeights[tile.X + 1, tile.Y];
    result += vertexHeights[tile.X, tile.Y + 1];
    result += vertexHeights[tile.X + 1, tile.Y + 1];
    result /= 4f;
    return result * stepHeight;
  }

  /// <summary>
  /// With smooth set, the result is the mean of the tile's color and the colors of up to three
  /// neighbours sharing the given corner, so adjacent tiles blend at shared vertices. Corner 0
  /// takes the -x,-y side, 1 the -x,+y side, 2 the +x,-y side and 3 the +x,+y side. Neighbours
  /// outside the grid are skipped, so corner 0 of tile (0,0) averages only itself. Alpha is dropped
  /// and the blended result is opaque.
  /// </summary>
  public Color GetColor(int x, int y, int corner, bool smooth = true) {
    if (!smooth)
      return colorGrid[x, y];

    var total = new Vector3(colorGrid[x, y].r, colorGrid[x, y].g, colorGrid[x, y].b);
    var amount = 1;
    if (x > 0 && (corner == 0 || corner == 1)) {
      total += new Vector3(colorGrid[x - 1, y].r, colorGrid[x - 1, y].g, colorGrid[x - 1, y].b);
      amount++;
    }
    if (x < City.Size - 1 && (corner == 2 || corner == 3)) {
      total += new Vector3(colorGrid[x + 1, y].r, colorGrid[x + 1, y].g, colorGrid[x + 1, y].b);
      amount++;
    }
    if (y < City.Size - 1 && (corner == 1 || corner == 3)) {
      total += new Vector3(colorGrid[x, y + 1].r, colorGrid[x, y + 1].g, colorGrid[x, y + 1].b);
      amount++;
    }
    if (y > 0 && (corner == 0 || corner == 2)) {
      total += new Vector3(colorGrid[x, y - 1].r, colorGrid[x, y - 1].g, colorGrid[x, y - 1].b);
      amount++;
    }
    if (x > 0 && y > 0 && corner == 0) {
      total += new Vector3(colorGrid[x - 1, y - 1].r, colorGrid[x - 1, y - 1].g, colorGrid[x - 1, y - 1].b);
      amount++;
    }
    if (x < City.Size - 1 && y > 0 && corner == 2) {
      total += new Vector3(colorGrid[x + 1, y - 1].r, colorGrid[x + 1, y - 1].g, colorGrid[x + 1, y - 1].b);
      amount++;
    }
    if (x > 0 && y < City.Size - 1 && corner == 1) {
      total += new Vector3(colorGrid[x - 1, y + 1].r, colorGrid[x - 1, y + 1].g, colorGrid[x - 1, y + 1].b);
      amount++;
    }
    if (x < City.Size - 1 && y < City.Size - 1 && corner == 3) {
      total += new Vector3(colorGrid[x + 1, y + 1].r, colorGrid[x + 1, y + 1].g, colorGrid[x + 1, y + 1].b);
      amount++;
    }

    total /= amount;
    return new Color(total.x, total.y, total.z);
  }

  /// <summary>
  /// Reads only the tile's own (X,Y) vertex, not the other three corners.
  /// </summary>
  public float GetCornerHeight(TileIndex tile) {
    return GetCornerHeightInt(tile) * stepHeight;
  }

  public int GetCornerHeightInt(TileIndex tile) {
    return vertexHeights[tile.X, tile.Y];
  }

  /// <summary>
  /// Highest of the four corners converted to world units. The Int variant below returns raw steps.
  /// </summary>
  public float GetMaxHeight(TileIndex tile) {
    return GetMaxHeightInt(tile) * stepHeight;
  }

  public int GetMaxHeightInt(TileIndex tile) {
    var h1 = vertexHeights[tile.X, tile.Y];
    var h2 = vertexHeights[tile.X + 1, tile.Y];
    var h3 = vertexHeights[tile.X, tile.Y + 1];
    var h4 = vertexHeights[tile.X + 1, tile.Y + 1];
    return Mathf.Max(h1, h2, h3, h4);
  }

  public float GetMinHeight(TileIndex tile) {
    return GetMinHeightInt(tile) * stepHeight;
  }

  public int GetMinHeightInt(TileIndex tile) {
    var h1 = vertexHeights[tile.X, tile.Y];
    var h2 = vertexHeights[tile.X + 1, tile.Y];
    var h3 = vertexHeights[tile.X, tile.Y + 1];
    var h4 = vertexHeights[tile.X + 1, tile.Y + 1];
    return Mathf.Min(h1, h2, h3, h4);
  }

  /// <summary>
  /// Assumes one local unit per tile on x and z. Points beyond the terrain yield indices outside
  /// the grid, and nothing here checks for them.
  /// </summary>
  public TileIndex GetTileAt(Vector3 position) {
    var localPosition = transform.InverseTransformPoint(position);

    var x = Mathf.FloorToInt(localPosition.x);
    var y = Mathf.FloorToInt(localPosition.z);
    return new TileIndex(x, y);
  }

  /// <summary>
  /// Example: with ChunkSize 16, tile (35, 3) is served by chunk (2, 0).
  /// </summary>
  public void GetVertices(TileIndex index, List<Vector3> outputVertices, List<int> outputTriangles) {
    var chunkX = Mathf.FloorToInt((float) index.X / (float) ChunkSize);
    var chunkY = Mathf.FloorToInt((float) index.Y / (float) ChunkSize);
    chunks[chunkX, chunkY].GetVertices(index, outputVertices, outputTriangles);
  }

  public override void InitializeLayer(City city, Dictionary<string, object> data) {
    base.InitializeLayer(city, data);

    // A render queue of 3050 draws overlays after materials in lower queues, including Unity's
    // default transparent queue of 3000.
    overlayMaterial.renderQueue = 3050;

    ChunkSize = CalculateOptimalChunkSize(City.Size);
    vertexWidth = City.Size + 1;
    vertexDepth = City.Size + 1;

    if (data != null) {
      try {
        // If loading fails, the error is logged and new heights are generated as for a new city.
        vertexHeights = SerializationHelper.DeserializeIntMatrix((string) data["Heights"]);
      } catch (Exception ex) {
        Debug.Log(ex);
        vertexHeights = new int[vertexWidth, vertexDepth];
        MonoSingleton<TerrainGenerator>.Instance.GenerateHeights(vertexHeights);
      }
    } else {
      vertexHeights = new int[vertexWidth, vertexDepth];
      MonoSingleton<TerrainGenerator>.Instance.GenerateHeights(vertexHeights);
    }

    // Colors are regenerated from the heights here; the saved Colors entry is not read back.
    colorGrid = new Color[City.Size, City.Size];
    humidity = new float[City.Size, City.Size];
    MonoSingleton<TerrainGenerator>.Instance.GenerateColors(vertexHeights, humidity, colorGrid);

    // CalculateOptimalChunkSize divides City.Size exactly, so these chunks cover every tile.
    chunkCount = City.Size / ChunkSize;
    chunks = new TerrainChunk[chunkCount, chunkCount];
    overlays = new OverlayChunk[chunkCount, chunkCount];
    for (var x = 0; x < chunkCount; x++)
      for (var y = 0; y < chunkCount; y++) {
        chunks[x, y] = TerrainChunk.Create(ChunksFolder, this, x, y);
        overlays[x, y] = OverlayChunk.Create(OverlaysFolder, this, x, y);
      }

    // Every chunk starts dirty so that each one builds its mesh once.
    foreach (var chunk in chunks) chunk.SetDirty();
    foreach (var chunk in overlays) chunk.SetDirty();
    border.Initialize();
    water.Initialize();
  }

  /// <summary>
  /// True only when all four corners share one height.
  /// </summary>
  public bool IsFlat(TileIndex tile) {
    var h1 = vertexHeights[tile.X, tile.Y];
    var h2 = vertexHeights[tile.X + 1, tile.Y];
    var h3 = vertexHeights[tile.X, tile.Y + 1];
    var h4 = vertexHeights[tile.X + 1, tile.Y + 1];
    return h1 == h2 && h2 == h3 && h3 == h4;
  }

  /// <summary>
  /// Compares consecutive corners across every tile, so the set counts as flat only when all tiles
  /// share a single height; tiles that are each flat at different levels fail. An empty set counts
  /// as flat because the loop never runs.
  /// </summary>
  public bool IsFlat(IEnumerable<TileIndex> tiles) {
    var heights = new List<int>();
    foreach (var tile in tiles) {
      heights.Add(vertexHeights[tile.X, tile.Y]);
      heights.Add(vertexHeights[tile.X + 1, tile.Y]);
      heights.Add(vertexHeights[tile.X, tile.Y + 1]);
      heights.Add(vertexHeights[tile.X + 1, tile.Y + 1]);
    }
    var result = true;
    for (var i = 0; i < heights.Count - 1; i++) {
      if (heights[i] != heights[i + 1]) {
        result = false;
        break;
      }
    }
    return result;
  }

  /// <summary>
  /// Accepts a flat tile or a tile tilted along one axis by at most maxSlope steps.
  /// </summary>
  public bool IsFlatOrSlope(TileIndex tile, int maxSlope) {
    return IsFlat(tile) || IsSlope(tile, maxSlope);
  }

  public bool IsSlope(TileIndex tile, int maxSlope) {
    float unused1, unused2;
    return IsSlope(tile, maxSlope, out unused1, out unused2);
  }

  /// <summary>
  /// A slope tilts along one axis only: a pair of corners is equal on each side, and the two sides
  /// differ. The rise in steps must not exceed maxSlope and is returned with its sign in world
  /// units, leaving the other out value at 0. Flat, twisted and diagonal tiles return false.
  /// Example: h1=h2=2 and h3=h4=4 give yy=2, so slopeY is 0.5 at stepHeight 0.25.
  /// </summary>
  public bool IsSlope(TileIndex tile, int maxSlope, out float slopeX, out float slopeY) {
    slopeX = 0f;
    slopeY = 0f;
    var h1 = vertexHeights[tile.X, tile.Y];
    var h2 = vertexHeights[tile.X + 1, tile.Y];
    var h3 = vertexHeights[tile.X, tile.Y + 1];
    var h4 = vertexHeights[tile.X + 1, tile.Y + 1];

    var isTopBottomSlope = h1 == h2 && h3 == h4 && h1 != h3;
    if (isTopBottomSlope) {
      int yy = h3 - h1;
      if (Mathf.Abs(yy) > maxSlope) return false;

      slopeY = yy * stepHeight;
      return true;
    }

    var isLeftRightSlope = h1 == h3 && h2 == h4 && h1 != h2;
    if (isLeftRightSlope) {
      int xx = h2 - h1;
      if (Mathf.Abs(xx) > maxSlope) return false;
      slopeX = xx * stepHeight;
      return true;
    }

    return false;
  }

  /// <summary>
  /// Any corner below the water level makes the tile water, so partly submerged tiles count. The
  /// level is compared in height steps.
  /// </summary>
  public bool IsWater(TileIndex tile) {
    var waterLevel = water.level;
    if (vertexHeights[tile.X, tile.Y] < waterLevel) return true;
    if (vertexHeights[tile.X + 1, tile.Y] < waterLevel) return true;
    if (vertexHeights[tile.X, tile.Y + 1] < waterLevel) return true;
    if (vertexHeights[tile.X + 1, tile.Y + 1] < waterLevel) return true;
    return false;
  }

  /// <summary>
  /// Levelling only raises ground, up to the highest corner among the tiles; Plane then clamps that
  /// value. An empty set changes nothing.
  /// </summary>
  public void Level(IEnumerable<TileIndex> indices) {
    // Find highest point
    var highestPoint = int.MinValue;
    foreach (var tile in indices) {
      if (vertexHeights[tile.X, tile.Y] > highestPoint) highestPoint = vertexHeights[tile.X, tile.Y];
      if (vertexHeights[tile.X + 1, tile.Y] > highestPoint) highestPoint = vertexHeights[tile.X + 1, tile.Y];
      if (vertexHeights[tile.X, tile.Y + 1] > highestPoint) highestPoint = vertexHeights[tile.X, tile.Y + 1];
      if (vertexHeights[tile.X + 1, tile.Y + 1] > highestPoint) highestPoint = vertexHeights[tile.X + 1, tile.Y + 1];
    }

    // Create plane on top
    Plane(indices, highestPoint);
  }

  public void Plane(IEnumerable<TileIndex> tiles, int level) {
    foreach (var tile in tiles) Plane(tile, level);
  }

  /// <summary>
  /// Moves shared corners as well, so adjacent tiles can end up sloped toward this one.
  /// </summary>
  public void Plane(TileIndex tile, int level) {
    vertexHeights[tile.X, tile.Y] = Mathf.Clamp(level, minHeight, maxHeight);
    vertexHeights[tile.X + 1, tile.Y] = Mathf.Clamp(level, minHeight, maxHeight);
    vertexHeights[tile.X, tile.Y + 1] = Mathf.Clamp(level, minHeight, maxHeight);
    vertexHeights[tile.X + 1, tile.Y + 1] = Mathf.Clamp(level, minHeight, maxHeight);
    SetDirty(tile);
  }

  /// <summary>
  /// Fills the Wind and Soil data layers, both looked up by name from City.
  /// </summary>
  public override void PostInitializeLayer() {
    GenerateWind();
    GenerateSoil();
  }

  /// <summary>
  /// Any serialization failure is logged and the base layer's data is returned instead.
  /// </summary>
  public override Dictionary<string, object> SaveLayer() {
    try {
      var data = new Dictionary<string, object>();
      data["Heights"] = SerializationHelper.SerializeIntMatrix(vertexHeights);
      data["Colors"] = SerializationHelper.SerializeColorMatrix(colorGrid);
      return data;
    } catch (Exception ex) {
      Debug.Log(ex);
      return base.SaveLayer();
    }
  }

  /// <summary>
  /// A null texture hides every overlay renderer and leaves the material's texture untouched. A
  /// non-null texture shows them and goes onto the shared overlay material.
  /// </summary>
  public void SetOverlayTexture(Texture2D texture) {
    foreach (var chunk in overlays) {
      chunk.GetComponent<Renderer>().enabled = texture != null;
    }
    if (texture != null)
      overlayMaterial.mainTexture = texture;
  }

  /// <summary>
  /// Affects terrain chunks only, not overlays.
  /// </summary>
  public override void ShowUnderground(bool value) {
    foreach (var chunk in chunks) {
      chunk.ShowUnderground(value);
    }
  }

  /// <summary>
  /// Prefers 8 chunks per axis, then 10, and otherwise uses one chunk spanning everything. Example:
  /// size 128 gives 16, 50 gives 5 and 37 gives 37.
  /// </summary>
  private int CalculateOptimalChunkSize(int size) {
    if (size % 8 == 0)
      return size / 8;

    if (size % 10 == 0)
      return size / 10;

    return size;
  }

  /// <summary>
  /// The border is marked only for tiles on the outer ring. Colors and chunks are touched only for
  /// indices inside the chunk grid.
  /// </summary>
  private void InternalSetDirty(TileIndex index) {
    if (index.X == 0 || index.Y == 0 || index.X == City.Size - 1 || index.Y == City.Size - 1)
      border.SetDirty();

    // Float division before flooring maps index -1 to chunk -1, which is then rejected. Integer
    // division would truncate it to chunk 0.
    var chunkX = Mathf.FloorToInt((float) index.X / (float) ChunkSize);
    var chunkY = Mathf.FloorToInt((float) index.Y / (float) ChunkSize);
    if (chunkX < 0 || chunkY < 0 || chunkX >= chunkCount || chunkY >= chunkCount)
      return;

    MonoSingleton<TerrainGenerator>.Instance.UpdateTileColor(index, vertexHeights, humidity, colorGrid);
    chunks[chunkX, chunkY].SetDirty();

    overlays[chunkX, chunkY].SetDirty();
  }

  /// <summary>
  /// The eight neighbours are included because they share corners with this tile, so their colors
  /// and chunks can change too. Offsets outside the grid are dropped inside InternalSetDirty.
  /// </summary>
  private void SetDirty(TileIndex index) {
    isDirty = true;

    InternalSetDirty(index);
    InternalSetDirty(new TileIndex(index.X, index.Y));
    InternalSetDirty(new TileIndex(index.X + 1, index.Y));
    InternalSetDirty(new TileIndex(index.X - 1, index.Y));
    InternalSetDirty(new TileIndex(index.X, index.Y + 1));
    InternalSetDirty(new TileIndex(index.X, index.Y - 1));
    InternalSetDirty(new TileIndex(index.X + 1, index.Y - 1));
    InternalSetDirty(new TileIndex(index.X - 1, index.Y + 1));
    InternalSetDirty(new TileIndex(index.X + 1, index.Y + 1));
    InternalSetDirty(new TileIndex(index.X - 1, index.Y - 1));
  }

  /// <summary>
  /// Wind is regenerated at most once per frame, however many edits occurred.
  /// </summary>
  private void Update() {
    if (isDirty) {
      GenerateWind();
      isDirty = false;
    }
  }
}
