/// <summary>
/// Editor wrapper for a MoneyObjective that exposes Value as an integer field. Default
/// initialization turns UseIncome off.
/// </summary>
[GameEditorSection("@editor_money_section")]
public class DecoratorMoneyObjective : MoneyObjective {
	[GameEditorField("@editor_money_value", GameEditorFieldType.IntField)]
	public int MoneyValue {
		get { return this.Value; }
		set { this.Value = value; }
	}

	public override void GameBehaviourDefaultInitialize () {
		base.GameBehaviourDefaultInitialize ();
		this.ObjectiveId = "MoneyObjective";
		this.ObjectiveLabel = "@money_objective";
		this.UseIncome = false;
	}
}
