/*
 * Counts the objective as met only while the city has at least two transport-source units and none
 * of them has a quality below the minimum. The minimum is a fraction in memory but is saved as a
 * whole-number percentage.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BusNetworkObjective : Objective {

	[SerializeField]
	private float minQuality = 1f;

	public float MinQuality {
		get { return this.minQuality; }
		set { this.minQuality = value; }
	}

	protected override object[] MessageParameters {
		get {
			return new object[] {
				this.MinQuality
			};
		}
	}

	public override void GameBehaviourDeserialize (Dictionary<string, object> data) {
		base.GameBehaviourDeserialize (data);
		// A stored 85 becomes 0.85. The value 0 is passed as the fallback when the key is absent.
		this.MinQuality = SerializationHelper.GetInt (data, "MinQuality", 0) / 100f;
	}

	public override Dictionary<string, object> GameBehaviourSerialize () {
		Dictionary<string, object> data = base.GameBehaviourSerialize ();
		data ["MinQuality"] = Mathf.RoundToInt (this.MinQuality * 100f);
		return data;
	}

	public override void OnBehaviourUpdate () {
		bool lowQuality = false;
		TransportSource[] sources = this.UnitsLayer.GetUnitsWithTrait<TransportSource> ().ToArray ();
		// Zero or one source fails the objective, whatever the sources' quality.
		if(sources.Length <= 1) {
			lowQuality = true;
		}
		else {
			foreach(TransportSource source in sources) {
				if(source.Quality < this.MinQuality) {
					lowQuality = true;
					break;
				}
			}
		}
		SetObjective (!lowQuality);
	}
}
