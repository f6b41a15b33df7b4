/*
 * Shows the body whose index matches the selected child Toggle and hides the others. Start adds a
 * listener to each toggle that calls InternalChangeTab when it turns on, then selects tab 0;
 * toggles and bodies pair by index.
 */
using UnityEngine;
using UnityEngine.UI;

public class TabManager : MonoBehaviour
{
    /// <summary>
    /// The page content of each tab.
    /// </summary>
    [SerializeField]
    private GameObject[] bodies;
    
    /// <summary>
    /// All the tabs in the tab row.
    /// </summary>
    private Toggle[] toggles;

    void Awake()
    {
        toggles = GetComponentsInChildren<Toggle>();
    }

    void Start()
    {
        SetupCallbacks();
        ChangeTab(0);
    }

    public void ChangeTab(int index)
    {
        // Setting isOn to its current value raises no change event, so the page is switched
        // directly instead.
        if (toggles[index].isOn)
        {
            InternalChangeTab(index);
        }
        else
        {
            toggles[index].isOn = true;
        }
    }

    public void EnableTab(int index, bool value)
    {
        toggles[index].interactable = value;
    }

    void InternalChangeTab(int index)
    {
        for (int i = 0; i < bodies.Length; i++)
        {
            GameObject body = bodies[i];
            body.gameObject.SetActive(i == index);
        }
    }

    void SetupCallbacks()
    {
        for (int i = 0; i < toggles.Length; i++)
        {
            Toggle toggle = toggles[i];
            // Copying i gives each closure its own index rather than the loop variable's final
            // value.
            int index = i;

            toggle.onValueChanged.AddListener(value =>
            {
                if (value)
                {
                    InternalChangeTab(index);
                }
            });
        }
    }
}
