/// <summary>
/// Editor wrapper for an energy CoverageObjective that exposes Target as a 0 to 100 percent slider.
/// New instances track the high, medium and low energy consumer traits and problems and start with
/// a target of 100.
/// </summary>
[GameEditorSection("@editor_energy_section")]
public class DecoratorEnergyObjective : CoverageObjective {
	[GameEditorField("@editor_coverage", GameEditorFieldType.SliderField, MinInt=0, MaxInt=100, Suffix="%")]
	public int CoverageTarget {
		get { return this.Target; }
		set { this.Target = value; }
	}

	public override void GameBehaviourDefaultInitialize () {
		base.GameBehaviourDefaultInitialize ();
		this.ObjectiveId = "EnergyConsumerCoverage";
		this.ObjectiveLabel = "@energy_coverage_objective";
		this.Problems = new string[] {"HighEnergy", "MediumEnergy", "LowEnergy"};
		this.Traits = new string[] {"HighEnergyConsumer", "MediumEnergyConsumer", "LowEnergyConsumer"};
		this.Target = 100;
	}
}
