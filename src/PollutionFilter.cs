/*
 * Reduces the output of same-type pollution sources on units next to this one by a fixed fraction.
 * The adjacent tiles are collected once at start. PollutionSimulator resets every output to 1
 * before it calls ApplyFilter.
 */
using System;
using System.Collections.Generic;

public class PollutionFilter : GameBehaviour {

	public PollutionType pollutionType;
	public float amount = 0.5f;

	public override bool IsTrait {
		get { return true; }
	}

	IEnumerable<TileIndex> adjacentTiles;

	public void ApplyFilter () {
		List<PollutionSource> appliedPollutionSources = new List<PollutionSource> ();
		foreach (TileIndex tile in this.adjacentTiles) {
			Unit unit = this.UnitsLayer.GetUnitAt (tile);
			if (unit == null) {
				continue;
			}
			PollutionSource pollutionSource = unit.GetComponent<PollutionSource>();
			if(pollutionSource == null) {
				continue;
			}
			if(pollutionSource.pollutionType != this.pollutionType) {
				continue;
			}
			// A unit covers several tiles, so this list keeps one filter from reducing the same
			// source twice. With amount 0.5, an output of 1 becomes 0.5.
			if(appliedPollutionSources.Contains(pollutionSource)) {
				continue;
			}
			pollutionSource.Output *= 1f - this.amount;
			appliedPollutionSources.Add (pollutionSource);
		}
	}

	public override void OnBehaviourStart (bool isLoading) {
		this.adjacentTiles = TileRegion.Validate(this.Unit.AroundFootprint, this.City);
	}
}
