using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Base class of all tools in the game.
/// </summary>
public abstract class Tool : MonoBehaviour
{
    /// <summary>
    /// True if this tool will start a new line in the tool toolbar.
    /// </summary>
    public bool linebreak;

    /// <summary>
    /// This overlay shows when this tool is selected.
    /// </summary>
    public OverlayCityLayer overlay;

    /// <summary>
    /// Tooltip shown when the user hovers over the tool button.
    /// </summary>
    public string tooltip;

    [SerializeField]
    private bool applyAutoBulldoze = true;

    [SerializeField]
    private CityView cityView = CityView.Surface;

    [SerializeField]
    private bool keepPreviousOverlay;

    private int lastClickButton;

    [SerializeField]
    private Sprite thumbnail;

    [SerializeField]
    private string toolName;

    public int id = -1;
    public bool isToolEnabled = true;
    /// <summary>
    /// The default ignores every layer through this wildcard entry. Note the trailing space in the
    /// string.
    /// </summary>
    private static readonly string[] AllLayers = new string[] {"* "};
    private static readonly string[] NoLayers = new string[0];

    /// <summary>
    /// Serialized and true by default. Subclasses cannot change it.
    /// </summary>
    public bool ApplyAutoBulldoze
    {
        get
        {
            return this.applyAutoBulldoze;
        }
    }

    public virtual bool ApplyAutomatically
    {
        get
        {
            // False for most tools; it should only be true for map tools.
            return false;
        }
    }

    /// <summary>
    /// True if this tool can be used underwater.
    /// </summary>
    public virtual bool CanBuildUnderwater
    {
        get
        {
            return false;
        }
    }

    public virtual bool CanPaint
    {
        get
        {
            return false;
        }
    }

    public virtual string[] DestroyLayers
    {
        get
        {
            return NoLayers;
        }
    }

    /// <summary>
    /// Defines at which height the overlay should appear in the city. The default is slightly above the ground.
    /// </summary>
    public virtual float Height
    {
        get
        {
            return 1f;
        }
    }

    public virtual string[] IgnoreLayers
    {
        get
        {
            return AllLayers;
        }
    }

    /// <summary>
    /// Set by the caller before CanApply. The tools in these files accept only 0.
    /// </summary>
    public int LastClickButton
    {
        get
        {
            return this.lastClickButton;
        }

        set
        {
            this.lastClickButton = value;
        }
    }

    public virtual string Name
    {
        get
        {
            // Falls back to the GameObject's name when no tool name is set.
            return string.IsNullOrEmpty(this.toolName) ? base.name : this.toolName;
        }
    }

    public virtual ToolOnInvalid OnInvalid
    {
        get
        {
            return ToolOnInvalid.None;
        }
    }

    public virtual int Price
    {
        get
        {
            return 0;
        }
    }

    public virtual int Radius
    {
        get
        {
            return 1;
        }

        set
        {
        }
    }

    public virtual Color RadiusColor
    {
        get
        {
            return new Color(1, 1, 0, 0.5f);
        }
    }

    public virtual ToolShape Shape
    {
        get
        {
            return ToolShape.Ignore;
        }
    }

    public virtual bool ShowPreview
    {
        get
        {
            return true;
        }
    }

    public virtual int SizeX
    {
        get
        {
            return 1;
        }
    }

    public virtual int SizeY
    {
        get
        {
            return 1;
        }
    }

    public virtual ToolSlope Slope
    {
        get
        {
            return ToolSlope.Any;
        }
    }

    public virtual Sprite Thumbnail
    {
        get
        {
            return this.thumbnail;
        }
    }

    /// <summary>
    /// The view that shows when this tool is selected.
    /// </summary>
    public CityView View
    {
        get
        {
            return this.cityView;
        }
    }

    /// <summary>
    /// Allows the tool to do something with the list of tiles that the player selected.
    /// </summary>
    /// <param name="indices">The tiles affected by the tool.</param>
    public virtual void Apply(IEnumerable<TileIndex> indices)
    {
    }

    public virtual int CalculatePrice(IEnumerable<TileIndex> tiles)
    {
        // The base price is a flat cost per use, whatever tiles are chosen. Subclasses that charge
        // per tile override this.
        return MonoSingleton<Game>.Instance.Setup.IsUnlimitedMoney ? 0 : this.Price;
    }

    /// <summary>
    /// True if the tool can apply to the given set of tiles.
    /// </summary>
    /// <param name="tiles">The tiles to check.</param>
    /// <returns>True if the tool can apply to the tiles.</returns>
    public virtual bool CanApply(IEnumerable<TileIndex> tiles)
    {
        return false;
    }

    public virtual void OnClick(TileIndex index)
    {
    }

    public virtual void OnToolDeselect()
    {
    }

    /// <summary>
    /// Called when the tool is selected. Shows/hides the correct overlay.
    /// </summary>
    public virtual void OnToolSelect()
    {
        // With keepPreviousOverlay set, the current overlay stays. Otherwise a tool without an
        // overlay clears it.
        if (!this.keepPreviousOverlay)
        {
            if (this.overlay != null)
            {
                MonoSingleton<Game>.Instance.ShowOverlay(this.overlay);
            }
            else
            {
                MonoSingleton<Game>.Instance.ShowOverlay(null);
            }
        }

        // Views other than Surface and Underground leave the current view as it is.
        if (this.cityView == CityView.Surface)
        {
            MonoSingleton<Game>.Instance.ShowUnderground(false);
        }
        else if (this.cityView == CityView.Underground)
        {
            MonoSingleton<Game>.Instance.ShowUnderground(true);
        }
    }
}
