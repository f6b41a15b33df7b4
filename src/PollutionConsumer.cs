/*
 * Gives a unit the Pollution problem when the worst average of air, ground or water pollution over
 * its footprint reaches maxPollution. OnBehaviourStart looks up the three layers, registers the
 * problem with its critical setting and runs a first check. Each update then repeats the check and
 * adds or removes the problem.
 */
using System.Linq;
using UnityEngine;

public class PollutionConsumer : GameBehaviour {

	public bool isCritical = true;
	public float maxPollution = 50;

	bool hasPollution;
	DataLayer pollutionAir;
	DataLayer pollutionGround;
	DataLayer pollutionWater;

	public override int Frequency {
		get { return 7; }
	}
	public override bool IsTrait {
		get { return true; }
	}
	protected override int FrequencyVariation {
		get {
			return 3;
		}
	}

	public override void OnBehaviourUpdate () {
		this.CheckPollution ();
		this.UpdateUnitProblems ();
	}

	private void CheckPollution () {
		float air = this.pollutionAir.GetAverage (TileRegion.Validate (this.Unit.Footprint, this.City));
		float ground = this.pollutionGround.GetAverage (TileRegion.Validate (this.Unit.Footprint, this.City));
		float water = this.pollutionWater.GetAverage (TileRegion.Validate (this.Unit.Footprint, this.City));
		// Takes the highest of the three, so one bad kind is enough. With the default threshold of
		// 50, averages of 10, 60 and 20 give 60, which sets the problem.
		float result = Mathf.Max (air, ground, water);
		this.hasPollution = result >= this.maxPollution;
	}

	public override void OnBehaviourStart (bool isLoading) {
		this.pollutionAir = this.City.GetLayer<DataLayer> (PollutionTraits.Layer (PollutionType.Air));
		this.pollutionGround = this.City.GetLayer<DataLayer> (PollutionTraits.Layer (PollutionType.Ground));
		this.pollutionWater = this.City.GetLayer<DataLayer> (PollutionTraits.Layer (PollutionType.Water));
		this.Unit.RegisterProblem ("Pollution", this.isCritical);
		this.CheckPollution ();
		this.UpdateUnitProblems ();
	}

	private void UpdateUnitProblems () {
		if (this.hasPollution) {
			this.Unit.AddProblem("Pollution");
		}
		else {
			this.Unit.RemoveProblem ("Pollution");
		}
	}
}
