/*
 * Builds an editor panel for the behaviour components on the city's LevelBehaviours object.
 * Initialize clears both containers, then adds one button for each deletable type marked with
 * GameEditorSection, then one widget for each marked component already present. Clicking a button
 * adds or reuses that component, sets its defaults, adds a widget and scrolls to the end. The
 * buttons dictionary links each type to its button so widgets can be given it. Initialize must run
 * before a button click or SaveDebug can use levelBehaviours.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public class LevelBehavioursPanel : MonoBehaviour
{
    public void DoScrollToTop()
    {
        // The coroutine is started by name, so this string must match the ScrollToTop method name
        // exactly.
        base.StartCoroutine("ScrollToTop");
    }

    public void Hide()
    {
        base.gameObject.SetActive(false);
    }

    public void Initialize()
    {
        // The component found under the city replaces whatever was assigned to this field in the
        // inspector.
        this.levelBehaviours = Game.Instance.City.GetComponentInChildren<LevelBehaviours>();
        foreach (object child in this.container)
        {
            UnityEngine.Object.Destroy(((Transform)child).gameObject);
        }
        foreach (object child in this.buttonContainer)
        {
            UnityEngine.Object.Destroy(((Transform)child).gameObject);
        }
        // Clearing the dictionary stops buttons destroyed above from being handed to new widgets.
        this.buttons.Clear();
        foreach (KeyValuePair<Type, GameEditorSection> keyValuePair in LevelBehavioursPanel.GetGameEditorTypes())
        {
            Type key = keyValuePair.Key;
            GameEditorSection value = keyValuePair.Value;
            // Types that are not deletable get no button, so their widgets receive a null button.
            if (value.IsDeletable)
            {
                this.CreateButton(value.Label, key);
            }
        }
        foreach (Component component in this.levelBehaviours.GetComponents(typeof(SerializableGameBehaviour)))
        {
            SerializableGameBehaviour serializableGameBehaviour = (SerializableGameBehaviour)component;
            Type type = component.GetType();
            GameEditorSection customAttribute = ReflectionHelper.GetCustomAttribute<GameEditorSection>(component);
            if (customAttribute == null)
            {
                continue;
            }
            NewRuleButton button;
            // For a type with no button, TryGetValue leaves button as null, and CreateWidget
            // receives that null.
            this.buttons.TryGetValue(type, out button);
            this.CreateWidget(button, type, serializableGameBehaviour);
        }
    }

    public void SaveDebug()
    {
        // Returns without saving when Initialize has not run and no LevelBehaviours was assigned
        // in the inspector.
        if (this.levelBehaviours == null)
        {
            return;
        }
        string serializedData = this.levelBehaviours.Serialize();
        string cityData = Game.Instance.City.Save();
        SaveData saveData = SaveData.CreateFromEditor(serializedData, null, null, string.Empty, cityData);
        saveData.SaveEditor();
    }

    public void Show()
    {
        base.gameObject.gameObject.SetActive(true);
    }

    private static IEnumerable<KeyValuePair<Type, GameEditorSection>> GetGameEditorTypes()
    {
        Assembly assembly = ReflectionHelper.GetAssembly(typeof(GameEditorSection));
        foreach (Type type in ReflectionHelper.GetTypes(assembly))
        {
            if (ReflectionHelper.GetCustomAttributes(type, typeof(GameEditorSection), true).Length > 0)
            {
                // The first GameEditorSection found on the type supplies its label and deletable
                // flag.
                yield return new KeyValuePair<Type, GameEditorSection>(type, ReflectionHelper.GetCustomAttributes(type, typeof(GameEditorSection), true).FirstOrDefault<object>() as GameEditorSection);
            }
        }
        yield break;
    }

    private void CreateButton(string buttonLabel, Type widgetType)
    {
        NewRuleButton newRuleButton = UnityEngine.Object.Instantiate<NewRuleButton>(this.buttonPrefab);
        newRuleButton.transform.SetParent(this.buttonContainer, false);
        // The lambda captures this button and type, so each click adds a widget for its own type.
        newRuleButton.Set(buttonLabel, widgetType, delegate
        {
            this.CreateWidgetForInfo(newRuleButton, widgetType);
        });
        // The indexer overwrites, so if a type is seen twice, the later button is the one stored.
        this.buttons[widgetType] = newRuleButton;
    }

    private void CreateWidget(NewRuleButton button, Type widgetType, SerializableGameBehaviour serializableGameBehaviour)
    {
        GameEditorComponentWidget gameEditorComponentWidget = UnityEngine.Object.Instantiate<GameEditorComponentWidget>(this.gameEditorComponentWidgetPrefab);
        gameEditorComponentWidget.transform.SetParent(this.container, false);
        gameEditorComponentWidget.Initialize(button, widgetType, serializableGameBehaviour);
    }

    private void CreateWidgetForInfo(NewRuleButton button, Type widgetType)
    {
        // Reuses the component if one of this type already exists, then resets it to defaults
        // before its widget is built.
        SerializableGameBehaviour behaviour = LevelBehaviourHelper.GetOrCreateComponent(this.levelBehaviours.gameObject, widgetType, true);
        behaviour.GameBehaviourDefaultInitialize();
        this.CreateWidget(button, widgetType, behaviour);
        base.StartCoroutine("ScrollToBottom");
    }

    private IEnumerator ScrollToBottom()
    {
        // Setting the position after the frame ends lets the new widget be part of the layout; 0
        // is the bottom of the scroll range.
        yield return new WaitForEndOfFrame();
        this.scrollRect.verticalNormalizedPosition = 0f;
        yield break;
    }

    private IEnumerator ScrollToTop()
    {
        // 1 is the top of the scroll range.
        yield return new WaitForEndOfFrame();
        this.scrollRect.verticalNormalizedPosition = 1f;
        yield break;
    }

    [SerializeField]
    private Transform buttonContainer;

    [SerializeField]
    private NewRuleButton buttonPrefab;

    /// <summary>
    /// Filled by CreateButton and read by Initialize when pairing existing components with their
    /// buttons.
    /// </summary>
    private Dictionary<Type, NewRuleButton> buttons = new Dictionary<Type, NewRuleButton>();

    [SerializeField]
    private Transform container;

    [SerializeField]
    private GameEditorComponentWidget gameEditorComponentWidgetPrefab;

    [SerializeField]
    private LevelBehaviours levelBehaviours;

    [SerializeField]
    private ScrollRect scrollRect;
}
