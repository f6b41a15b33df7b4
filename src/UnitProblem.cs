/*
 * Tracks named problems on a unit: each is registered once against a configured type and then
 * switched on or off by id. Add and Remove only work on problems that are already registered, and
 * each change rebuilds the list of icons to show and sets the unit's disabled flag. Tick steps the
 * sprite through the shown problems, one per call. A non-empty list of forced ids replaces the
 * default filter that shows only critical problems.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UnitProblem : MonoBehaviour
{

	public class UnitProblemEntry
	{
		public bool isCritical;
		public UnitProblemType problemType;
		public bool value;
	}

	[Serializable]
	public class UnitProblemType
	{
		public Sprite hiresIcon;
		public Sprite icon;
		public string id;
		public string label;
		public CityResource resource;
		public string tooltip;
		public int priority;
	}


	/// <summary>
	/// Counts non-critical entries that are currently off, while CriticalCount counts critical
	/// entries that are currently on.
	/// </summary>
	public int BonusCount => unitProblemEntries.Count(p => !p.isCritical && !p.value);

	public int CriticalCount => unitProblemEntries.Count(p => p.isCritical && p.value);

	/// <summary>
	/// Position in showProblems of the next icon to draw; it can fall past the end when the list
	/// shrinks.
	/// </summary>
	private int index;
	public List<UnitProblemType> problemTypes = new List<UnitProblemType>();
	private readonly List<string> forcedProblemIds = new List<string>();
	private readonly List<UnitProblemType> showProblems = new List<UnitProblemType>();
	private readonly List<UnitProblemEntry> unitProblemEntries = new List<UnitProblemEntry>();
	private SpriteRenderer spriteRenderer;
	private Unit unit;


	public void Add(string problem)
	{
		Set(problem, true);
	}

	public IEnumerable<UnitProblemEntry> GetCriticalProblems()
	{
		return unitProblemEntries.Where(unitProblemEntry => unitProblemEntry.value && unitProblemEntry.isCritical);
	}

	public IEnumerable<UnitProblemEntry> GetProblems()
	{
		return unitProblemEntries;
	}

	public void Initialize(Unit unit)
	{
		// The unit is looked up among this object's parents, and it must be set before any Set
		// call because Set writes unit.Disabled.
		this.unit = GetComponentInParent<Unit>();
		spriteRenderer.enabled = false;
	}

	public void Register(string problem, bool isCritical)
	{
		// A second registration is ignored, so the first isCritical flag is kept.
		if (GetUnitProblemEntry(problem) != null)
		{
			return;
		}

		UnitProblemType unitProblemType = GetUnitProblemType(problem);
		if (unitProblemType == null)
		{
			Debug.Log("Invalid problem: " + problem);
			return;
		}

		// New entries start inactive until Add is called.
		UnitProblemEntry unitProblemEntry = new UnitProblemEntry
		{
			problemType = unitProblemType,
			isCritical = isCritical,
			value = false
		};

		unitProblemEntries.Add(unitProblemEntry);
	}

	public void Remove(string problem)
	{
		Set(problem, false);
	}

	public void SetForcedProblem(string id)
	{
		forcedProblemIds.Clear();
		if (!string.IsNullOrEmpty(id))
		{
			// For example, "a;b" forces both a and b, while a null or empty id clears forcing.
			forcedProblemIds.AddRange(id.Split(';'));
		}

		UpdateShown();
	}

	public void Tick()
	{
		UpdateIcon();
	}


	private void Awake()
	{
		spriteRenderer = GetComponentInChildren<SpriteRenderer>();
	}

	private UnitProblemEntry GetUnitProblemEntry(string problem)
	{
		return unitProblemEntries.FirstOrDefault(p => p.problemType.id == problem);
	}

	private UnitProblemType GetUnitProblemType(string name)
	{
		return problemTypes.FirstOrDefault(pt => pt.id == name);
	}

	private void Set(string problem, bool value)
	{
		UnitProblemEntry unitProblemEntry = GetUnitProblemEntry(problem);
		if (unitProblemEntry == null)
		{
			Debug.Log("Problem not registered: " + problem);
			return;
		}

		unitProblemEntry.value = value;
		UpdateShown();
		UpdateUnitDisabledState();
	}

	private void UpdateIcon()
	{
		if (showProblems.Count == 0)
		{
			spriteRenderer.enabled = false;
			return;
		}

		// Resets the position because showProblems may have shrunk since the last tick.
		if (index >= showProblems.Count)
		{
			index = 0;
		}

		UnitProblemType problemToShow = showProblems[index];
		spriteRenderer.enabled = true;
		spriteRenderer.sprite = problemToShow.hiresIcon;
		// With three shown problems, the index goes 0, 1, 2, 0.
		index = (index + 1) % showProblems.Count;
	}

	private void UpdateShown()
	{
		showProblems.Clear();
		// With no forced ids, only active critical problems are shown; otherwise every active
		// problem whose id is listed is shown, critical or not.
		showProblems.AddRange(forcedProblemIds.Count == 0
			? unitProblemEntries.Where(entry => entry.isCritical && entry.value).Select(entry => entry.problemType).ToArray()
			: unitProblemEntries.Where(entry => forcedProblemIds.Contains(entry.problemType.id) && entry.value).Select(entry => entry.problemType).ToArray());
	}

	private void UpdateUnitDisabledState()
	{
		unit.Disabled = CriticalCount > 0;
	}


	public bool HasProblem(string id)
	{
		UnitProblemEntry unitProblemEntry = GetUnitProblemEntry(id);

		// Ids that were never registered report false.
		return unitProblemEntry != null && unitProblemEntry.value;
	}

}
