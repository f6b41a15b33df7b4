/*
 * Attribute that marks a property for the in-game editor with a label and a field type. Optional
 * named arguments set an integer range, 0 to 999999999 by default, and a display suffix, empty by
 * default.
 */
using System;

public class GameEditorField : Attribute {

	public readonly string Label;
	public readonly GameEditorFieldType FieldType;

	private int minInt = 0;
	private int maxInt = 999999999;
	private string suffix = string.Empty;

	public GameEditorField (string label, GameEditorFieldType fieldType) {
		this.Label = label;
		this.FieldType = fieldType;
	}
	public int MinInt {
		get { return this.minInt; }
		set { this.minInt = value; }
	}
	public int MaxInt {
		get { return this.maxInt; }
		set { this.maxInt = value; }
	}
	public string Suffix {
		get { return this.suffix; }
		set { this.suffix = value; }
	}
}
