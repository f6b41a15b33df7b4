using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a level's total rating and marks the player's own vote, up or down; VoteUp and VoteDown
/// send the signed-in player's vote on the level.
/// </summary>
public class RatingWidget : MonoBehaviour
{
	[SerializeField]
	private GameObject downVoted;
	[SerializeField]
	private Text ratingLabel;
	[SerializeField]
	private GameObject upVoted;

	private EditorLevelListWidgetItemData data;

	public void Initialize(EditorLevelListWidgetItemData data)
	{
		this.data = data;
		ratingLabel.text = data.totalRating.ToString();
		// A myRating of 0 means no vote, so neither mark shows.
		upVoted.SetActive(data.myRating > 0);
		downVoted.SetActive(data.myRating < 0);
	}

	public void VoteDown()
	{
		Vote(-1);
	}

	public void VoteUp()
	{
		Vote(1);
	}

	/// <summary>
	/// Voting the way the mark already shows takes the vote back (0). On success the row's data,
	/// which the list keeps, takes the answer's total and the player's vote.
	/// </summary>
	private void Vote(int rating)
	{
		if (data.myRating * rating > 0)
		{
			rating = 0;
		}
		AsyncRequestScreen.Instance.Show();
		WebRequests.Vote(this, data.id, UserAuthentication.Username, UserAuthentication.Token, rating, result =>
		{
			Dictionary<string, object> answer;
			string error;
			if (WebRequests.ParseResult(result, out answer, out error))
			{
				data.totalRating = int.Parse((string)answer["rating"]);
				data.myRating = rating;
				Initialize(data);
			}
			else
			{
				AlertBox.Instance.ShowInformation(error, null, "@word_ok");
			}
			AsyncRequestScreen.Instance.Hide();
		});
	}
}
