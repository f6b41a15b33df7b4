/*
 * One entry in the level list: Initialize fills the title, author and tooltip, decodes the
 * thumbnail and sets the rating. The Play and Edit buttons both go through DownloadLevel, which
 * shows AsyncRequestScreen and fetches the level JSON. On success it turns the JSON into SaveData
 * for a callback that starts Game.Play. The texture made here is owned by this item and destroyed
 * with it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EditorLevelListWidgetItem : MonoBehaviour
{
	[SerializeField]
	private Button editButton;
	[SerializeField]
	private Button playButton;
	[SerializeField]
	private RatingWidget ratingWidget;
	private Texture2D texture;
	[SerializeField]
	private RawImage thumbnailImage;
	[SerializeField]
	private Text titleLabel;
	[SerializeField]
	private Text usernameLabel;

	public void Initialize(EditorLevelListWidgetItemData data)
	{
		titleLabel.text = data.title;
		usernameLabel.text = data.username;
		CreateThumbnail(data.thumbnail);
		ratingWidget.Initialize(data);

		playButton.onClick.AddListener(() => PlayLevel(data));
		editButton.onClick.AddListener(() => AskForEditLevel(data));

		GetComponentInChildren<TooltipContent>().text = data.description;
	}

	private void AskForEditLevel(EditorLevelListWidgetItemData data)
	{
		// The owner edits under the level's id. Anyone else must confirm, and then edits with an
		// empty id string.
		if (data.username == UserAuthentication.Username)
		{
			EditLevel(data, data.id.ToString());
		}
		else
		{
			AlertBox.Instance.ShowConfirm("@message_edit_other_scenario", () => EditLevel(data, string.Empty), "@word_no", "@word_yes");
		}
	}

	private void CreateThumbnail(string thumbnail)
	{
		if (string.IsNullOrEmpty(thumbnail)) return;
		// The decompressed bytes must fill 64*64*4 = 16384 bytes of ARGB32 data, or
		// LoadRawTextureData fails.
		texture = new Texture2D(64, 64, TextureFormat.ARGB32, false);
		var bytes = Convert.FromBase64String(thumbnail);
		var dec = ZipHelper.DecompressToBytes(bytes);
		texture.LoadRawTextureData(dec);
		texture.Apply();
		thumbnailImage.texture = texture;
	}

	private void DownloadLevel(EditorLevelListWidgetItemData itemData, Action<SaveData> callback)
	{
		AsyncRequestScreen.Instance.Show();
		WebRequests.LevelData(this, itemData.id, UserAuthentication.Username, result =>
		{
			Dictionary<string, object> data;
			string error;
			if (WebRequests.ParseResult(result, out data, out error))
			{
				// A non-dictionary "level" or empty "data" skips the callback and just hides the
				// request screen, with no alert.
				var levelInfos = data["level"] as Dictionary<string, object>;
				if (levelInfos != null)
				{
					var levelData = (string)levelInfos["data"];
					if (!string.IsNullOrEmpty(levelData))
					{
						var saveData = SaveData.LoadFromJson(levelData);
						// Returns without hiding AsyncRequestScreen; the callback goes straight on
						// to Game.Play.
						callback(saveData);
						return;
					}
				}
			}
			else
			{
				// Any parse failure shows the offline message, whatever the error was.
				AlertBox.Instance.ShowInformation("@error_offline", null, "@word_ok");
			}
			AsyncRequestScreen.Instance.Hide();
		});
	}

	private void EditLevel(EditorLevelListWidgetItemData itemData, string cityId)
	{
		DownloadLevel(itemData, saveData => Game.Play(GameSetup.ForEditorLoad(saveData, cityId)));
	}

	private void OnDestroy()
	{
		// The texture is created at runtime, so it must be destroyed here or it stays in memory.
		if (texture != null)
		{
			Destroy(texture);
			texture = null;
		}
	}

	private void PlayLevel(EditorLevelListWidgetItemData itemData)
	{
		DownloadLevel(itemData, saveData => Game.Play(GameSetup.ForEditorPlay(saveData)));
	}
}
