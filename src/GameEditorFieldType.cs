/// <summary>
/// Five kinds of editor field, valued 0 to 4 in declared order.
/// </summary>
public enum GameEditorFieldType
{
    TextField,
    TextArea,
    IntField,
    SliderField,
    BoolField,
}
