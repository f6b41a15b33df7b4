/*
 * Gives a unit a phone signal over a circle of tiles on a data layer chosen by its frequency,
 * along with a per-unit Phone resource bin whose maximum is the power. OnBehaviourStart must run
 * before the other members, because it fetches the bin, builds the circle and looks up the layer.
 * ApplyPhone passes the circle and 1 to the layer's DisplaceValues. IsPhoneReachingTile reports
 * whether a tile's raw value equals 1.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class PhoneSource : GameBehaviour, HasRadius {

	public PhoneFrequency Frequency;
	private IEnumerable<TileIndex> circle;
	private DataLayer dataLayer;
	[SerializeField] private int radius = 15;
	[SerializeField] private int power = 100;

	private CityResourceBin phone;

	public IEnumerable<TileIndex> Circle {
		get { return this.circle; }
	}

	public override bool IsTrait {
		get { return true; }
	}
	
	public int PhoneGenerated {
		get {return this.phone.Max; }
		set {this.phone.Max = value; }
	}

	public int PhoneLeft {
		get {return this.phone.Value; }
		set {this.phone.Value = value; }
	}

	public void ApplyPhone () {
		this.dataLayer.DisplaceValues (this.Circle, 1);
	}

	public int RadiusValue {
		get { return this.radius; }
	}

	public bool IsPhoneReachingTile (TileIndex tile) {
		return this.dataLayer.GetValueRaw (tile) == 1;
	}

	public override void OnBehaviourStart (bool isLoading) {
		base.OnBehaviourStart (isLoading);
		this.phone = this.Unit.Resources.GetBin ("Phone");
		this.phone.Max = this.power;
		Vector3 center = this.Unit.Center;
		// Keeps the tiles within the radius that are valid for this city, ordered nearest first
		// from the unit's centre. OrderBy is deferred LINQ, so the sort runs again each time
		// Circle is enumerated.
		this.circle = 
			TileRegion.Validate (TileRegion.SelectCircle (this.Unit.Tile, this.RadiusValue), this.City)
			.OrderBy(tile => DistanceFromCenter(center, tile));
		this.dataLayer = this.City.GetLayer<DataLayer>(PhoneTraits.Layer(this.Frequency));
	}

	/// <summary>
	/// Measures in the ground plane, comparing the centre's x and z with the tile's X and Y.
	/// </summary>
	private static float DistanceFromCenter (Vector3 center, TileIndex tile) {
		return Vector2.Distance (
			new Vector2 (center.x, center.z),
			new Vector2((float)tile.X, (float)tile.Y)
			);
	}
}

public static class PhoneTraits {
	/// <summary>
	/// Maps each of the three frequencies to its layer name. Any other value throws.
	/// </summary>
	public static string Layer (PhoneFrequency frequency) {
		switch (frequency) {
		case PhoneFrequency.FrequencyA:
			return "MobileA";
		case PhoneFrequency.FrequencyB:
			return "MobileB";
		case PhoneFrequency.FrequencyC:
			return "MobileC";
		default:
			throw new ArgumentOutOfRangeException("frequency");
		}
	}
}
