/*
 * Switches which overlay is shown. It hands the overlay's texture to the terrain, passes the
 * overlay's forced problem to the units layer, re-runs the unit problem check and highlights units
 * carrying the overlay's traits. While an overlay is shown, new units are highlighted when
 * created, deleted ones are dropped from the list, and Update asks the overlay for its texture
 * each frame so a dirty one gets refilled. With simulation off, initialisation and Show do
 * nothing.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

#endregion

public class OverlayLayer : CityLayer
{
    /// <summary>
    /// Units this layer highlighted, so exactly those can be un-highlighted again.
    /// </summary>
    private readonly List<Unit> highlightedUnits = new List<Unit>();

    [SerializeField]
    private OverlayCityLayer currentLayer;

    [SerializeField]
    private TerrainLayer terrainLayer;

    [SerializeField]
    private UnitsLayer unitsLayer;

    #region Public Methods and Operators

    public override void InitializeLayer(City city, Dictionary<string, object> data)
    {
        base.InitializeLayer(city, data);
        if (!this.City.RunSimulation)
        {
            return;
        }

        this.unitsLayer.onUnitCreated += this.UnitsLayerOnUnitCreated;
        this.unitsLayer.onUnitDeleted += this.UnitsLayerOnUnitDeleted;
    }

    public void Show(OverlayCityLayer dataLayer)
    {
        if (!this.City.RunSimulation)
        {
            return;
        }

        // Passing null hides the current overlay.
        if (dataLayer == null)
        {
            this.Hide();
            return;
        }

        this.currentLayer = dataLayer;
        this.terrainLayer.SetOverlayTexture(dataLayer.GetPreviewTexture());
        this.unitsLayer.SetForcedProblem(dataLayer.ForcedProblem);
        // Re-run so that unit problems reflect the new forced problem.
        this.unitsLayer.UnitProblemTick();
        this.HighlightUnits(dataLayer);
    }

    #endregion

    #region Methods

    private void Hide()
    {
        this.currentLayer = null;
        this.terrainLayer.SetOverlayTexture(null);
        this.unitsLayer.SetForcedProblem(null);
        this.unitsLayer.UnitProblemTick();
        this.RemoveHighlights();
    }

    private void HighlightUnits(OverlayCityLayer dataLayer)
    {
        // Earlier highlights are cleared first, so switching overlays leaves none behind.
        this.RemoveHighlights();
        var units = this.unitsLayer.GetUnitsWithTrait<GameBehaviour>(dataLayer.HighlightTraits).Select(gb => gb.Unit);
        foreach (var unit in units)
        {
            unit.Highlighted = true;
            this.highlightedUnits.Add(unit);
        }
    }

    private void RemoveHighlights()
    {
        foreach (var unit in this.highlightedUnits)
        {
            unit.Highlighted = false;
        }

        this.highlightedUnits.Clear();
    }

    private void UnitsLayerOnUnitCreated(Unit unit)
    {
        if (this.currentLayer == null)
        {
            return;
        }

        var traits = unit.GetComponents<GameBehaviour>();
        foreach (var trait in traits)
        {
            if (trait.IsTrait && this.currentLayer.HighlightTraits.Contains(trait.TraitName))
            {
                unit.Highlighted = true;
                this.highlightedUnits.Add(unit);
                // Stops at the first matching trait, so each unit is listed once.
                break;
            }
        }
    }

    private void UnitsLayerOnUnitDeleted(Unit unit)
    {
        // Forgets the unit so that RemoveHighlights no longer touches it.
        this.highlightedUnits.Remove(unit);
    }

    private void Update()
    {
        if (this.currentLayer != null)
        {
            // The returned texture is ignored. The call only makes the overlay refill its cached
            // texture when dirty, and that texture is the same instance given to the terrain in
            // Show.
            this.currentLayer.GetPreviewTexture();
        }
    }

    #endregion
}
