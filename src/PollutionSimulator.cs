/*
 * Rebuilds the three pollution layers on each update. It clears them to zero, resets every
 * source's output to 1, lets each filter unit without critical problems reduce its neighbours, and
 * then has each source without critical problems write its pollution. Filters must run after the
 * reset and before the sources apply, or the reductions would be lost or come too late.
 */
using System.Linq;

public class PollutionSimulator : GameBehaviour {

	DataLayer pollutionAir;
	DataLayer pollutionGround;
	DataLayer pollutionWater;

	public override int Frequency {
		get { return 7; }
	}
	protected override int FrequencyVariation {
		get {
			return 3;
		}
	}

	public override void OnBehaviourUpdate () {
		this.pollutionAir.ClearData (0);
		this.pollutionGround.ClearData (0);
		this.pollutionWater.ClearData (0);
		// Collected once so that the reset pass and the apply pass visit the same sources.
		PollutionSource[] sources = this.UnitsLayer.GetUnitsWithTrait<PollutionSource> ().ToArray ();

		foreach(PollutionSource source in sources) {
			source.Output = 1f;
		}

		foreach(PollutionFilter filter in this.UnitsLayer.GetUnitsWithTrait<PollutionFilter> ()) {
			if(filter.Unit.NoCriticalProblems) {
				filter.ApplyFilter ();
			}
		}

		foreach(PollutionSource source in sources) {
			if(source.Unit.NoCriticalProblems) {
				source.ApplyPollution ();
			}
		}
	}

	public override void OnBehaviourStart (bool isLoading) {
		this.pollutionAir = this.City.GetLayer<DataLayer> (PollutionTraits.Layer (PollutionType.Air));
		this.pollutionGround = this.City.GetLayer<DataLayer> (PollutionTraits.Layer (PollutionType.Ground));
		this.pollutionWater = this.City.GetLayer<DataLayer> (PollutionTraits.Layer (PollutionType.Water));
	}
}
