/*
 * Colours each tile by mapping one data layer's relative value onto a gradient of colours. The
 * result is cached in a texture that is made on the first request and refilled after the layer
 * raises OnChanged.
 */
#region Using Directives

using System.Collections.Generic;

using UnityEngine;

#endregion

public class SingleDataOverlay : OverlayCityLayer
{
    /// <summary>
    /// Gradient stops passed to ColorHelper.GetColorFromGradient.
    /// </summary>
    public Color[] colors;

    public DataLayer dataLayer;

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

        var cols = new Color[this.City.Size * this.City.Size];
        for (var x = 0; x < this.City.Size; x++)
        {
            for (var y = 0; y < this.City.Size; y++)
            {
                // Unlike the multi-layer overlays, dataLayer is read here without a null check, so
                // it must be assigned.
                var value = this.dataLayer.GetValueRelative(new TileIndex(x, y));
                cols[x + (y * this.City.Size)] = ColorHelper.GetColorFromGradient(this.colors, value);
            }
        }

        this.texture.SetPixels(cols);
        this.texture.Apply();

        this.textureIsDirty = false;

        return this.texture;
    }

    public override void InitializeLayer(City city, Dictionary<string, object> data)
    {
        base.InitializeLayer(city, data);

        if (this.dataLayer != null)
        {
            this.dataLayer.OnChanged += this.SetDirty;
        }

        if (this.dataLayer != null)
        {
            this.dataLayer.OnChanged += this.SetDirty;
        }

        if (this.dataLayer != null)
        {
            this.dataLayer.OnChanged += this.SetDirty;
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
