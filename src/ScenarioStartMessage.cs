/*
 * Shows a welcome message when the game starts. useDifficulty is on by default and is turned off
 * by Initialize and by deserialization. When it is on, an instantiated copy of the message is
 * shown with a difficulty suffix added to its first page body. Otherwise the stored message is
 * shown unchanged. Serialization keeps only that body.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ScenarioStartMessage : GameStartBehaviour, SerializableGameBehaviour {

	public InformationBoxContent message;
	public bool useDifficulty = true;

	[GameEditorField("", GameEditorFieldType.TextField)]
	public string Message {
		get { return this.message.pages[0].body; }
		set { this.message.pages[0].body = value; }
	}

	public void GameBehaviourDefaultInitialize () {
		this.message = InformationBoxContent.MakeOnePageMessage ("@word_welcome", string.Empty);
	}
	public void GameBehaviourDeserialize (Dictionary<string, object> data) {
		this.message = InformationBoxContent.MakeOnePageMessage ("@word_welcome", SerializationHelper.GetString (data, "Message", string.Empty));
		this.useDifficulty = false;
	}
	public Dictionary<string, object> GameBehaviourSerialize () {
		Dictionary<string, object> data = new Dictionary<string, object>();
		data["Message"] = this.Message;
		return data;
	}

	public void Initialize (string content) {
		this.message = InformationBoxContent.MakeOnePageMessage ("@word_welcome", content);
		this.useDifficulty = false;
	}

	protected override void OnGameStart () {
		if(this.useDifficulty) {
			// Appends to the copy, not to this.message. A body of intro becomes intro_hard on hard
			// difficulty, and other difficulty values add nothing.
			InformationBoxContent messageInstance = UnityEngine.Object.Instantiate (this.message);
			switch(Game.Instance.Setup.Difficulty) {
			case GameDifficulty.Easy:
				messageInstance.pages [0].body += "_easy";
				break;
			case GameDifficulty.Normal:
				messageInstance.pages [0].body += "_medium";
				break;
			case GameDifficulty.Hard:
				messageInstance.pages [0].body += "_hard";
				break;
			}
			SoundManager.Instance.PlayNeutralSound();
			Game.Instance.ShowMessage(messageInstance, null);
		}
		else {
			SoundManager.Instance.PlayNeutralSound();
			Game.Instance.ShowMessage (this.message, null);
		}
	}
}
