/// <summary>
/// Editor wrapper for a pollution CoverageObjective that exposes Target as a 0 to 100 percent
/// slider under its own label. New instances track the PollutionConsumer trait and the Pollution
/// problem and start at 100.
/// </summary>
[GameEditorSection("@editor_pollution_section")]
public class DecoratorPollutionObjective : CoverageObjective {
	[GameEditorField("@editor_pollution_coverage", GameEditorFieldType.SliderField, MinInt=0, MaxInt=100, Suffix="%")]
	public int CoverageTarget {
		get { return this.Target; }
		set { this.Target = value; }
	}

	public override void GameBehaviourDefaultInitialize () {
		base.GameBehaviourDefaultInitialize ();
		this.ObjectiveId = "PollutionConsumerCoverage";
		this.ObjectiveLabel = "@pollution_objective";
		this.Problems = new string[] {"Pollution"};
		this.Traits = new string[] {"PollutionConsumer"};
		this.Target = 100;
	}
}
