/*
 * A screen that opens and closes together with its UnitInfoPanel and passes the shown unit to it.
 */
using UnityEngine;

public class UnitInfoScreen : BaseScreen
{
	public UnitInfoPanel panel;

	public override void Hide()
	{
		base.Hide();
		this.panel.Hide();
	}

	public void Show(Unit unit)
	{
		this.Show();
		this.panel.Show(unit);
	}
}
