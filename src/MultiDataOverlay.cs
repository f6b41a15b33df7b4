/*
 * Blends up to three data layers into one overlay texture, each with its own colour whose alpha
 * scales that layer's weight. For each tile, the weighted relative values are normalised into
 * shares of the colour mix, and the strongest weighted value becomes the pixel alpha. The texture
 * is made on the first request and refilled only after a watched layer raises OnChanged.
 */
#region Using Directives

using System.Collections.Generic;

using UnityEngine;

#endregion

public class MultiDataOverlay : OverlayCityLayer
{
    public Color color1;

    public Color color2;

    public Color color3;

    public DataLayer dataLayer1;

    public DataLayer dataLayer2;

    public DataLayer dataLayer3;

    /// <summary>
    /// Point filtering gives hard tile edges; otherwise bilinear smoothing is used.
    /// </summary>
    public bool isPoint;

    private Texture2D texture;

    private bool textureIsDirty;

    #region Public Methods and Operators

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
                var color1 = new Color(0, 0, 0);
                var color2 = new Color(0, 0, 0);
                var color3 = new Color(0, 0, 0);
                if (this.dataLayer1 != null)
                {
                    // Relative value weighted by the colour's alpha, so a half-transparent colour
                    // counts for half.
                    value1 = this.dataLayer1.GetValueRelative(new TileIndex(x, y)) * this.color1.a;
                    color1 = this.color1;
                }

                if (this.dataLayer2 != null)
                {
                    value2 = this.dataLayer2.GetValueRelative(new TileIndex(x, y)) * this.color2.a;
                    color2 = this.color2;
                }

                if (this.dataLayer3 != null)
                {
                    value3 = this.dataLayer3.GetValueRelative(new TileIndex(x, y)) * this.color3.a;
                    color3 = this.color3;
                }

                // Example: values 0.6, 0.2 and 0 give maxValue 0.6 and shares 0.75 and 0.25, so
                // the pixel is 0.75 × color1 + 0.25 × color2 with alpha 0.6.
                var maxValue = Mathf.Max(value1, value2, value3);
                var total = value1 + value2 + value3;
                // Skipped at zero, so empty tiles avoid division by zero and stay black and
                // transparent.
                if (total > 0f)
                {
                    value1 /= total;
                    value2 /= total;
                    value3 /= total;
                }

                // Mutate the colors with their respective value percentage:
                var color = (color1 * value1) + (color2 * value2) + (color3 * value3);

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

        // A missing layer contributes nothing: its colour stays black with weight 0.
        if (this.dataLayer1 != null)
        {
            this.dataLayer1.OnChanged += this.SetDirty;
        }

        if (this.dataLayer2 != null)
        {
            this.dataLayer2.OnChanged += this.SetDirty;
        }

        if (this.dataLayer3 != null)
        {
            this.dataLayer3.OnChanged += this.SetDirty;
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
