/*
 * Base type for map overlays. Each overlay supplies a preview texture and exposes its inspector
 * settings read-only: name, icon, legend entries, a forced problem and the traits of units to
 * highlight while it is shown.
 */
#region Using Directives

using System;
using System.Collections.Generic;

using UnityEngine;

#endregion

public abstract class OverlayCityLayer : CityLayer
{
    #region Fields

    [SerializeField]
    private string forcedProblem;

    [SerializeField]
    private string[] highlightTraits;

    [SerializeField]
    private Sprite icon;

    [SerializeField]
    private OverlayCityLayerLegend[] legends;

    [SerializeField]
    private string overlayName;

    #endregion

    #region Public Methods and Operators

    /// <summary>
    /// OverlayLayer calls this when showing an overlay and again every frame while it is shown.
    /// </summary>
    public abstract Texture2D GetPreviewTexture();

    #endregion

    #region Properties

    public string ForcedProblem
    {
        get { return this.forcedProblem; }
    }

    public string[] HighlightTraits
    {
        get { return this.highlightTraits; }
    }

    public Sprite Icon
    {
        get { return this.icon; }
    }

    public IEnumerable<OverlayCityLayerLegend> Legends
    {
        get { return this.legends; }
    }

    public string OverlayName
    {
        get { return this.overlayName; }
    }

    #endregion
}

/// <summary>
/// One legend row, pairing a colour with its label.
/// </summary>
[Serializable]
public class OverlayCityLayerLegend
{
    #region Fields

    public Color color;

    public string text;

    #endregion
}
