/// <summary>
/// Monthly budget pass, skipped when the game has unlimited money. It subtracts each unit's nonzero
/// Maintenance value and each graph layer's positive maintenance cost from City.Money, and adds
/// each unit's nonzero Profit value. The net sum is stored as the city's Income. When money display
/// is on, floating amounts appear over units for positive upkeep and positive profit.
/// </summary>
public class MoneySimulator : MonthlyBehaviour
{
	protected override void OnMonthStart()
	{
		if (MonoSingleton<Game>.Instance.Setup.IsUnlimitedMoney)
		{
			return;
		}
		int income = 0;
		foreach (Maintenance item in UnitsLayer.GetUnitsWithTrait<Maintenance>())
		{
			int value = item.Value;
			if (value == 0)
			{
				continue;
			}
			// income tracks the net monthly change: upkeep of units and network layers minus, then
			// profit plus.
			income -= value;
			City.Money -= value;
			if (MonoSingleton<Game>.Instance.showMoney && value > 0)
			{
				MonoSingleton<MoneySpawner>.Instance.SpawnAt(-value, item.Unit.Center);
			}
		}
		foreach (GraphLayer layer in City.GetLayers<GraphLayer>())
		{
			int maintenanceCost = layer.MaintenanceCost;
			if (maintenanceCost > 0)
			{
				income -= maintenanceCost;
				City.Money -= maintenanceCost;
			}
		}
		foreach (Profit profit in UnitsLayer.GetUnitsWithTrait<Profit>())
		{
			int amount = profit.Value;
			if (amount == 0)
			{
				continue;
			}
			income += amount;
			City.Money += amount;
			if (MonoSingleton<Game>.Instance.showMoney && amount > 0)
			{
				MonoSingleton<MoneySpawner>.Instance.SpawnAt(amount, profit.Unit.Center);
			}
		}
		MonoSingleton<Game>.Instance.City.Income = income;
	}
}
