/// <summary>
/// Holds one level entry's server fields plus the current user's own vote.
/// </summary>
public class EditorLevelListWidgetItemData
{
    public int id;

    public int myRating;

    public string thumbnail;

    public string title;

    public int totalRating;

    public string username;

	public string description;

	public bool isPublic = true;
}
