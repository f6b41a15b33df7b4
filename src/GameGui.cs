using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The in-game screen. Expects:
/// - titleLabel, dateLabel, moneyLabel, populationLabel (Texts);
/// - toolGroups (the scene's ToolGroups, each with its Tools as active children), groupButtons and
///   toolButtons (Transforms), buttonTemplate (an inactive Button with a Text child, and optionally a
///   TooltipContent) cloned once a group into groupButtons and once a tool of the open group into
///   toolButtons, each clone named after its group's or tool's object;
/// - unitInfoScreen (UnitInfoScreen);
/// - objectives (Transform) and objectiveTemplate (an inactive Text) cloned once an objective;
/// - messageBox (GameObject, inactive) holding messageHeader, messageBody (Texts) and messageButton
///   (Button: next page, and on the last page close);
/// - endMenu (GameObject, inactive) holding endMenuButton (Button: back to the Menu scene);
/// - editorButton (Button, shown in the editor only) that toggles levelBehavioursScreen, and
///   levelBehavioursPanel (the screen's panel).
/// Buttons are wired here; Game calls Initialize once the setup is applied.
/// </summary>
public class GameGui : MonoBehaviour
{
    public Text titleLabel;
    public Text dateLabel;
    public Text moneyLabel;
    public Text populationLabel;

    public ToolGroup[] toolGroups = new ToolGroup[0];
    public Transform groupButtons;
    public Transform toolButtons;
    public Button buttonTemplate;

    public UnitInfoScreen unitInfoScreen;

    public Transform objectives;
    public Text objectiveTemplate;

    public GameObject messageBox;
    public Text messageHeader;
    public Text messageBody;
    public Button messageButton;

    public GameObject endMenu;
    public Button endMenuButton;

    public Button editorButton;
    public LevelBehavioursScreen levelBehavioursScreen;
    public LevelBehavioursPanel levelBehavioursPanel;

    private readonly Queue<KeyValuePair<InformationBoxContent, Action>> messages = new Queue<KeyValuePair<InformationBoxContent, Action>>();
    private readonly List<Text> objectiveLabels = new List<Text>();
    private KeyValuePair<InformationBoxContent, Action> currentMessage;
    private int currentPage;
    private ToolMemento memento;

    public bool IsShowingMessage
    {
        get { return this.currentMessage.Key != null; }
    }

    public void HideInfo()
    {
        this.unitInfoScreen.Hide();
    }

    /// <summary>
    /// Builds the toolbar, leaving out every tool that is switched off or whose id the memento
    /// disables, and every group left without tools; in the editor also fills the level behaviours
    /// panel from the city's LevelBehaviours.
    /// </summary>
    public void Initialize(ToolMemento toolMemento)
    {
        this.memento = toolMemento;
        this.Clear(this.groupButtons);
        foreach (ToolGroup group in this.toolGroups)
        {
            if (!this.GetTools(group).Any())
            {
                continue;
            }
            ToolGroup captured = group;
            this.AddButton(this.groupButtons, group.name, group.name, group.tooltip, () => this.OpenGroup(captured));
        }
        bool isEditor = MonoSingleton<Game>.Instance.Setup.SetupType == GameSetupType.Editor;
        this.editorButton.gameObject.SetActive(isEditor);
        if (isEditor)
        {
            this.levelBehavioursPanel.Initialize();
        }
    }

    /// <summary>
    /// Shows the group's tools; with autoSelectFirst the first of them is chosen at once.
    /// </summary>
    public void OpenGroup(ToolGroup group)
    {
        this.Clear(this.toolButtons);
        List<Tool> tools = this.GetTools(group).ToList();
        foreach (Tool tool in tools)
        {
            Tool captured = tool;
            this.AddButton(this.toolButtons, tool.name, tool.Name, tool.tooltip, () => this.SelectTool(captured));
        }
        if (group.autoSelectFirst && tools.Count > 0)
        {
            this.SelectTool(tools[0]);
        }
    }

    public void SelectTool(Tool tool)
    {
        MonoSingleton<Game>.Instance.GetComponent<ToolManager>().SetTool(tool);
    }

    public void SetTitle(string title)
    {
        this.titleLabel.text = title;
    }

    public void ShowEndMenu()
    {
        this.endMenu.SetActive(true);
    }

    public void ShowInfo(Unit unit)
    {
        this.unitInfoScreen.Show(unit);
    }

