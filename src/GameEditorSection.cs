/*
 * Attribute that names an editor section for a class. A section can be deleted unless false is
 * passed.
 */
using System;

public class GameEditorSection : Attribute {

	public readonly string Label;
	public readonly bool IsDeletable;

	public GameEditorSection (string label, bool isDeletable = true) {
		this.Label = label;
		this.IsDeletable = isDeletable;
	}
}
