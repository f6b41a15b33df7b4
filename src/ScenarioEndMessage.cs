/*
 * Ends the scenario once every city objective is cleared. It records the level as cleared, plays a
 * sound, shows the congratulations message that opens the end menu, and sets the ScenarioEnded
 * city flag. That flag is read at start, so a loaded city that has already ended doesn't end
 * again. Only the first page's body is serialized or edited, and the setup methods use a fixed
 * header.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScenarioEndMessage : GameBehaviour, SerializableGameBehaviour {

	public InformationBoxContent message;
	bool hasScenarioEnded;

	public override int Frequency {
		get { return 7; }
	}
	[GameEditorField("", GameEditorFieldType.TextField)]
	public string Message {
		get { return this.message.pages[0].body; }
		set { this.message.pages[0].body = value; }
	}

	public void GameBehaviourDefaultInitialize () {
		this.message = InformationBoxContent.MakeOnePageMessage ("@word_congratulations", string.Empty);
	}
	public void GameBehaviourDeserialize (Dictionary<string, object> data) {
		this.Priority = -50;
		this.message = InformationBoxContent.MakeOnePageMessage ("@word_congratulations", SerializationHelper.GetString (data, "Message", string.Empty));
	}
	public Dictionary<string, object> GameBehaviourSerialize () {
		Dictionary<string, object> data = new Dictionary<string, object>();
		data["Message"] = this.Message;
		return data;
	}

	public void Initialize (string content) {
		this.Priority = -50;
		this.message = InformationBoxContent.MakeOnePageMessage ("@word_congratulations", content);
	}

	public override void OnBehaviourStart (bool isLoading) {
		if(Game.Instance.City.HasFlag("ScenarioEnded")) {
			this.hasScenarioEnded = true;
		}
	}

	public override void OnBehaviourUpdate () {
		if(this.hasScenarioEnded) {
			return;
		}
		if(this.City.AreAllObjectivesCleared()) {
			this.EndGame();
		}
	}

	private void EndGame () {
		if(Game.Instance.Setup.Level != null) {
			// Stored under Cleared_ followed by the level id, and skipped when the game setup has
			// no level.
			PlayerPrefs.SetInt("Cleared_" + Game.Instance.Setup.Level.Id, 1);
		}
		SoundManager.Instance.PlayGoodSound();
		Game.Instance.ShowMessage(this.message, Game.Instance.ShowEndMenu);
		this.hasScenarioEnded = true;
		Game.Instance.City.AddFlag("ScenarioEnded");
	}
}
