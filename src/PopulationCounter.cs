/// <summary>
/// Recalculates the city population only when the needsToRecalculatePopulation flag is set, as
/// Residence does, and clears the flag before recalculating.
/// </summary>
public class PopulationCounter : GameBehaviour {

	public override int Frequency {
		get { return 7; }
	}
	protected override int FrequencyVariation {
		get {
			return 3;
		}
	}

	public override void OnBehaviourUpdate () {
		if(this.City.HasFlag("needsToRecalculatePopulation")) {
			this.City.RemoveFlag("needsToRecalculatePopulation");
			this.City.RecalculatePopulation();
		}
	}
}
