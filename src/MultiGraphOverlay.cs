/*
 * Draws where up to three graph layers have nodes, mixing their colours in proportion to each
 * colour's alpha, and dims tiles that are not marked active. Active marks live in a Size × Size
 * array made in InitializeLayer, so Activate and ClearActiveTiles need that to have run first.
 * Marking tiles, or any watched graph raising OnChanged, flags the cached texture for a refill on
 * the next request.
 */
#region Using Directives

using System.Collections.Generic;

using UnityEngine;

#endregion

public class MultiGraphOverlay : OverlayCityLayer
{
    public Color color1 = Color.red;

    public Color color2 = Color.green;

    public Color color3 = Color.blue;

    public GraphLayer graphLayer1;

    public GraphLayer graphLayer2;

    public GraphLayer graphLayer3;

    public bool isPoint;

    /// <summary>
    /// True for tiles drawn at full brightness; all start false, so every tile is dimmed until it
    /// is activated.
    /// </summary>
    private bool[,] activeTiles;

    private Texture2D texture;

    private bool textureIsDirty;

    #region Public Methods and Operators

    public void Activate(TileIndex tile)
    {
        this.activeTiles[tile.X, tile.Y] = true;
        this.SetDirty();
    }

    /// <summary>
    /// Each tile is marked in turn; marking only sets flags, so a long list costs no texture work
    /// until the next request.
    /// </summary>
    public void Activate(IEnumerable<TileIndex> tiles)
    {
        foreach (var tile in tiles)
        {
            this.Activate(tile);
        }
    }

    public void ClearActiveTiles()
    {
        for (var x = 0; x < this.City.Size; x++)
        {
            for (var y = 0; y < this.City.Size; y++)
            {
                this.activeTiles[x, y] = false;
            }
        }

        this.SetDirty();
    }

    public override Texture2D GetPreviewTexture()
    {
        if (this.texture == null)
        {
            this.texture = new Texture2D(this.City.Size, this.City.Size, TextureFormat.ARGB32, false)
            {
                filterMode = this.isPoint ? FilterMode.Point : FilterMode.Bilinear
            };
            this.textureIsDirty = true;
        }

        if (!this.textureIsDirty)
        {
            return this.texture;
        }

        var colors = new Color[this.City.Size * this.City.Size];
        for (var x = 0; x < this.City.Size; x++)
        {
            for (var y = 0; y < this.City.Size; y++)
            {
                var value1 = 0f;
                var value2 = 0f;
                var value3 = 0f;
                if (this.graphLayer1 != null)
                {
                    // Only presence counts: a node gives the colour's alpha, no node gives 0.
                    value1 = this.graphLayer1.HasNode(x, y) ? this.color1.a : 0f;
                }

                if (this.graphLayer2 != null)
                {
                    value2 = this.graphLayer2.HasNode(x, y) ? this.color2.a : 0f;
                }

                if (this.graphLayer3 != null)
                {
                    value3 = this.graphLayer3.HasNode(x, y) ? this.color3.a : 0f;
                }

                // Example: nodes in graphs 1 and 2 with the default red and green at alpha 1 give
                // shares of 0.5 each and colour (0.5, 0.5, 0). An inactive tile halves that to
                // (0.25, 0.25, 0), and the alpha is 1 either way.
                var maxValue = Mathf.Max(value1, value2, value3);
                var total = value1 + value2 + value3;
                if (total > 0f)
                {
                    value1 /= total;
                    value2 /= total;
                    value3 /= total;
                }

                // Mutate the colors with their respective value percentage:
                var color = (this.color1 * value1) + (this.color2 * value2) + (this.color3 * value3);

                // Dim the color if tile not active:
                if (!this.activeTiles[x, y])
                {
                    // Halving also scales alpha, but the next step overwrites it, so only
                    // brightness is dimmed.
                    color /= 2f;
                }

                // Select the highest value color and assign as alpha value:
                color.a = maxValue;
                colors[x + (y * this.City.Size)] = color;
            }
        }

        this.texture.SetPixels(colors);
        this.texture.Apply();

        this.textureIsDirty = false;

        return this.texture;
    }

    public override void InitializeLayer(City city, Dictionary<string, object> data)
    {
        base.InitializeLayer(city, data);

        // Allocated here, before any Activate or ClearActiveTiles call can use it.
        this.activeTiles = new bool[this.City.Size, this.City.Size];
        if (this.graphLayer1 != null)
        {
            this.graphLayer1.OnChanged += this.SetDirty;
        }

        if (this.graphLayer2 != null)
        {
            this.graphLayer2.OnChanged += this.SetDirty;
        }

        if (this.graphLayer3 != null)
        {
            this.graphLayer3.OnChanged += this.SetDirty;
        }
    }

    #endregion

    #region Methods

    private void SetDirty()
    {
        this.textureIsDirty = true;
    }

    #endregion
}
