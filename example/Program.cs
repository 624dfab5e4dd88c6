/*
 * Runs the game without a window from a script. Main builds the scene for the chosen mode, wakes
 * it and runs one frame. It then reads one command per line from standard input until "quit", the
 * end of input, or a quit request from the game. Run dispatches each command. Find resolves '/'
 * paths from the scene roots for Call, Argument, Click, Show and type, so a missing path fails the
 * same way everywhere. Only wait, key and mouse advance the engine; call, click, type and show act
 * between frames. Show prints one line per object, and the tests parse those lines.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 启动：做 Unity 的那部分工作。搭建场景、唤醒、逐帧运行，并从标准输入读取命令（每行一条）。
/// 用法：dotnet run --project example -- [MODE]，MODE 为 GameModel 的名字，默认 hole。
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        // UTF-8 both ways, matching the encodings the test harness puts on its pipes, so Chinese
        // text in commands and printed lines survives.
        Console.OutputEncoding = Encoding.UTF8;
        Console.InputEncoding = Encoding.UTF8;
        GameModel mode = GameModel.hole;
        // Without an argument the mode stays hole. A name that does not parse ends the run with
        // exit code 2 before any scene exists.
        if (args.Length > 0 && !Enum.TryParse(args[0], out mode))
        {
            Console.WriteLine("unknown mode: " + args[0]);
            return 2;
        }
        // The scene is built before LoadScene, and one Frame runs before the first command is
        // read, so commands start from a scene that has already updated once.
        Scene.Build(mode);
        EngineLoop.LoadScene();
        EngineLoop.Frame();

        string line;
        // QuitRequested is checked before each read, so once a command such as key Escape asks to
        // quit, no later line runs.
        while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with '#' are skipped, so scripts may hold comments.
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            if (line == "quit")
            {
                break;
            }
            // A failing command (bad path, missing method, bad number) prints one error line, and
            // the loop goes on with the next line.
            try
            {
                Run(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("[command error] " + line + ": " + e.Message);
            }
        }
        // This is reached on quit, on the end of input and on a quit request alike, so values set
        // during the run are written to the prefs file.
        PlayerPrefs.Save();
        return 0;
    }

    static void Run(string line)
    {
        // The line splits into at most three parts: the command, a path, and the rest kept whole,
        // so type and call can carry text with spaces. A missing part throws, and Main reports
        // that as a command error.
        string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            case "wait":
                // Seconds use a '.' decimal point whatever the machine's culture, e.g. wait 0.5.
                EngineLoop.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "call":
                Call(Find(words[1]), words[2]);
                break;
            case "click":
                Click(Find(words[1]));
                break;
            case "type":
                // With nothing after the path, the field is cleared.
                Find(words[1]).GetComponent<InputField>().text = words.Length > 2 ? words[2] : "";
                break;
            case "key":
                // The key is a KeyCode name, parsed case-sensitively. One Frame follows so the
                // game sees the press.
                EngineLoop.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                EngineLoop.Frame();
                break;
            case "mouse":
                // The line is split again without the three-part limit, because mouse has up to
                // four fields: mouse X Y [down|up].
                string[] xy = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                EngineLoop.SetMousePosition(float.Parse(xy[1], CultureInfo.InvariantCulture), float.Parse(xy[2], CultureInfo.InvariantCulture));
                if (xy.Length > 3)
                {
                    // Only "down" presses the button; any other fourth word releases it. Without a
                    // fourth word SetMouseButton is not called.
                    EngineLoop.SetMouseButton(xy[3] == "down");
                }
                EngineLoop.Frame();
                break;
            case "show":
                Console.WriteLine(Show(words[1]));
                break;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                break;
        }
    }

    /// <summary>
    /// 按 '/' 路径从根物体找物体（不论是否激活）
    /// </summary>
    static GameObject Find(string path)
    {
        // The path splits into the root name and the rest, e.g. Canvas/Title/Gold gives Canvas and
        // Title/Gold. A bare name returns the root itself.
        string[] names = path.Split('/', 2);
        // Several roots may share a name. Each is tried in turn, and the first one holding the
        // rest of the path wins.
        foreach (GameObject root in EngineLoop.Roots())
        {
            if (root.name != names[0])
            {
                continue;
            }
            Transform found = names.Length == 1 ? root.transform : root.transform.Find(names[1]);
            if (found != null)
            {
                return found.gameObject;
            }
        }
        // Tests count this message to prove an object does not exist yet.
        throw new ArgumentException("no object " + path);
    }

    /// <summary>
    /// 按钮 OnClick 所做的事：调用该物体上拥有此方法的组件的方法
    /// </summary>
    static void Call(GameObject go, string rest)
    {
        // Only one argument is supported: everything after the method name, spaces included, is
        // passed as one value.
        string[] parts = rest.Split(' ', 2);
        string method = parts[0];
        string arg = parts.Length > 1 ? parts[1] : null;
        // Components come first, in their order on the object, then the GameObject itself. So a
        // GameObject method such as SetActive is reached only when no component has a fitting
        // method of that name.
        var targets = new List<object>(go.GetComponents<Component>());
        targets.Add(go);
        foreach (object target in targets)
        {
            // Public instance and static methods are searched, inherited ones included. Property
            // accessors are reached by names such as get_Gold or set_SoundValue.
            foreach (MethodInfo m in target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static))
            {
                ParameterInfo[] ps = m.GetParameters();
                int given = arg == null ? 0 : 1;
                // A method fits when every required parameter is among the given values and it has
                // room for them. With one argument, Foo(int a, int b = 0) fits, since its last
                // required index 0 < 1. InvokeRepeating(string, float, float) does not fit, since
                // its last required index is 2.
                if (m.Name != method || ps.Length < given || Array.FindLastIndex(ps, p => !p.IsOptional) >= given)
                {
                    continue;
                }
                object[] values = new object[ps.Length];
                for (int i = 0; i < ps.Length; i++)
                {
                    // Parameters past the given one take their declared defaults.
                    values[i] = i < given ? Argument(ps[i].ParameterType, arg) : ps[i].DefaultValue;
                }
                object result;
                try
                {
                    // The first fitting method is invoked, and the search stops there; later
                    // overloads of the same name are never tried.
                    result = m.Invoke(m.IsStatic ? null : target, values);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException); // 如 Unity 记下 OnClick 里抛出的异常
                    // The command counts as handled, so Main prints no command error for it.
                    return;
                }
                if (m.ReturnType != typeof(void))
                {
                    // Arrays print only their length; other results print as text, e.g. get_Gold
                    // -> 40.
                    Console.WriteLine(method + " -> " + (result is Array all ? all.Length + " items" : result));
                }
                return;
            }
        }
        // This is reached only when neither a component nor the GameObject has a fitting method.
        throw new ArgumentException("no method " + method + " at " + go.name);
    }

    static object Argument(Type type, string arg)
    {
        if (type == typeof(string))
        {
            return arg;
        }
        if (type == typeof(GameObject))
        {
            // GameObject and component parameters take a path, so a command can hand another scene
            // object to a method.
            return Find(arg);
        }
        if (typeof(Component).IsAssignableFrom(type))
        {
            return Find(arg).GetComponent(type);
        }
        // Anything else is converted from text with invariant culture, e.g. False to bool, 5 to
        // int, 0.1071 to float.
        return Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// 一次点击：按下、抬起、点击
    /// </summary>
    static void Click(GameObject go)
    {
        var data = new PointerEventData();
        // Each phase runs over all components before the next starts, so every down handler runs
        // before any up or click handler. No frame passes between the phases.
        foreach (Component c in go.GetComponents<Component>())
        {
            (c as IPointerDownHandler)?.OnPointerDown(data);
        }
        foreach (Component c in go.GetComponents<Component>())
        {
            (c as IPointerUpHandler)?.OnPointerUp(data);
        }
        foreach (Component c in go.GetComponents<Component>())
        {
            (c as IPointerClickHandler)?.OnPointerClick(data);
        }
    }

    /// <summary>
    /// 玩家看到的：显示与否，显示的文字，图片和颜色，动画等状态
    /// </summary>
    static string Show(string path)
    {
        GameObject go = Find(path);
        // Shown or hidden follows activeInHierarchy, so a child of an inactive parent reads
        // hidden.
        var sb = new StringBuilder(path + ": " + (go.activeInHierarchy ? "shown" : "hidden"));
        // Components append in their order on the object. Each component adds only the text of its
        // first matching case.
        foreach (Component c in go.GetComponents<Component>())
        {
            switch (c)
            {
                case Text text:
                    // Newlines become a literal backslash-n so each show stays on one output line,
                    // which the tests split on.
                    sb.Append(text.enabled ? " " + text.text.Replace("\n", "\\n") : " (text disabled)");
                    break;
                case InputField input:
                    sb.Append(" [" + input.text + "]");
                    break;
                case TextMesh mesh:
                    sb.Append(" " + mesh.text);
                    break;
                case GUIText gui:
                    sb.Append(" " + gui.text);
                    break;
                case Image image:
                    sb.Append(" image=" + (image.sprite != null ? image.sprite.name : "none") + (image.enabled ? "" : " (disabled)") + " color=" + Rgba(image.color));
                    break;
                case SpriteRenderer sprite:
                    sb.Append(" sprite=" + (sprite.sprite != null ? sprite.sprite.name : "none") + (sprite.enabled ? "" : " (disabled)") + " color=" + Rgba(sprite.color));
                    break;
                case Slider slider:
                    sb.Append(" value=" + slider.value.ToString("0.00", CultureInfo.InvariantCulture));
                    break;
                case CanvasGroup group:
                    sb.Append(" alpha=" + group.alpha.ToString("0.00", CultureInfo.InvariantCulture));
                    break;
                case Button button:
                    sb.Append(button.interactable ? "" : " (not interactable)");
                    break;
                case Animator animator:
                    sb.Append(" animation=" + animator.playingState);
                    break;
                case Animation clip:
                    sb.Append(clip.isPlaying ? " animation=" + clip.playingClip : "");
                    break;
                case ParticleSystem particles:
                    sb.Append(particles.isPlaying ? " playing" : " stopped");
                    break;
                case AudioSource source:
                    sb.Append(" audio=" + (source.clip != null ? source.clip.name : "none") + (source.isPlaying ? " playing" : " stopped") + " volume=" + source.volume.ToString("0.##", CultureInfo.InvariantCulture));
                    break;
                case CircleCollider2D circle:
                    sb.Append(" radius=" + circle.radius.ToString("0.00", CultureInfo.InvariantCulture));
                    break;
            }
        }
        Vector3 p = go.transform.position, s = go.transform.localScale;
        // Objects with a Graphic or a CanvasGroup print no position. Others print world x and y to
        // two decimals, e.g. at (-3.60, -6.40).
        if (go.GetComponent<Graphic>() == null && go.GetComponent<CanvasGroup>() == null)
        {
            sb.Append(string.Format(CultureInfo.InvariantCulture, " at ({0:0.00}, {1:0.00})", p.x, p.y));
        }
        // Only the x scale is printed, with up to three decimals, and only when the scale is not
        // one: 1.6 prints scale=1.6, and 0 prints scale=0.
        if (s != Vector3.one)
        {
            sb.Append(string.Format(CultureInfo.InvariantCulture, " scale={0:0.###}", s.x));
        }
        return sb.ToString();
    }

    static string Rgba(Color c)
    {
        // Up to two decimals, with trailing zeros dropped: white prints (1,1,1,1), and (0.85,
        // 0.24, 0.3, 1) prints (0.85,0.24,0.3,1).
        return string.Format(CultureInfo.InvariantCulture, "({0:0.##},{1:0.##},{2:0.##},{3:0.##})", c.r, c.g, c.b, c.a);
    }
}
