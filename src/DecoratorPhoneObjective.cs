/// <summary>
/// Editor wrapper for a phone CoverageObjective that exposes Target as a 0 to 100 percent slider.
/// New instances track the PhoneConsumer trait and the Phone problem and start at 100.
/// </summary>
[GameEditorSection("@editor_phone_section")]
public class DecoratorPhoneObjective : CoverageObjective {
	[GameEditorField("@editor_coverage", GameEditorFieldType.SliderField, MinInt=0, MaxInt=100, Suffix="%")]
	public int CoverageTarget {
		get { return this.Target; }
		set { this.Target = value; }
	}

	public override void GameBehaviourDefaultInitialize () {
		base.GameBehaviourDefaultInitialize ();
		this.ObjectiveId = "PhoneConsumerCoverage";
		this.ObjectiveLabel = "@phone_coverage_objective";
		this.Problems = new string[] {"Phone"};
		this.Traits = new string[] {"PhoneConsumer"};
		this.Target = 100;
	}
}
