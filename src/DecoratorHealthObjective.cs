/// <summary>
/// Editor wrapper for a ServiceObjective of the Health service type. It exposes Count as an integer
/// field with a Hospitals suffix, and new instances start at one.
/// </summary>
[GameEditorSection("@editor_health_section")]
public class DecoratorHealthObjective : ServiceObjective {
	[GameEditorField("@editor_health_count", GameEditorFieldType.IntField, Suffix="Hospitals")]
	public int DecoratedCount {
		get { return this.Count; }
		set { this.Count = value; }
	}

	public override void GameBehaviourDefaultInitialize () {
		base.GameBehaviourDefaultInitialize ();
		this.ObjectiveId = "HealthObjective";
		this.ObjectiveLabel = "@health_objective";
		this.ServiceType = ServiceType.Health;
		this.Count = 1;
	}
}