    /// <summary>
    /// Messages that come while another one shows wait for it to close.
    /// </summary>
    public void ShowMessage(InformationBoxContent message, Action onClose)
    {
        this.messages.Enqueue(new KeyValuePair<InformationBoxContent, Action>(message, onClose));
        if (!this.IsShowingMessage)
        {
            this.ShowNextMessage();
        }
    }

    private void AddButton(Transform parent, string objectName, string label, string tooltip, Action onClick)
    {
        Button button = Instantiate(this.buttonTemplate);
        button.name = objectName;
        button.transform.SetParent(parent, false);
        button.gameObject.SetActive(true);
        Text text = button.GetComponentInChildren<Text>();
        if (text != null)
        {
            text.text = MonoSingleton<StringTable>.Instance.Localize(label);
        }
        TooltipContent tooltipContent = button.GetComponent<TooltipContent>();
        if (tooltipContent != null)
        {
            tooltipContent.text = tooltip;
        }
        button.onClick.AddListener(() => onClick());
    }

    public void BackToMenu()
    {
        MonoSingleton<ScreenFader>.Instance.FadeOut(() => SceneManager.LoadScene("Menu"));
    }

    private void Clear(Transform parent)
    {
        foreach (Transform child in parent)
        {
            Destroy(child.gameObject);
        }
    }

    private IEnumerable<Tool> GetTools(ToolGroup group)
    {
        return group.Tools.Where(tool => tool.isToolEnabled && (this.memento == null || !this.memento.IsDisabled(tool.id)));
    }

    private void NextPage()
    {
        if (!this.IsShowingMessage)
        {
            return;
        }
        this.currentPage++;
        if (this.currentPage < this.currentMessage.Key.pages.Count)
        {
            this.ShowPage();
            return;
        }
        Action onClose = this.currentMessage.Value;
        this.currentMessage = default(KeyValuePair<InformationBoxContent, Action>);
        this.messageBox.SetActive(false);
        if (onClose != null)
        {
            onClose();
        }
        if (!this.IsShowingMessage && this.messages.Count > 0)
        {
            this.ShowNextMessage();
        }
    }

    private void ShowNextMessage()
    {
        this.currentMessage = this.messages.Dequeue();
        this.currentPage = 0;
        this.messageHeader.text = MonoSingleton<StringTable>.Instance.Localize(this.currentMessage.Key.header);
        this.ShowPage();
        this.messageBox.SetActive(true);
    }

    private void ShowPage()
    {
        List<InformationBoxPage> pages = this.currentMessage.Key.pages;
        this.messageBody.text = this.currentPage < pages.Count ? MonoSingleton<StringTable>.Instance.Localize(pages[this.currentPage].body) : string.Empty;
    }

    private void Start()
    {
        this.messageButton.onClick.AddListener(this.NextPage);
        this.endMenuButton.onClick.AddListener(this.BackToMenu);
        this.editorButton.onClick.AddListener(() => this.levelBehavioursScreen.Toggle());
    }

    private void Update()
    {
        Game game = MonoSingleton<Game>.Instance;
        if (!game.IsPlaying)
        {
            return;
        }
        City city = game.City;
        StringTable table = MonoSingleton<StringTable>.Instance;
        this.dateLabel.text = table.LocalizeShortDate(city.GetLayer<TimeLayer>("Time").GetCurrentDate());
        this.moneyLabel.text = NumberFormatterHelper.Format(city.Money);
        this.populationLabel.text = NumberFormatterHelper.Format(city.Population);
        this.UpdateObjectives(city);
    }

    /// <summary>
    /// One line an objective of the city: "[x] " when met, "[ ] " when not, then its text.
    /// </summary>
    private void UpdateObjectives(City city)
    {
        List<ScenarioObjective> list = city.GetComponentsInChildren<Objective>().Select(objective => new ScenarioObjective
        {
            id = objective.ObjectiveId,
            text = objective.Text,
            value = objective.IsCleared
        }).ToList();
        while (this.objectiveLabels.Count < list.Count)
        {
            Text label = Instantiate(this.objectiveTemplate);
            label.transform.SetParent(this.objectives, false);
            label.gameObject.SetActive(true);
            this.objectiveLabels.Add(label);
        }
        for (int i = 0; i < this.objectiveLabels.Count; i++)
        {
            this.objectiveLabels[i].gameObject.SetActive(i < list.Count);
            if (i < list.Count)
            {
                this.objectiveLabels[i].name = list[i].id;
                this.objectiveLabels[i].text = (list[i].value ? "[x] " : "[ ] ") + list[i].text;
            }
        }
    }
}
