using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// One run of the player: the assets and scenes registered, frames at a fixed step, and the
/// player's commands (the lines of standard input) turned into input.
/// </summary>
public class Session
{
    public const float Step = 0.05f;

    private GameObject hovered;

    public Session(string dataDir = null, bool offline = false)
    {
        Host.Reset();
        ResetStatics();
        // The build copies src/Resources beside the player, under Resources or src/Resources.
        string built = Path.Combine(AppContext.BaseDirectory, "src", "Resources");
        Resources.Folder = Directory.Exists(built) ? built : Path.Combine(AppContext.BaseDirectory, "Resources");
        Application.persistentDataPath = dataDir ?? Path.Combine(Path.GetTempPath(), "player-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Application.persistentDataPath);
        Application.internetReachability = offline ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
        UnityEngine.Random.InitState(1);
        Assets.Register();
        SceneManager.RegisterScene("Menu", MenuBuilder.Build);
        SceneManager.RegisterScene("Game", GameBuilder.Build);
        Host.LoadSceneNow("Menu");
        Host.Frame(Step);
    }

    public bool Quit
    {
        get { return Application.QuitRequested; }
    }

    /// <summary>
    /// The program's frames keep pace with the clock, as the Unity player's do, so that answers
    /// from the server arrive while the player waits; tests run them as fast as they can.
    /// </summary>
    public bool RealTime { get; set; }

    public void Wait(float seconds)
    {
        for (int i = 0, n = Mathf.Max(1, Mathf.RoundToInt(seconds / Step)); i < n && !Quit; i++)
        {
            Host.Frame(Step);
            if (this.RealTime)
            {
                System.Threading.Thread.Sleep((int)(Step * 1000));
            }
        }
    }

    /// <summary>
    /// Runs one command line and returns what it printed.
    /// </summary>
    public string Run(string command)
    {
        string[] words = (command ?? string.Empty).Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return string.Empty;
        }
        try
        {
            switch (words[0])
            {
                case "wait":
                    this.Wait(Number(words[1]));
                    return string.Empty;
                case "key":
                    return this.Key(words[1]);
                case "move":
                    return words.Length == 2 ? this.Hover(words[1]) : this.Move(Number(words[1]), Number(words[2]));
                case "click":
                    this.Move(Number(words[1]), Number(words[2]));
                    this.Button(Button(words, 3), true);
                    this.Button(Button(words, 3), false);
                    return string.Empty;
                case "drag":
                    return this.Drag(words);
                case "press":
                    return this.Press(words[1]);
                case "type":
                    return this.Type(words[1], string.Join(" ", words.Skip(2)));
                case "call":
                    return this.Call(words);
                case "show":
                    return this.Show();
                case "quit":
                    Application.Quit();
                    return string.Empty;
            }
            return "unknown command: " + words[0] + "\n";
        }
        catch (IndexOutOfRangeException)
        {
            return "missing arguments: " + command + "\n";
        }
        catch (FormatException)
        {
            return "bad argument: " + command + "\n";
        }
    }

    private static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    private static int Button(string[] words, int index)
    {
        return words.Length > index ? int.Parse(words[index]) : 0;
    }

    /// <summary>
    /// The key is down for one frame. Return or Enter also ends the edit of the focused field, as
    /// in a single-line InputField.
    /// </summary>
    private string Key(string name)
    {
        KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
        if (key == KeyCode.Return || key == KeyCode.KeypadEnter)
        {
            foreach (InputField field in UnityEngine.Object.FindObjectsOfType<InputField>().Where(f => f.isFocused))
            {
                field.DeactivateInputField();
            }
        }
        Input.PressKey(key);
        Host.Frame(Step);
        return string.Empty;
    }

    /// <summary>
    /// The mouse over the middle of tile (x, y), off any UI element.
    /// </summary>
    private string Move(float x, float y)
    {
        this.Hover(null);
        Input.SetMousePosition(ScreenPoint(x + 0.5f, y + 0.5f));
        Host.Frame(Step);
        return string.Empty;
    }

    /// <summary>
    /// The screen point over the world point (x, z), through the main camera.
    /// </summary>
    private static Vector3 ScreenPoint(float x, float z)
    {
        return Camera.main.WorldToScreenPoint(new Vector3(x, 0f, z));
    }

