/*
 * Grows or shrinks a home's population on each update from the average happiness over its
 * footprint, and shrinks it whenever the unit has critical problems. Every change raises the flag
 * that PopulationCounter watches, so the city total is recomputed later rather than on each write.
 */
using System.Linq;
using UnityEngine;

public class Residence : GameBehaviour {

	public int maxPopulation = 0;
	private CityResourceBin happiness;
	private DataLayer happinessLayer;
	private CityResourceBin population;

	public override int Frequency {
		get { return 7; }
	}

	public bool IsEmpty {
		get {
			return this.population.IsEmpty;
		}
	}
	public bool IsFull {
		get {
			return this.population.IsFull;
		}
	}
	public override bool IsTrait {
		get { return true; }
	}
	public int Population {
		get { return this.population.Value; }
		set {
			this.population.Value = value;
			this.City.AddFlag("needsToRecalculatePopulation");
		}
	}

	protected override int FrequencyVariation {
		get {
			return 3;
		}
	}

	public override void OnBehaviourUpdate () {
		// The step is 5% of capacity and at least 1: a capacity of 100 gives 5, and a capacity of
		// 10 gives 1.
		int factor = Mathf.RoundToInt(Mathf.Max(this.maxPopulation * 0.05f, 1f));
		int bonus = this.Unit.BonusCount * factor;
		if(this.population.Bonus != bonus) {
			this.population.Bonus = bonus;
			this.City.AddFlag("needsToRecalculatePopulation");
		}
		int delta = 0;
		if(this.Unit.HasCriticalProblems) {
			delta = -factor;
			this.happiness.Value = 0;
			this.happiness.Bonus = 0;
		}
		else {
			float average = Mathf.Clamp(this.happinessLayer.GetAverage(this.Unit.Footprint), 0f, 100f);
			float happinessFactor;
			if(average <= 50f) {
				// Piecewise mapping: an average of 0 gives -1, 25 gives 0, 50 gives 1, and 100
				// gives 2.
				happinessFactor = -1f + (average / 25f);
			}
			else {
				happinessFactor = 1f + ((average - 50f) / 50f);
			}
			float change = factor * happinessFactor;
			// Rounds away from zero, so any non-zero change moves at least one resident. With a
			// step of 1 and an average of 30, the change is 0.2, which rounds up to 1.
			delta = change > 0f ? Mathf.CeilToInt (change) : Mathf.FloorToInt (change);
			this.happiness.Value = Mathf.RoundToInt(average);
			// Stored as a percentage offset by 100, so a factor of -1 shows 0 and a factor of 2
			// shows 300.
			this.happiness.Bonus = Mathf.RoundToInt (happinessFactor * 100f) + 100;
		}
		this.Population += delta;
	}

	protected override void OnBehaviourEnd (bool isBulldozer) {
		this.City.AddFlag("needsToRecalculatePopulation");
	}

	public override void OnBehaviourStart (bool isLoading) {
		this.population = this.Unit.Resources.GetBin("Population");
		this.happiness = this.Unit.Resources.GetBin("Happiness");
		this.happiness.Max = 100;
		this.happinessLayer = this.City.GetLayer<DataLayer>("Happiness");
		this.population.Max = this.maxPopulation;
	}
}
