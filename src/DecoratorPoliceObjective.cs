/// <summary>
/// Editor wrapper for a ServiceObjective of the Police service type. It exposes Count as an integer
/// field with a Police Stations suffix, and new instances start at one.
/// </summary>
[GameEditorSection("@editor_police_section")]
public class DecoratorPoliceObjective : ServiceObjective {
	[GameEditorField("@editor_police_count", GameEditorFieldType.IntField, Suffix="Police Stations")]
	public int DecoratedCount {
		get { return this.Count; }
		set { this.Count = value; }
	}

	public override void GameBehaviourDefaultInitialize () {
		base.GameBehaviourDefaultInitialize ();
		this.ObjectiveId = "PoliceObjective";
		this.ObjectiveLabel = "@police_objective";
		this.ServiceType = ServiceType.Police;
		this.Count = 1;
	}
}
