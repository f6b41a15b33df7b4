/// <summary>
/// Editor wrapper for a ServiceObjective of the Education service type. It exposes Count as an
/// integer field with a Schools suffix, and new instances start with a count of one.
/// </summary>
[GameEditorSection("@editor_education_section")]
public class DecoratorEducationObjective : ServiceObjective {
	[GameEditorField("@editor_education_count", GameEditorFieldType.IntField, Suffix="Schools")]
	public int DecoratedCount {
		get { return this.Count; }
		set { this.Count = value; }
	}

	public override void GameBehaviourDefaultInitialize () {
		base.GameBehaviourDefaultInitialize ();
		this.ObjectiveId = "EducationObjective";
		this.ObjectiveLabel = "@education_objective";
		this.ServiceType = ServiceType.Education;
		this.Count = 1;
	}
}
