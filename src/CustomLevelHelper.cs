public static class CustomLevelHelper {

	/// <summary>
	/// Reuses the existing component or adds one, then sets the header and the first page.
	/// </summary>
	public static void SetStartMessage (LevelBehaviours target, string title, string content) {
		ScenarioStartMessage message = LevelBehaviourHelper.GetOrCreateComponent<ScenarioStartMessage>(target.gameObject, false);
		// A newly added component has no message, so a one-page message is built.
		if(message.message == null) {
			message.message = InformationBoxContent.MakeOnePageMessage (title, content);
		}
		else {
			message.message.header = title;
			message.message.pages[0].body = content;
		}
	}
	public static void SetEndMessage (LevelBehaviours target, string title, string content) {
		ScenarioEndMessage message = LevelBehaviourHelper.GetOrCreateComponent<ScenarioEndMessage>(target.gameObject, false);
		if(message.message == null) {
			message.message = InformationBoxContent.MakeOnePageMessage (title, content);
		}
		else {
			message.message.header = title;
			message.message.pages[0].body = content;
		}
	}

	public static void SetPopulationObjective (LevelBehaviours target, int value) {
		PopulationObjective component = LevelBehaviourHelper.GetOrCreateComponent<PopulationObjective>(target.gameObject, false);
		component.ObjectiveId = "PopulationObjective";
		component.ObjectiveLabel = "@population_objective";
		component.Population = value;
	}
	public static void SetTimeObjective (LevelBehaviours target, int value) {
		TimeObjective component = LevelBehaviourHelper.GetOrCreateComponent<TimeObjective>(target.gameObject, false);
		component.ObjectiveId = "TimeObjective";
		component.ObjectiveLabel = "@time_objective";
		component.Days = value;
	}
	/// <summary>
	/// This shares MoneyObjective with SetPositiveIncomeObjective, so whichever runs last sets the
	/// id and the mode.
	/// </summary>
	public static void SetMoneyObjective (LevelBehaviours target, int value) {
		MoneyObjective component = LevelBehaviourHelper.GetOrCreateComponent<MoneyObjective>(target.gameObject, false);
		component.ObjectiveId = "MoneyObjective";
		component.ObjectiveLabel = "@money_objective";
		component.Value = value;
		component.UseIncome = false;
	}
	public static void SetPositiveIncomeObjective (LevelBehaviours target) {
		MoneyObjective component = LevelBehaviourHelper.GetOrCreateComponent<MoneyObjective>(target.gameObject, false);
		component.ObjectiveId = "PositiveIncomeObjective";
		component.ObjectiveLabel = "@positive_income_objective";
		// With UseIncome set, a Value of 0 is the threshold for income.
		component.Value = 0;
		component.UseIncome = true;
	}
	public static void SetStartingMoney (LevelBehaviours target, int value) {
		ScenarioStartMoney component = LevelBehaviourHelper.GetOrCreateComponent<ScenarioStartMoney>(target.gameObject, false);
		component.Money = value;
	}
}
