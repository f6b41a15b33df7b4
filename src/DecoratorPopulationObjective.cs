/// <summary>
/// Population objective for the editor. Default initialization sets the target to 50000, and the
/// class adds no editable field of its own.
/// </summary>
[GameEditorSection("@editor_population_section")]
public class DecoratorPopulationObjective : PopulationObjective {
	public override void GameBehaviourDefaultInitialize () {
		base.GameBehaviourDefaultInitialize ();
		this.ObjectiveId = "PopulationObjective";
		this.ObjectiveLabel = "@population_objective";
		this.Population = 50000;
	}
}
