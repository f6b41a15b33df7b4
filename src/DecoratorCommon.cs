/*
 * Shows level-wide settings in the in-game editor as one section that can't be deleted. The city
 * properties read and write the City component found on this object or its parents. Money and the
 * two messages forward to the ScenarioStartMoney, ScenarioStartMessage and ScenarioEndMessage
 * components on this same object, so those components must be present. Serialization stores
 * nothing here, because each value is saved by the object that owns it.
 */
using System.Collections.Generic;

[GameEditorSection("@editor_common_section", false)]
public class DecoratorCommon : GameBehaviour, SerializableGameBehaviour {

	[GameEditorField("@editor_common_public", GameEditorFieldType.BoolField)]
	public bool CityPublic {
		get {
			City city = this.gameObject.GetComponentInParent<City>();
			return city.IsPublic;
		}
		set {
			City city = this.gameObject.GetComponentInParent<City>();
			city.IsPublic = value;
		}
	}
	[GameEditorField("@editor_common_title", GameEditorFieldType.TextField)]
	public string CityName {
		get {
			City city = this.gameObject.GetComponentInParent<City>();
			return city.Title;
		}
		set {
			City city = this.gameObject.GetComponentInParent<City>();
			city.Title = value;
			// Also pushes the new title to the GUI so a rename shows at once.
			Game.Instance.Gui.SetTitle(value);
		}
	}
	[GameEditorField("@editor_common_description", GameEditorFieldType.TextArea)]
	public string CityDescription {
		get {
			City city = this.gameObject.GetComponentInParent<City>();
			return city.Description;
		}
		set {
			City city = this.gameObject.GetComponentInParent<City>();
			city.Description = value;
		}
	}
	[GameEditorField("@editor_common_money", GameEditorFieldType.IntField)]
	public int StartMoney {
		get { return this.gameObject.GetComponent<ScenarioStartMoney>().Money; }
		set { this.gameObject.GetComponent<ScenarioStartMoney>().Money = value; }
	}
	[GameEditorField("@editor_common_welcome", GameEditorFieldType.TextArea)]
	public string StartMessage {
		get { return this.gameObject.GetComponent<ScenarioStartMessage>().Message; }
		set { this.gameObject.GetComponent<ScenarioStartMessage>().Message = value; }
	}
	[GameEditorField("@editor_common_congratulations", GameEditorFieldType.TextArea)]
	public string EndMessage {
		get { return this.gameObject.GetComponent<ScenarioEndMessage>().Message; }
		set { this.gameObject.GetComponent<ScenarioEndMessage>().Message = value; }
	}

	public void GameBehaviourDefaultInitialize () {}
	public void GameBehaviourDeserialize (Dictionary<string, object> data) {}

	public Dictionary<string, object> GameBehaviourSerialize () {
		return new Dictionary<string, object>();
	}
}
