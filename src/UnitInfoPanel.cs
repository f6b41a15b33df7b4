/*
 * Shows the selected unit's resources, problems, maintenance and income. Show moves the Selected
 * flag from the previous unit to the new one and rebuilds the content. Start also schedules
 * UpdateContent every 5 seconds, which does nothing while no unit is set. UpdateContent clears the
 * container and builds a flat entry list in three groups: standalone resources, critical problems,
 * then standard problems. LineBreak null padding separates the groups. RebuildInterface creates
 * one entry GUI per entry and a placeholder object per null. A cost and income text is formatted
 * last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UnitInfoPanel : MonoBehaviour
{
	[SerializeField]
	private GameObject container;
	[SerializeField]
	private TextMeshProUGUI costProfitLabel;
	private Unit currentUnit;
	[SerializeField]
	private GameObject fakePrefab;
	[SerializeField]
	private Image thumbnail;
	[SerializeField]
	private TooltipContent unitInfoTooltip;
	[SerializeField]
	private LocalizedTextBoxPro unitNameLabel;
	[SerializeField]
	private UnitProblemEntryGui unitProblemEntryGuiPrefab;

	/// <summary>
	/// Clears Selected on the current unit before dropping the reference, so no unit stays marked
	/// as selected.
	/// </summary>
	public void Hide()
	{
		if (this.currentUnit != null)
		{
			this.currentUnit.Selected = false;
		}
		this.currentUnit = null;
		base.gameObject.SetActive(false);
	}

	public void Show(Unit unit)
	{
		if (this.currentUnit != null)
		{
			this.currentUnit.Selected = false;
		}
		this.currentUnit = unit;
		if (this.currentUnit != null)
		{
			this.currentUnit.Selected = true;
		}
		this.UpdateContent();
		base.gameObject.SetActive(true);
	}

	/// <summary>
	/// Pads the list with nulls up to the next multiple of three. For example, a count of 7 gives 7
	/// % 3 = 1, so two nulls are added for a count of 9. Counts of 0, 3, 6 and so on are left
	/// unchanged.
	/// </summary>
	private static void LineBreak(List<UnitInfoPanelEntry> unitInfoPanelEntries)
	{
		if (unitInfoPanelEntries.Count % 3 != 0)
		{
			int padding = 3 - unitInfoPanelEntries.Count % 3;
			for (int i = 0; i < padding; i++)
			{
				unitInfoPanelEntries.Add(null);
			}
		}
	}

	/// <summary>
	/// Adds one entry per problem in the given order. It pairs each problem with the city resource
	/// bin for the same resource, or null when the problem has no resource or no bin matches.
	/// </summary>
	private static void ShowProblems(IEnumerable<UnitProblem.UnitProblemEntry> problems, List<CityResourceBin> resources, List<UnitInfoPanelEntry> unitInfoPanelEntries)
	{
		foreach (UnitProblem.UnitProblemEntry unitProblemEntry in problems)
		{
			CityResourceBin cityResourceBin = null;
			if (unitProblemEntry.problemType.resource != null)
			{
                cityResourceBin = resources.FirstOrDefault((CityResourceBin r) => r.Resource == unitProblemEntry.problemType.resource);
			}
			unitInfoPanelEntries.Add(new UnitInfoPanelEntry
			{
				cityResourceBin = cityResourceBin,
				unitProblemEntry = unitProblemEntry
			});
		}
	}

    private static void ShowResources(IEnumerable<CityResourceBin> standaloneResources, List<UnitInfoPanelEntry> unitInfoPanelEntries)
	{
        foreach (CityResourceBin r in standaloneResources)
		{
			unitInfoPanelEntries.Add(new UnitInfoPanelEntry
			{
                cityResourceBin = r,
				unitProblemEntry = null
			});
		}
	}

	/// <summary>
	/// A null entry produces a fakePrefab placeholder so that the padding occupies a slot. A
	/// non-null entry produces a configured UnitProblemEntryGui.
	/// </summary>
	private void RebuildInterface(List<UnitInfoPanelEntry> unitInfoPanelEntries)
	{
		foreach (UnitInfoPanelEntry unitInfoPanelEntry in unitInfoPanelEntries)
		{
			if (unitInfoPanelEntry != null)
			{
				UnitProblemEntryGui unitProblemEntryGui = UnityEngine.Object.Instantiate<UnitProblemEntryGui>(this.unitProblemEntryGuiPrefab);
				unitProblemEntryGui.transform.SetParent(this.container.transform, false);
				unitProblemEntryGui.SetProblem(unitInfoPanelEntry.cityResourceBin, unitInfoPanelEntry.unitProblemEntry);
			}
			else
			{
				GameObject placeholder = UnityEngine.Object.Instantiate<GameObject>(this.fakePrefab);
				placeholder.transform.SetParent(this.container.transform, false);
			}
		}
	}

	private void Start()
	{
        // The first call runs immediately, before Hide has run. It returns early because
        // currentUnit is still null.
        base.InvokeRepeating("UpdateContent", 0f, 5f);
		this.Hide();
	}

	private void UpdateContent()
	{
		if (currentUnit == null)
		{
			return;
		}
        unitInfoTooltip.text = MonoSingleton<Game>.Instance.GetInfoForUnit(currentUnit);
		thumbnail.sprite = currentUnit.Thumbnail;
		thumbnail.enabled = (thumbnail.sprite != null);
        unitNameLabel.text = currentUnit.UnitName;
		// Destroy is deferred to the end of the frame, so old children are still present while the
		// new ones are added below.
		foreach (Transform child in container.transform)
		{
			UnityEngine.Object.Destroy(child.gameObject);
		}
        List<CityResourceBin> resourceBins = currentUnit.Resources.CityResourceBins;
        IEnumerable<UnitProblem.UnitProblemEntry> problems = currentUnit.Problems.GetProblems();
        var entries = new List<UnitInfoPanelEntry>();
        // Keeps only resources that no problem refers to, ordered by the resource's priority. With
        // no problems, All is true and every resource is kept.
        IOrderedEnumerable<CityResourceBin> standaloneResources = from r in resourceBins
            where problems.All((UnitProblem.UnitProblemEntry p) => p.problemType.resource != r.Resource)
            orderby r.Resource.Priority
            select r;
		UnitInfoPanel.ShowResources(standaloneResources, entries);
		UnitInfoPanel.LineBreak(entries);
        IOrderedEnumerable<UnitProblem.UnitProblemEntry> criticalProblems = from p in problems
		where p.isCritical
		orderby p.problemType.priority
		select p;
        UnitInfoPanel.ShowProblems(criticalProblems, resourceBins, entries);
		IOrderedEnumerable<UnitProblem.UnitProblemEntry> standardProblems = from p in problems
		where !p.isCritical
		orderby p.problemType.priority
		select p;
		// The padding sits between the critical and standard problems, so the standard group
		// starts at a multiple of three.
		UnitInfoPanel.LineBreak(entries);
        UnitInfoPanel.ShowProblems(standardProblems, resourceBins, entries);
        RebuildInterface(entries);

        var stringBuilder = new StringBuilder();

        Maintenance maintenance = currentUnit.GetComponent<Maintenance>();

        if (maintenance != null)
        {
            int maintenanceCost = maintenance.Value;
            if (maintenanceCost != 0)
            {
                // Produces a line such as "- <maintenance word>: [-5] [money]". A zero value, or a
                // missing component, adds no line.
                stringBuilder.AppendLine("- " + MonoSingleton<StringTable>.Instance.Localize("@word_maintenace") + ": [-" + maintenanceCost + "] [money]");
            }
        }
        Profit profit = currentUnit.GetComponent<Profit>();

        if (profit != null)
        {
            int income = profit.Value;
            if (income != 0)
            {
                stringBuilder.AppendLine("- " + MonoSingleton<StringTable>.Instance.Localize("@word_income") + ": [+" + income + "] [money]");
            }
        }
        // Trim removes the trailing newline left by AppendLine before the text goes to TextStyler.
        costProfitLabel.text = TextStyler.Process(stringBuilder.ToString().Trim(), "20", "5");
    }

    /// <summary>
    /// One slot in the panel. A resource-only entry has a null unitProblemEntry, and a problem
    /// entry may have a null cityResourceBin.
    /// </summary>
    public class UnitInfoPanelEntry
    {
        public CityResourceBin cityResourceBin;
        public UnitProblem.UnitProblemEntry unitProblemEntry;
    }
}
