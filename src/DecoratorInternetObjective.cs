/// <summary>
/// Editor wrapper for an internet CoverageObjective that exposes Target as a 0 to 100 percent
/// slider. New instances track the InternetConsumer trait and the Internet problem and start at
/// 100.
/// </summary>
[GameEditorSection("@editor_internet_section")]
public class DecoratorInternetObjective : CoverageObjective {
	[GameEditorField("@editor_coverage", GameEditorFieldType.SliderField, MinInt=0, MaxInt=100, Suffix="%")]
	public int CoverageTarget {
		get { return this.Target; }
		set { this.Target = value; }
	}

	public override void GameBehaviourDefaultInitialize () {
		base.GameBehaviourDefaultInitialize ();
		this.ObjectiveId = "InternetConsumerCoverage";
		this.ObjectiveLabel = "@isp_coverage_objective";
		this.Problems = new string[] {"Internet"};
		this.Traits = new string[] {"InternetConsumer"};
		this.Target = 100;
	}
}
