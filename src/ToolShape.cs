/// <summary>
/// Eight named values numbered 0 to 7 in declared order; Pixel (0) is the default.
/// </summary>
public enum ToolShape
{
    Pixel,
    Brush,
    Line,
    Rectangle,
    FixedRectangle,
    FixedRectangleWithCircle,
    Path,
    Ignore,
}
