/*
 * Builds a scrollable list of level entries from a server response that is fetched once and cached
 * in a static dictionary shared by every instance of this widget. CreateItems sends a request with
 * the current username, merges that user's votes into each parsed entry, then RebuildFromDataList
 * filters and sorts the cached entries into prefab items under content. isMyLevels chooses between
 * the user's own levels and other users' public ones. Enabling rebuilds the list, except on the
 * first enable, and scrolls to the top; disabling destroys the items.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class EditorLevelListWidget : MonoBehaviour
{
    /// <summary>
    /// Null means not yet loaded; it is shared by all instances, so clearing it forces the next
    /// build anywhere to fetch again.
    /// </summary>
    private static Dictionary<int, EditorLevelListWidgetItemData> itemDataById;


    [SerializeField]
    private GameObject emptyNotification;

    public bool isMyLevels;

    [SerializeField]
    private Transform content;

    [SerializeField]
    private EditorLevelListWidgetItem prefab;

    [SerializeField]
    private ScrollRect scrollRect;

    private bool isFirst = true;


    public static void ClearCache()
    {
        itemDataById = null;
    }

    private void ClearItems()
    {
        foreach (Transform transform in content)
        {
            Destroy(transform.gameObject);
        }
    }

    private void CreateItem(EditorLevelListWidgetItemData data)
    {
        EditorLevelListWidgetItem item = Instantiate(prefab);
        item.transform.SetParent(content.transform, false);
        item.Initialize(data);
    }

    private void CreateItems()
    {
        if (string.IsNullOrEmpty(UserAuthentication.Username))
        {
            return;
        }

        // The dictionary is assigned before the request is sent, so later calls take the cached
        // branch instead of starting another request.
        if (itemDataById == null)
        {
            AsyncRequestScreen.Instance.Show();

            itemDataById = new Dictionary<int, EditorLevelListWidgetItemData>();

            // The callback hides the request screen on both success and parse failure.
            WebRequests.Levels(this, UserAuthentication.Username, delegate(string result)
            {
                Dictionary<string, object> parsed;
                string error;

                if (WebRequests.ParseResult(result, out parsed, out error))
                {
                    List<object> levels = parsed["levels"] as List<object>;
                    List<object> votes = parsed["votes"] as List<object>;

                    Dictionary<int, int> voteDict = new Dictionary<int, int>();

                    if (votes != null)
                    {
                        foreach (Dictionary<string, object> vote in votes)
                        {
                            int voteLevelId = int.Parse((string)vote["id"]);
                            // The rating is parsed as a double and truncated toward zero, so "4.0"
                            // gives 4 and "-2.7" gives -2.
                            int rating = (int)(double.Parse((string)vote["rating"]));

                            voteDict[voteLevelId] = rating;
                        }
                    }

                    if (levels != null)
                    {
                        for (int i = 0; i < levels.Count; i++)
                        {
                            Dictionary<string, object> item = (Dictionary<string, object>)levels[i];

                            int id = int.Parse((string)item["id"]);
                            string title = (string)item["city_name"];
                            // A missing rating counts as 0, and a missing is_public counts as
                            // public; any value above zero is public.
                            int rating = int.Parse(SerializationHelper.GetString(item, "rating", "0"));
                            string username = (string)item["username"];
                            string thumbnail = (string)item["thumbnail"];
							bool isPublic = (int.Parse(SerializationHelper.GetString(item, "is_public", "1")) > 0);
							string description = SerializationHelper.GetString(item, "description", string.Empty);

                            EditorLevelListWidgetItemData data = new EditorLevelListWidgetItemData();

                            data.id = id;
                            data.title = title;
                            data.totalRating = rating;
                            data.username = username;
                            data.thumbnail = thumbnail;
							data.isPublic = isPublic;
							data.description = description;

                            // Levels the user has not voted on keep myRating at 0.
                            if (voteDict.ContainsKey(id))
                            {
                                data.myRating = voteDict[id];
                            }

                            // Add throws ArgumentException if the response repeats an id.
                            itemDataById.Add(id, data);
                        }
                    }

                    RebuildFromDataList();
                }
                else
                {
                    Debug.Log(error);
                }

                AsyncRequestScreen.Instance.Hide();
            });
        }
        else
        {
            RebuildFromDataList();
        }
    }

    private void OnDestroy()
    {
        ClearCache();
    }

    private void OnDisable()
    {
        ClearItems();
    }

    void OnEnable()
    {
        if (!isFirst)
        {
            ClearItems();
            CreateItems();
        }

        isFirst = false;

        StartCoroutine(ScrollToTop());
    }

    private void RebuildFromDataList()
    {
        if (isMyLevels)
        {
            // Only the user's own levels, highest total rating first.
            foreach (EditorLevelListWidgetItemData data in itemDataById.Values.Where((EditorLevelListWidgetItemData data) => { return data.username == UserAuthentication.Username; }).OrderByDescending((EditorLevelListWidgetItemData item) => { return item.totalRating; }))
            {
                CreateItem(data);
            }
        }
        else
        {
            // Other users' public levels rated -9 or higher; a level at -10 is hidden.
            foreach (EditorLevelListWidgetItemData data in itemDataById.Values.Where((EditorLevelListWidgetItemData data) => { return data.username != UserAuthentication.Username && data.totalRating >= -9 && data.isPublic; }).OrderByDescending((EditorLevelListWidgetItemData item) => { return item.totalRating; }))
            {
                CreateItem(data);
            }
        }

		// The notice shows only when no items are under content.
		emptyNotification.gameObject.SetActive(content.childCount == 0);
    }

    private IEnumerator ScrollToTop()
    {
        // Waiting until the end of the frame lets the layout settle before the scroll position is
        // set; 1 is the top of a vertical ScrollRect.
        yield return new WaitForEndOfFrame();

        scrollRect.verticalNormalizedPosition = 1.0f;
    }
}
