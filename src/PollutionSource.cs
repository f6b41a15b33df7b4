/*
 * Lets a unit spread one type of pollution onto the matching layer, scaled by an output fraction
 * from 0 to 1. A per-unit resource bin exists only when Max is above zero, and it mirrors the
 * output as a share of Max.
 */
using UnityEngine;

public class PollutionSource : GameBehaviour, HasRadius {

	public int Min;
	public int Max = 10;
	public int Radius;
	public PollutionType pollutionType;

	[SerializeField] private float output = 1;

	private CityResourceBin pollution;
	private DataLayer pollutionLayer;

	public override bool IsTrait {
		get { return true; }
	}
	public float Output {
		get { return this.output; }
		set {
			// Clamped, so 1.4 becomes 1. With Max 10, an output of 0.5 sets the bin to 5. The
			// unit's animation follows the output too.
			this.output = Mathf.Clamp01(value);
			if(this.pollution != null) {
				this.pollution.Value = (int)(this.pollution.Max * this.output);
			}
			this.Unit.ChangeAnimation(this.output);
		}
	}

	public int RadiusValue {
		get { return this.Radius; }
	}

	public void ApplyPollution () {
		// Both amounts are scaled by the output and truncated: Max 10, Min 3 and output 0.5 give 5
		// and 1.
		this.pollutionLayer.DisplaceValueWithFallout (this.Unit.Tile, this.Radius, (int)(this.Max * this.Output), (int)(this.Min * this.Output));
	}

	public override void OnBehaviourStart (bool isLoading) {
		this.pollutionLayer = this.City.GetLayer<DataLayer>(PollutionTraits.Layer(this.pollutionType));
		if(this.Max > 0) {
			this.pollution = this.Unit.Resources.GetBin(PollutionTraits.CityResource(this.pollutionType));
			this.pollution.Max = this.Max;
			this.pollution.Value = (int)(this.pollution.Max * this.Output);
		}
	}
}

public static class PollutionTraits {
	/// <summary>
	/// Both names are the enum value followed by Pollution.
	/// </summary>
	public static string CityResource (PollutionType pollutionType) {
		return pollutionType + "Pollution";
	}
	public static string Layer (PollutionType pollutionType) {
		return pollutionType + "Pollution";
	}
}
