/// <summary>
/// Editor wrapper for a MoneyObjective that exposes Value as an integer field. Unlike the money
/// variant, default initialization sets UseIncome to true.
/// </summary>
[GameEditorSection("@editor_income_section")]
public class DecoratorIncomeObjective : MoneyObjective {
	[GameEditorField("@editor_income_value", GameEditorFieldType.IntField)]
	public int IncomeValue {
		get { return this.Value; }
		set { this.Value = value; }
	}

	public override void GameBehaviourDefaultInitialize () {
		base.GameBehaviourDefaultInitialize ();
		this.ObjectiveId = "IncomeObjective";
		this.ObjectiveLabel = "@income_objective";
		this.UseIncome = true;
	}
}
