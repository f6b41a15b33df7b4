using System.Collections.Generic;

public class MoneySimulator : MonthlyBehaviour
{
	protected override void OnMonthStart()
	{
		// Unlimited-money games skip the whole booking, so Income is not updated.
		if (MonoSingleton<Game>.Instance.Setup.IsUnlimitedMoney)
		{
			return;
		}
		int num = 0;
		IEnumerable<Maintenance> unitsWithTrait = UnitsLayer.GetUnitsWithTrait<Maintenance>();
		foreach (Maintenance item in unitsWithTrait)
		{
			int value = item.Value;
			if (value == 0)
			{
				continue;
			}
			// num tracks the net monthly change: upkeep of units and network layers minus, then
			// profit plus.
			num -= value;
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
				num -= maintenanceCost;
				City.Money -= maintenanceCost;
			}
		}
		IEnumerable<Profit> unitsWithTrait2 = UnitsLayer.GetUnitsWithTrait<Profit>();
		foreach (Profit item2 in unitsWithTrait2)
		{
			int value2 = item2.Value;
			if (value2 == 0)
			{
				continue;
			}
			num += value2;
			City.Money += value2;
			if (MonoSingleton<Game>.Instance.showMoney && value2 > 0)
			{
				MonoSingleton<MoneySpawner>.Instance.SpawnAt(value2, item2.Unit.Center);
			}
		}
		// Only the net figure is stored; the individual items are applied to Money directly.
		MonoSingleton<Game>.Instance.City.Income = num;
	}
}
