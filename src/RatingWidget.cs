using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a level's total rating and marks the player's own vote, up or down.
/// </summary>
public class RatingWidget : MonoBehaviour
{
	[SerializeField]
	private GameObject downVoted;
	[SerializeField]
	private Text ratingLabel;
	[SerializeField]
	private GameObject upVoted;

	public void Initialize(EditorLevelListWidgetItemData data)
	{
		ratingLabel.text = data.totalRating.ToString();
		// A myRating of 0 means no vote, so neither mark shows.
		upVoted.SetActive(data.myRating > 0);
		downVoted.SetActive(data.myRating < 0);
	}
}
