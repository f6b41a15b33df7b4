/*
 * Builds a point-filtered overlay texture in which each of up to three data layers switches on one
 * colour channel wherever its raw tile value equals 1. The texture is created on the first request
 * and refilled only after a source layer raises OnChanged, so repeated calls return the same
 * cached texture.
 */
#region Using Directives

using System.Collections.Generic;

using UnityEngine;

#endregion

public class MobileDataOverlay : OverlayCityLayer
{
    public DataLayer dataLayer1;

    public DataLayer dataLayer2;

    public DataLayer dataLayer3;

    private Texture2D texture;

    private bool textureIsDirty;

    #region Public Methods and Operators

    public override Texture2D GetPreviewTexture()
    {
        if (this.texture == null)
        {
            this.texture = new Texture2D(this.City.Size, this.City.Size, TextureFormat.ARGB32, false)
            {
                filterMode = FilterMode.Point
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
                var color = new Color(0f, 0f, 0f, 0f);
                if (this.dataLayer1 != null)
                {
                    // Any raw value other than exactly 1 leaves the channel at 0.
                    color.r = this.dataLayer1.GetValueRaw(new TileIndex(x, y)) == 1 ? 1 : 0;
                }

                if (this.dataLayer2 != null)
                {
                    color.g = this.dataLayer2.GetValueRaw(new TileIndex(x, y)) == 1 ? 1 : 0;
                }

                if (this.dataLayer3 != null)
                {
                    color.b = this.dataLayer3.GetValueRaw(new TileIndex(x, y)) == 1 ? 1 : 0;
                }

                // Alpha is 1 if any channel is on, so tiles with no flag stay transparent; layers
                // 1 and 3 set gives (1, 0, 1, 1).
                color.a = Mathf.Max(color.r, color.g, color.b);
                // Row-major with x along a row, which is the layout SetPixels expects for a Size ×
                // Size texture.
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

        if (this.dataLayer1 != null)
        {
            // Only layers assigned by initialisation time are watched for changes.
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
