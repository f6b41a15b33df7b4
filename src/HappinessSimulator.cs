/// <summary>
/// Rebuilds the Happiness data layer on each update. Every tile of the City.Size square first gets
/// baseLine, lowered by heightPenalty for each unit of the tile's max terrain height when that
/// height is above zero; height 3 with the defaults gives 50 - 15 = 35. Then each HappinessSource
/// applies its effect: sources with a negative Max always apply, and the rest apply only when their
/// unit has no critical problems.
/// </summary>
public class HappinessSimulator : GameBehaviour
{
	private DataLayer happinessLayer;

	private TerrainLayer terrainLayer;

	public int baseLine = 50;

	public int heightPenalty = 5;

	public override int Frequency
	{
		get
		{
			return 7;
		}
	}

	protected override int FrequencyVariation
	{
		get
		{
			return 3;
		}
	}

	public override void OnBehaviourUpdate()
	{
		for (int i = 0; i < City.Size; i++)
		{
			for (int j = 0; j < City.Size; j++)
			{
				TileIndex tileIndex = new TileIndex(i, j);
				int maxHeightInt = terrainLayer.GetMaxHeightInt(tileIndex);
				if (maxHeightInt <= 0)
				{
					happinessLayer.SetValue(tileIndex, baseLine);
				}
				else
				{
					happinessLayer.SetValue(tileIndex, baseLine - maxHeightInt * heightPenalty);
				}
			}
		}
		foreach (HappinessSource item in UnitsLayer.GetUnitsWithTrait<HappinessSource>())
		{
			if (item.Max < 0)
			{
				item.ApplyHappiness();
			}
			else if (!item.Unit.HasCriticalProblems)
			{
				item.ApplyHappiness();
			}
		}
	}

	public override void OnBehaviourStart(bool isLoading)
	{
		terrainLayer = City.GetLayer<TerrainLayer>("Terrain");
		happinessLayer = City.GetLayer<DataLayer>("Happiness");
	}
}