    /// <summary>
    /// The mouse over the UI element at path (pointer exit from the last one, enter on this one).
    /// </summary>
    private string Hover(string path)
    {
        GameObject target = path == null ? null : Find(path);
        if (path != null && target == null)
        {
            return "not found: " + path + "\n";
        }
        if (this.hovered != null && this.hovered != target)
        {
            ExecuteEvents.Execute(this.hovered, Pointer(0), ExecuteEvents.pointerExitHandler);
        }
        EventSystem.PointerOverGameObject = target != null;
        if (target != null && this.hovered != target)
        {
            Input.SetMousePosition(target.transform.position);
            ExecuteEvents.Execute(target, Pointer(0), ExecuteEvents.pointerEnterHandler);
        }
        this.hovered = target;
        if (target != null)
        {
            Host.Frame(Step);
        }
        return string.Empty;
    }

    private void Button(int button, bool held)
    {
        Input.SetMouseButton(button, held);
        Host.Frame(Step);
    }

    /// <summary>
    /// Press on the first tile, move half a tile a frame to the last one (so a painting tool acts
    /// on each tile, as under a hand's mouse), release there.
    /// </summary>
    private string Drag(string[] words)
    {
        int x1 = (int)Number(words[1]), y1 = (int)Number(words[2]), x2 = (int)Number(words[3]), y2 = (int)Number(words[4]);
        int button = Button(words, 5);
        this.Move(x1, y1);
        this.Button(button, true);
        int steps = 2 * Mathf.Max(Mathf.Abs(x2 - x1), Mathf.Abs(y2 - y1));
        for (int i = 1; i <= steps; i++)
        {
            Input.SetMousePosition(ScreenPoint(x1 + (x2 - x1) * i / (float)steps + 0.5f, y1 + (y2 - y1) * i / (float)steps + 0.5f));
            Host.Frame(Step);
        }
        this.Button(button, false);
        return string.Empty;
    }

    private static PointerEventData Pointer(int button)
    {
        return new PointerEventData(EventSystem.current) { button = (PointerEventData.InputButton)button };
    }

    /// <summary>
    /// A left click on the UI element at path: pointer down, up and click.
    /// </summary>
    private string Press(string path)
    {
        GameObject target = Find(path);
        if (target == null)
        {
            return "not found: " + path + "\n";
        }
        ExecuteEvents.Execute(target, Pointer(0), ExecuteEvents.pointerDownHandler);
        ExecuteEvents.Execute(target, Pointer(0), ExecuteEvents.pointerUpHandler);
        ExecuteEvents.Execute(target, Pointer(0), ExecuteEvents.pointerClickHandler);
        Host.Frame(Step);
        return string.Empty;
    }

    /// <summary>
    /// Focuses the InputField at path, types the text and ends the edit.
    /// </summary>
    private string Type(string path, string text)
    {
        InputField field = Find(path) == null ? null : Find(path).GetComponent<InputField>();
        if (field == null)
        {
            return "no input field: " + path + "\n";
        }
        field.ActivateInputField();
        Host.Frame(Step);
        field.text = text;
        field.DeactivateInputField();
        Host.Frame(Step);
        return string.Empty;
    }

    /// <summary>
    /// Calls a public method of a component at path, as a button wired to it in the scene would;
    /// the arguments are converted to the parameters' types.
    /// </summary>
    private string Call(string[] words)
    {
        GameObject target = Find(words[1]);
        if (target == null)
        {
            return "not found: " + words[1] + "\n";
        }
        Component component = target.GetComponents<Component>().FirstOrDefault(c => Types(c.GetType()).Any(t => t.Name == words[2]));
        if (component == null)
        {
            return "no component " + words[2] + " at " + words[1] + "\n";
        }
        string[] args = words.Skip(4).ToArray();
        MethodInfo method = component.GetType().GetMethods().FirstOrDefault(m => m.Name == words[3] && m.GetParameters().Length == args.Length);
        if (method == null)
        {
            return "no method " + words[3] + "\n";
        }
        ParameterInfo[] parameters = method.GetParameters();
        object[] values = new object[args.Length];
        for (int i = 0; i < args.Length; i++)
        {
            Type type = parameters[i].ParameterType;
            values[i] = type.IsEnum ? Enum.Parse(type, args[i], true) : Convert.ChangeType(args[i], type, CultureInfo.InvariantCulture);
        }
        object result = method.Invoke(component, values);
        Host.Frame(Step);
        return result == null ? string.Empty : result + "\n";
    }

