/// <summary>
/// Sets up a level object's scenario components from code. Each setter fetches or adds its
/// component through LevelBehaviourHelper.GetOrCreateComponent, with false as the last argument,
/// and then writes that component's fields. The message setters build a one-page message the first
/// time. Later calls overwrite only the header and the first page's body. The objective setters
/// also assign a fixed objective id and a localization label key.
/// </summary>
public static class CustomLevelHelper {

	public static void SetStartMessage (LevelBehaviours target, string title, string content) {
		ScenarioStartMessage message = LevelBehaviourHelper.GetOrCreateComponent<ScenarioStartMessage>(target.gameObject, false);
		// An existing message is edited in place, so any pages after the first keep their text.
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
		PopulationObjective objective = LevelBehaviourHelper.GetOrCreateComponent<PopulationObjective>(target.gameObject, false);
		objective.ObjectiveId = "PopulationObjective";
		objective.ObjectiveLabel = "@population_objective";
		objective.Population = value;
	}
	public static void SetTimeObjective (LevelBehaviours target, int value) {
		TimeObjective objective = LevelBehaviourHelper.GetOrCreateComponent<TimeObjective>(target.gameObject, false);
		objective.ObjectiveId = "TimeObjective";
		objective.ObjectiveLabel = "@time_objective";
		objective.Days = value;
	}
	public static void SetMoneyObjective (LevelBehaviours target, int value) {
		MoneyObjective objective = LevelBehaviourHelper.GetOrCreateComponent<MoneyObjective>(target.gameObject, false);
		objective.ObjectiveId = "MoneyObjective";
		objective.ObjectiveLabel = "@money_objective";
		objective.Value = value;
		objective.UseIncome = false;
	}
	/// <summary>
	/// Uses the same component type as SetMoneyObjective but turns UseIncome on and fixes Value at
	/// 0.
	/// </summary>
	public static void SetPositiveIncomeObjective (LevelBehaviours target) {
		MoneyObjective objective = LevelBehaviourHelper.GetOrCreateComponent<MoneyObjective>(target.gameObject, false);
		objective.ObjectiveId = "PositiveIncomeObjective";
		objective.ObjectiveLabel = "@positive_income_objective";
		objective.Value = 0;
		objective.UseIncome = true;
	}
	public static void SetStartingMoney (LevelBehaviours target, int value) {
		ScenarioStartMoney startMoney = LevelBehaviourHelper.GetOrCreateComponent<ScenarioStartMoney>(target.gameObject, false);
		startMoney.Money = value;
	}
}
