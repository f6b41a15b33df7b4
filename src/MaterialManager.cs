/*
 * Hands out material variants: darkened and see-through copies are made once per original material
 * and cached, highlight and selection return one shared material regardless of the original, and
 * slope variants are built new on each call.
 */
using System.Collections.Generic;
using UnityEngine;

public class MaterialManager : MonoSingleton<MaterialManager>
{
    public Shader hiddenShader;
    public Material selectedMaterial;
    public Material highlightedMaterial;
    public Shader slopeShader;
    public float hiddenOpacity = 0.1f;

    /// <summary>
    /// Keyed by the original material, so each original gets at most one darkened copy; a null key
    /// makes the dictionary lookup throw.
    /// </summary>
    private Dictionary<Material, Material> disabledMaterials = new Dictionary<Material, Material>();
    private Dictionary<Material, Material> hiddenMaterials = new Dictionary<Material, Material>();

    public Material GetDisabledMaterial(Material original)
    {
        if (!disabledMaterials.ContainsKey(original))
        {
            var copy = new Material(original);
            copy.hideFlags = HideFlags.HideAndDontSave;
            // Moves every channel halfway to black, alpha included; black's alpha is 1, so (1,
            // 0.5, 0, 1) becomes (0.5, 0.25, 0, 1).
            copy.color = Color.Lerp(copy.color, Color.black, 0.5f);
            disabledMaterials[original] = copy;
        }
        return disabledMaterials[original];
    }

    public Material GetHiddenMaterial(Material original)
    {
        if (!hiddenMaterials.ContainsKey(original))
        {
            var copy = new Material(original);
            copy.shader = hiddenShader;
            copy.color = new Color(1, 1, 1, hiddenOpacity);
            copy.hideFlags = HideFlags.HideAndDontSave;
            hiddenMaterials[original] = copy;
        }
        return hiddenMaterials[original];
    }

    public Material GetHighlightedMaterial(Material original)
    {
        return highlightedMaterial;
    }

    public Material GetSelectedMaterial(Material original)
    {
        return selectedMaterial;
    }

    public Material GetSlopeVersion(Material original, float slopeX, float slopeY)
    {
        // Not cached, so each call creates a separate material; _SlopeX and _SlopeY only affect
        // rendering if slopeShader declares them.
        var slope = new Material(slopeShader);
        slope.hideFlags = HideFlags.HideAndDontSave;
        slope.mainTexture = original.mainTexture;
        slope.color = original.color;
        slope.SetFloat("_SlopeX", slopeX);
        slope.SetFloat("_SlopeY", slopeY);
        return slope;
    }
}
