/*
 * Holds the scenario's starting money, saved under the Money key, and pays it into the city when
 * the game starts.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScenarioStartMoney : GameStartBehaviour, SerializableGameBehaviour {

	[SerializeField] int money;

	public int Money {
		get { return this.money; }
		set { this.money = value; }
	}

	public void GameBehaviourDeserialize (Dictionary<string, object> data) {
		this.Money = SerializationHelper.GetInt (data, "Money", 0);
	}
	public void GameBehaviourDefaultInitialize () {
		this.Money = 50000;
	}
	public Dictionary<string, object> GameBehaviourSerialize () {
		Dictionary<string, object> data = new Dictionary<string, object>();
		data["Money"] = this.Money;
		return data;
	}

	public void Initialize (int value) {
		this.Money = value;
	}

	protected override void OnGameStart () {
		// Hard gets the stored amount unchanged, and every other difficulty gets double, so the
		// default 50000 becomes 100000.
		if(Game.Instance.Setup.Difficulty == GameDifficulty.Hard) {
			this.City.Money = this.Money;
		}
		else {
			this.City.Money = this.Money * 2;
		}
	}
}
