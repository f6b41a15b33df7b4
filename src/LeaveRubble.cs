/*
 * Unless the unit is removed by bulldozer, covers every tile of its footprint with rubble. One
 * random variant is used for the whole unit.
 */
using UnityEngine;

public class LeaveRubble : GameBehaviour
{
	protected override void OnBehaviourEnd(bool isBulldozer)
	{
		if (isBulldozer)
		{
			return;
		}
		UnitsLayer unitsLayer = City.GetLayer<UnitsLayer>("Units");
		PropsLayer propsLayer = City.GetLayer<PropsLayer>("Props");
		int variant = Random.Range(0, propsLayer.RubbleCount);
		foreach (TileIndex item in Unit.Footprint)
		{
			propsLayer.CreateRubble(item, variant);
		}
	}
}
