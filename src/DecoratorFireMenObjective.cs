/// <summary>
/// Editor wrapper for a ServiceObjective of the FireMen service type. It exposes Count as an
/// integer field with a Fire Stations suffix, and new instances start at one.
/// </summary>
[GameEditorSection("@editor_firemen_section")]
public class DecoratorFireMenObjective : ServiceObjective {
	[GameEditorField("@editor_firemen_count", GameEditorFieldType.IntField, Suffix="Fire Stations")]
	public int DecoratedCount {
		get { return this.Count; }
		set { this.Count = value; }
	}

	public override void GameBehaviourDefaultInitialize () {
		base.GameBehaviourDefaultInitialize ();
		this.ObjectiveId = "FireMenObjective";
		this.ObjectiveLabel = "@firemen_objective";
		this.ServiceType = ServiceType.FireMen;
		this.Count = 1;
	}
}