    private static IEnumerable<Type> Types(Type type)
    {
        for (; type != null; type = type.BaseType)
        {
            yield return type;
        }
    }

    /// <summary>
    /// The text of every Text, TextMeshProUGUI and InputField the screen shows, one line each as
    /// "PATH: text". Inactive objects, screens their animator has not brought in and groups faded
    /// out show nothing.
    /// </summary>
    private string Show()
    {
        StringBuilder sb = new StringBuilder();
        foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
        {
            Print(root.transform, root.name, sb);
        }
        return sb.ToString();
    }

    private static void Print(Transform t, string path, StringBuilder sb)
    {
        GameObject go = t.gameObject;
        Animator animator = go.GetComponent<Animator>();
        CanvasGroup group = go.GetComponent<CanvasGroup>();
        if (!go.activeInHierarchy || (animator != null && animator.LastTrigger != "In") || (group != null && group.alpha <= 0f))
        {
            return;
        }
        string text = go.GetComponent<Text>() != null ? go.GetComponent<Text>().text
            : go.GetComponent<TextMeshProUGUI>() != null ? go.GetComponent<TextMeshProUGUI>().text
            : go.GetComponent<InputField>() != null ? go.GetComponent<InputField>().text : null;
        if (!string.IsNullOrEmpty(text))
        {
            sb.Append(path).Append(": ").Append(text.Replace("\n", "\\n")).Append('\n');
        }
        foreach (Transform child in t)
        {
            Print(child, path + "/" + NameInPath(child), sb);
        }
    }

    /// <summary>
    /// A child's name, with "#N" for the Nth of siblings of the same name (N from 2), as the
    /// editor's cloned sections have.
    /// </summary>
    private static string NameInPath(Transform child)
    {
        int n = child.parent.Cast<Transform>().TakeWhile(c => c != child).Count(c => c.name == child.name) + 1;
        return n > 1 ? child.name + "#" + n : child.name;
    }

    /// <summary>
    /// The object at a path of names from a scene root; an active match is preferred, and "Name#N"
    /// takes the Nth of that name.
    /// </summary>
    public static GameObject Find(string path)
    {
        string[] names = path.Split('/');
        IEnumerable<Transform> candidates = SceneManager.GetActiveScene().GetRootGameObjects().Select(g => g.transform);
        Transform found = null;
        foreach (string part in names)
        {
            int hash = part.LastIndexOf('#');
            int n = 0;
            string name = hash > 0 && int.TryParse(part.Substring(hash + 1), out n) ? part.Substring(0, hash) : part;
            Transform[] matches = candidates.Where(c => c.name == name).ToArray();
            found = n > 0 ? matches.ElementAtOrDefault(n - 1)
                : matches.FirstOrDefault(c => c.gameObject.activeInHierarchy) ?? matches.FirstOrDefault();
            if (found == null)
            {
                return null;
            }
            candidates = found.Cast<Transform>();
        }
        return found.gameObject;
    }

    /// <summary>
    /// A fresh run of the player starts with the game's statics as a new process has them.
    /// </summary>
    private static void ResetStatics()
    {
        GameSetup.Current = null;
        MenuScene.FirstTime = false;
        EditorLevelListWidget.ClearCache();
        TreeRandomizer.materials = null;
        foreach (Type type in typeof(Game).Assembly.GetTypes().Where(t => !t.IsAbstract && t.BaseType != null && t.BaseType.IsGenericType && t.BaseType.GetGenericTypeDefinition() == typeof(MonoSingleton<>)))
        {
            foreach (FieldInfo field in type.BaseType.GetFields(BindingFlags.Static | BindingFlags.NonPublic))
            {
                field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
            }
        }
    }
}
