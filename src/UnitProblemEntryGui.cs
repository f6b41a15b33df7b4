/*
 * Fills one panel slot from a resource bin, a problem entry, or both. SetProblem resets alpha and
 * the tooltip text, then branches. A bin without a problem shows the resource with an output
 * prefix and the fixed color. A problem picks its color from solved versus active and critical
 * versus bonus, and fades an active bonus to 0.4 alpha. Its label is either the problem type's
 * label or, when a bin is given, an input prefix plus the bin's value text. Awake caches the
 * TooltipContent that SetProblem writes to, so Awake must run before SetProblem.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UnitProblemEntryGui : MonoBehaviour
{
	public Color bonusColor;
	public Color bonusSolvedColor;
	public Color criticalColor;
	public Color criticalSolvedColor;
	public Color fixedColor;
	[SerializeField]
	private Image background;
	[SerializeField]
	private CanvasGroup group;
	[SerializeField]
	private Image icon;
	[SerializeField]
	private LocalizedTextBoxPro label;
    private TooltipContent tooltip;

    /// <summary>
    /// When both arguments are null, only alpha and the tooltip text are reset; icon, label and
    /// color keep their previous values.
    /// </summary>
    public void SetProblem(CityResourceBin resourceBin, UnitProblem.UnitProblemEntry problemEntry)
	{
        this.group.alpha = 1f;
        this.tooltip.text = string.Empty;
        if (resourceBin != null && problemEntry == null)
        {
            this.icon.sprite = resourceBin.Resource.Icon;
            this.label.text = this.GetOutputPrefix(resourceBin) + this.GetText(resourceBin);
            this.tooltip.text = this.GetTooltip(resourceBin);
            this.background.color = this.fixedColor;
            return;
        }
        if (problemEntry != null)
        {
            UnitProblem.UnitProblemType problemType = problemEntry.problemType;
            this.icon.sprite = problemType.icon;
            // value false is treated as solved: the solved color is shown and the tooltip key gets
            // a "_good" suffix. The solved-critical color is assigned first and then replaced when
            // the problem is not critical.
            if (!problemEntry.value)
            {
                this.background.color = this.criticalSolvedColor;
                if (!problemEntry.isCritical)
                {
                    this.background.color = this.bonusSolvedColor;
                }
                this.tooltip.text = problemEntry.problemType.tooltip + "_good";
            }
            else
            {
                if (problemEntry.isCritical)
                {
                    this.background.color = this.criticalColor;
                }
                else
                {
                    this.background.color = this.bonusColor;
                    // Only active bonus problems are dimmed. Solved problems and critical ones
                    // stay at full alpha.
                    this.group.alpha = 0.4f;
                }
                this.tooltip.text = problemEntry.problemType.tooltip;
            }
            if (resourceBin == null)
            {
                this.label.text = problemType.label;
                return;
            }
            // The input prefix covers fewer resource kinds than the output prefix; for example,
            // Pollution gets none here.
            this.label.text = this.GetInputPrefix(resourceBin) + this.GetText(resourceBin);
        }
	}

    private void Awake()
    {
        this.tooltip = base.GetComponent<TooltipContent>();
    }

	/// <summary>
	/// Maps the construction type to a string id. Any value outside the five listed cases falls
	/// back to the same id as Sand.
	/// </summary>
	private string GetConstructionStringId(ConstructionType constructionType)
	{
		switch (constructionType)
		{
		case ConstructionType.Sand:
			return "@construction_0";
		case ConstructionType.Mud:
			return "@construction_1";
		case ConstructionType.Iron:
			return "@construction_2";
		case ConstructionType.Steel:
			return "@construction_3";
		case ConstructionType.Diamond:
			return "@construction_4";
		default:
			return "@construction_0";
		}
	}

    private string GetInputPrefix(CityResourceBin resourceBin)
    {
        if (resourceBin.Resource.Name.Contains("Energy"))
        {
            return "[input] ";
        }
        if (resourceBin.Resource.Name.Contains("Population"))
        {
            return "[input] ";
        }
        if (resourceBin.Resource.Name.Contains("Phone"))
        {
            return "[input] ";
        }
        if (resourceBin.Resource.Name.Contains("Internet"))
        {
            return "[input] ";
        }
        return string.Empty;
    }

    private string GetOutputPrefix(CityResourceBin resourceBin)
    {
        if (resourceBin.Resource.Name.Contains("Pollution"))
        {
            return "[output] ";
        }
        if (resourceBin.Resource.Name.Contains("Energy"))
        {
            return "[output] ";
        }
        if (resourceBin.Resource.Name.Contains("Population"))
        {
            return "[output] ";
        }
        if (resourceBin.Resource.Name.Contains("Phone"))
        {
            return "[output] ";
        }
        if (resourceBin.Resource.Name.Contains("Internet"))
        {
            return "[output] ";
        }
        return string.Empty;
    }

    /// <summary>
    /// Picks the format by resource name. Construction casts Value to a ConstructionType, and
    /// Pollution shows "Value / Max". Happiness shows Value out of 100 with a multiplier of (Bonus
    /// - 100) / 100; for example, Bonus 250 gives 1.5. Other resources show Value over Max + Bonus;
    /// for example, Value 3, Max 10 and Bonus 2 give "3 / 12 (+2)".
    /// </summary>
    private string GetText(CityResourceBin resource)
    {
        if (resource.Resource.name == "Construction")
        {
            return this.GetConstructionStringId((ConstructionType)resource.Value);
        }
        if (resource.Resource.name.Contains("Pollution"))
        {
            return string.Concat(new object[]
            {
                resource.Value,
                " / ",
                resource.Max
            });
        }
        if (resource.Resource.name.Contains("Happiness"))
        {
            int value = resource.Value;
            float multiplier = (float)resource.Bonus - 100f;
            multiplier /= 100f;
            string text = string.Empty;
            // Three color tags by range: 1.0 or more, 0.0 up to 1.0, and negative.
            if (multiplier >= 1f)
            {
                text = "<color=#4A9146>";
            }
            else if (multiplier >= 0f)
            {
                text = "<color=#F09929>";
            }
            else
            {
                text = "<color=#CC4545>";
            }
            return string.Concat(new object[]
            {
                value,
                " / 100 (<b>",
                text,
                multiplier.ToString("0.0"),
                "x</color></b>)"
            });
        }
        // The bonus note appears only for positive bonuses. A zero or negative bonus still changes
        // the shown maximum.
        string bonusText = (resource.Bonus > 0) ? (" (<b><color=#4A9146>+" + resource.Bonus + "</color></b>)") : string.Empty;
        return string.Concat(new object[]
        {
            resource.Value,
            " / ",
            resource.Max + resource.Bonus,
            bonusText
        });
    }

    /// <summary>
    /// Exact names are checked first. After that, Energy and Pollution are matched by substring and
    /// narrowed by sub-type, each with a generic key as fallback. Any other resource gets an empty
    /// tooltip.
    /// </summary>
    private string GetTooltip(CityResourceBin resource)
    {
        if (resource.Resource.name == "Construction")
        {
            return "@problem_output_construction";
        }
        if (resource.Resource.name == "Happiness")
        {
            return "@problem_happiness_growth";
        }
        if (resource.Resource.name == "Internet")
        {
            return "@problem_output_internet";
        }
        if (resource.Resource.name == "Phone")
        {
            return "@problem_output_phone";
        }
        if (resource.Resource.name == "Population")
        {
            return "@problem_output_population";
        }
        if (resource.Resource.name.Contains("Energy"))
        {
            if (resource.Resource.name.Contains("High"))
            {
                return "@problem_output_high_energy";
            }
            if (resource.Resource.name.Contains("Medium"))
            {
                return "@problem_output_medium_energy";
            }
            if (resource.Resource.name.Contains("Low"))
            {
                return "@problem_output_low_energy";
            }
            return "@problem_output_energy";
        }
        else
        {
            if (resource.Resource.name.Contains("Pollution"))
            {
                if (resource.Resource.name.Contains("Air"))
                {
                    return "@problem_output_air_pollution";
                }
                if (resource.Resource.name.Contains("Ground"))
                {
                    return "@problem_output_ground_pollution";
                }
                if (resource.Resource.name.Contains("Water"))
                {
                    return "@problem_output_water_pollution";
                }
                return "@problem_output_pollution";
            }
            return string.Empty;
        }
    }
}
