/*
 * Drives the game from text commands. A background thread named "main" initialises the engine
 * loop, builds the scene and then steps frames in real time, while Run, called from any other
 * thread, posts each parsed command to it and blocks until the answer text comes back. Execute
 * dispatches on the first word. Find resolves slash paths from OpenScreens, and Show walks the
 * same screens through Describe, naming repeated siblings with Label so that any printed path can
 * be fed back to Find. The static pressed field carries a "down" target to later pointer commands.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using AdvancedInputFieldPlugin;

/// <summary>
/// Runs the game on its own main thread in real time and carries out the player's commands there.
/// The console (Program) and the tests use it alike:
///   show | type &lt;path&gt; &lt;text&gt; | submit &lt;path&gt; | click &lt;path&gt; | click &lt;Script&gt;.&lt;Method&gt; [args]
///   down|up|drag|enddrag &lt;path&gt; &lt;x&gt; &lt;y&gt; | wait &lt;seconds&gt;
/// Paths follow the hierarchy by names from an open popup ("UILogin/inputUserName") or a scene root;
/// name[i] is the i-th shown child of that name (the list entries a script made from one template).
/// </summary>
public sealed class Player : IDisposable
{
    /// <summary>
    /// Owns every engine object, and all scene access in Execute happens on it.
    /// </summary>
    private readonly Thread thread;
    /// <summary>
    /// Volatile so the loop on the main thread sees the false written by Dispose from the caller's
    /// thread.
    /// </summary>
    private volatile bool running = true;

    public Player()
    {
        // Set only after Build and one frame have run, so the constructor cannot return, and no
        // command can be posted, before the scene exists.
        var ready = new ManualResetEventSlim();
        thread = new Thread(() =>
        {
            EngineLoop.Init();
            Scene.Build();
            EngineLoop.Frame();
            ready.Set();
            while (running)
            {
                EngineLoop.Frame();
                // The pause keeps frames paced in real time instead of spinning as fast as the
                // loop can.
                Thread.Sleep(15);
            }
            // Walks a snapshot, since destroying roots while enumerating EngineLoop.Roots itself
            // could change it.
            foreach (var root in EngineLoop.Roots.ToList())
                UnityEngine.Object.DestroyImmediate(root);
            // Runs on the main thread after the loop ends, and Dispose's Join waits for it.
            PopupManager.ClearListPool();
        }) { IsBackground = true, Name = "main" };
        thread.Start();
        ready.Wait();
    }

    public string Run(string line)
    {
        // Empty words are dropped, so runs of spaces collapse: "type UILogin/inputUserName  ab
        // cd" types "ab cd", because Rest rejoins with single spaces.
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return "";
        // A wait sleeps on the caller's thread while the main thread keeps stepping frames, so the
        // game moves on by that much real time.
        if (words[0] == "wait")
        {
            Thread.Sleep(TimeSpan.FromSeconds(double.Parse(words[1], CultureInfo.InvariantCulture)));
            return "";
        }
        // Completed on the main thread; Result blocks this thread, so Run must not be called from
        // the main thread, which would wait on itself.
        var done = new TaskCompletionSource<string>();
        EngineLoop.Post(() =>
        {
            try { done.SetResult(Execute(words, line)); }
            catch (Exception e)
            {
                Debug.LogError(e);
                // InnerException unwraps the TargetInvocationException that MethodInfo.Invoke puts
                // around errors in methods called through CallMethod.
                done.SetResult("error: " + (e.InnerException ?? e).Message);
            }
        });
        return done.Task.Result;
    }

    /// <summary>Runs `show` until its screen holds the text, or the time-out passes.</summary>
    public string WaitFor(string text, double seconds = 20)
    {
        // Polls a full "show" every 50 ms; on time-out the last screen is returned without the
        // text, so callers must check it themselves.
        var end = DateTime.UtcNow.AddSeconds(seconds);
        string screen;
        while (!(screen = Run("show")).Contains(text) && DateTime.UtcNow < end)
            Thread.Sleep(50);
        return screen;
    }

    public void Dispose()
    {
        // The loop finishes its current frame, destroys the roots and clears the list pool before
        // Join returns.
        running = false;
        thread.Join();
    }

    private static string Execute(string[] words, string line)
    {
        // Rest(2) is everything after the command and the path, e.g. the text to type.
        string Rest(int from) => string.Join(' ', words.Skip(from));
        switch (words[0])
        {
            case "show":
                return Show();
            case "type":
                var field = Find(words[1]);
                // A TMP_InputField is used when present; otherwise the object must have an
                // AdvancedInputField, or the null access comes back from Run as "error: ...".
                if (field.GetComponent<TMP_InputField>() is TMP_InputField tmp) tmp.text = Rest(2);
                else field.GetComponent<AdvancedInputField>().SetText(Rest(2), true);
                return "";
            case "submit":
                // Only TMP fields can be submitted; onSubmit gets the current text, as pressing
                // Enter would.
                var input = Find(words[1]).GetComponent<TMP_InputField>();
                input.onSubmit.Invoke(input.text);
                return "";
            case "click":
                // A dotted word with no slash that is not itself an object path is a Script.Method
                // call: "click UIChat.Send hi" calls the method, "click UILogin/btnLogin" presses
                // a button; Find runs with required false so a missing object does not throw here.
                return words[1].Contains('.') && !words[1].Contains('/') && Find(words[1], false) == null
                    ? CallMethod(words[1], words.Skip(2).ToArray())
                    : Click(Find(words[1]));
            case "down":
            case "up":
            case "drag":
            case "enddrag":
                // As the EventSystem does, the moves and the release after a press go to the object
                // pressed, even if the path would now lead elsewhere (a pressed cell moves last).
                var target = words[0] != "down" && pressed.path == words[1] && pressed.obj != null ? pressed.obj : Find(words[1]);
                // The press is remembered under the path as typed, so later commands reach the
                // same object only when they repeat that exact text.
                if (words[0] == "down") pressed = (words[1], target);
                // Coordinates use invariant culture, e.g. "down Board/cell 10.5 20".
                var position = new Vector2(float.Parse(words[2], CultureInfo.InvariantCulture),
                    float.Parse(words[3], CultureInfo.InvariantCulture));
                if (words[0] == "down") PointerInput.Down(target, position);
                else if (words[0] == "up") PointerInput.Up(target, position);
                else if (words[0] == "drag") PointerInput.Drag(target, position);
                else PointerInput.EndDrag(target, position);
                return "";
            case "enter":
            case "exit":
                // No physics here: the player's own body walks into (out of) the trigger at the path.
                var body = UnityEngine.Object.FindObjectsOfType<PlayerBodyWorlSpace>().First(b => b.IsLocal && b.isActiveAndEnabled);
                Find(words[1]).SendMessage(words[0] == "enter" ? "OnTriggerEnter2D" : "OnTriggerExit2D", body.GetComponent<Collider2D>());
                return "";
            default:
                return "unknown command: " + line;
        }
    }

    private static string Click(GameObject target)
    {
        // Missing, non-interactable or inactive buttons are reported as text instead of throwing;
        // onClick is invoked directly, so nothing covering the button blocks it.
        var button = target.GetComponent<Button>();
        if (button == null || !button.interactable || !target.activeInHierarchy)
            return "cannot press " + target.name;
        button.onClick.Invoke();
        return "";
    }

    private static string CallMethod(string scriptMethod, string[] args)
    {
        var parts = scriptMethod.Split('.');
        // Takes the first active, enabled behaviour whose type name, without namespace, matches.
        var behaviour = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>()
            .FirstOrDefault(x => x.GetType().Name == parts[0] && x.isActiveAndEnabled);
        if (behaviour == null)
            return "no open " + parts[0];
        var methods = behaviour.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(m => m.Name == parts[1]);
        // Words past the last parameter belong to it when it is a text (a chat message).
        var method = methods.FirstOrDefault(m => m.GetParameters().Length == args.Length)
            ?? methods.First(m => m.GetParameters().Length is var n && n > 0 && n < args.Length && m.GetParameters()[n - 1].ParameterType == typeof(string));
        var count = method.GetParameters().Length;
        // With an exact match this rejoin changes nothing; with zero parameters it adds a single
        // "" that the Select below never reads.
        args = args.Take(count - 1).Append(string.Join(' ', args.Skip(count - 1))).ToArray();
        var values = method.GetParameters()
            .Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
        method.Invoke(behaviour, values);
        return "";
    }

    private static object Convert(string text, Type type)
    {
        // Vectors are written "x,y" with no spaces, since spaces split words; "1.5,2" gives
        // Vector2(1.5, 2), and Vector3 gets z 0, ignoring any third value.
        if (type == typeof(Vector2) || type == typeof(Vector3))
        {
            var xy = text.Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
            return type == typeof(Vector2) ? new Vector2(xy[0], xy[1]) : new Vector3(xy[0], xy[1], 0);
        }
        if (type.IsEnum)
            return Enum.Parse(type, text);
        // Component parameters are given as object paths and resolved through Find.
        if (typeof(Component).IsAssignableFrom(type))
            return Find(text).GetComponent(type);
        // Everything else goes through ChangeType with invariant culture, so "3" becomes an int
        // and "true" a bool.
        return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The open popups, top first, then what else stands on the canvas (the story map), top first,
    /// then the maps spawned outside it (the market map).
    /// </summary>
    private static IEnumerable<GameObject> OpenScreens()
    {
        var popups = PopupManager.instance.transform;
        // Takes the canvas to be PopupManager's parent. Children are read from last to first, and
        // the spinner is skipped because Show reports it on its own line.
        var canvas = popups.parent;
        for (int i = popups.childCount - 1; i >= 0; i--)
            if (popups.GetChild(i).gameObject.activeSelf)
                yield return popups.GetChild(i).gameObject;
        for (int i = canvas.childCount - 1; i >= 0; i--)
        {
            var part = canvas.GetChild(i);
            if (part != popups && part != Spinner.instance.transform && part.gameObject.activeSelf)
                yield return part.gameObject;
        }
        // Only active roots named with the "(Clone)" suffix, taken in reverse order; Scene.Create
        // renames the managers, so they are not listed.
        foreach (var root in EngineLoop.Roots.Where(r => r.activeSelf && r.name.EndsWith("(Clone)")).Reverse())
            yield return root;
    }

    /// <summary>
    /// "UILogin(Clone)" becomes "UILogin", so paths use the prefab name.
    /// </summary>
    private static string Name(GameObject obj) => obj.name.Replace("(Clone)", "");

    /// <summary>
    /// Set only by "down"; obj is null until the first press.
    /// </summary>
    private static (string path, GameObject obj) pressed;

    private static GameObject Find(string path, bool required = true)
    {
        var names = path.Split('/');
        // Open screens are tried before other active roots, so a screen hides a root of the same
        // name.
        var start = OpenScreens().FirstOrDefault(x => Name(x) == names[0])
            ?? EngineLoop.Roots.FirstOrDefault(x => Name(x) == names[0] && x.activeInHierarchy);
        var current = start?.transform;
        foreach (var name in names.Skip(1))
        {
            // Once a segment misses, the rest are skipped and the result stays null.
            if (current == null)
                break;
            var children = Enumerable.Range(0, current.childCount).Select(current.GetChild).ToList();
            var nth = System.Text.RegularExpressions.Regex.Match(name, @"^(.+)\[(\d+)\]$");
            // Tried in order: an active child whose Label matches ("row[1]" is the second active
            // "row"), then any child with that exact name, active ones first, so hidden objects
            // stay reachable, then the [i] form among active namesakes. With one active "row",
            // Label gives "row", so "row[0]" only resolves through this last branch.
            current = children.Where(x => x.gameObject.activeSelf).FirstOrDefault(x => Label(x) == name)
                ?? children.Where(x => Name(x.gameObject) == name).OrderBy(x => !x.gameObject.activeSelf).FirstOrDefault()
                ?? (nth.Success
                ? children.Where(x => x.gameObject.activeSelf && Name(x.gameObject) == nth.Groups[1].Value)
                    .ElementAtOrDefault(int.Parse(nth.Groups[2].Value))
                : null);
        }
        // With required false a miss returns null, which click uses to choose a method call.
        if (current == null && required)
            throw new ArgumentException("no object at " + path);
        return current?.gameObject;
    }

    private static string Show()
    {
        var screen = new StringBuilder();
        // Each screen gets a "[Name]" header followed by its element lines.
        foreach (var popup in OpenScreens())
        {
            screen.AppendLine("[" + Name(popup) + "]");
            Describe(popup.transform, Name(popup), screen);
        }
        var spinner = Spinner.instance.transform;
        if (Enumerable.Range(0, spinner.childCount).Any(i => spinner.GetChild(i).gameObject.activeInHierarchy))
            screen.AppendLine("(spinner)");
        // All is true on an empty set, so an AudioManager with no sources also prints "(sound
        // off)".
        if (AudioManager.instance != null && AudioManager.instance.GetComponents<AudioSource>().All(s => s.mute))
            screen.AppendLine("(sound off)");
        // TrimEnd drops the last newline; with nothing shown the result is "".
        return screen.ToString().TrimEnd();
    }

    private static void Describe(Transform node, string path, StringBuilder screen)
    {
        // Lines are indented two spaces and carry the full path, in the same form Find accepts.
        var obj = node.gameObject;
        var input = obj.GetComponent<TMP_InputField>();
        var dropdown = obj.GetComponent<TMP_Dropdown>();
        var button = obj.GetComponent<Button>();
        // TMP text is preferred, then legacy Text.
        var text = obj.GetComponent<TMP_Text>()?.text ?? obj.GetComponent<Text>()?.text;
        // The story map has no text: its shown nodes, the marker and the exclamation mark are named.
        if (obj.GetComponent<NodeThanh>() != null)
            screen.AppendLine($"  {path} [node]");
        if (obj.GetComponent<NodePlayer>() is NodePlayer marker)
            screen.AppendLine($"  {path} [marker at {marker.nodeThanh?.ID}{(marker.IsMove ? " -> " + marker.nodeNext?.ID : "")}"
                + $"{(marker.PostMove ? ", waiting for the server" : "")}]");
        // Children named "btn..." under the marker are the ways it can take.
        if (node.parent?.GetComponent<NodePlayer>() != null && obj.name.StartsWith("btn"))
            screen.AppendLine($"  {path} [way]");
        if (obj.GetComponent<ObjectChamThanCotTruyen>() != null)
            screen.AppendLine($"  {path} [{(node.Find("objDanh").gameObject.activeSelf ? "battle" : "!")}]");
        if (obj.GetComponent<UIItemBan>()?.IsLock() == true)
            screen.AppendLine($"  {path} [locked]");
        if (obj.GetComponent<PlayerBodyWorlSpace>() is PlayerBodyWorlSpace body)
            screen.AppendLine(string.Create(CultureInfo.InvariantCulture, $"  {path} [body at {body.transform.position.x:0.##},{body.transform.position.y:0.##}]"));
        if (obj.GetComponent<AdvancedInputField>() is AdvancedInputField advanced)
            screen.AppendLine($"  {path} [input]: {advanced.GetText()}");
        // Inputs and dropdowns print only their value, and the return below skips their children,
        // so placeholder and caption texts are not repeated.
        if (input != null)
            screen.AppendLine($"  {path} [input{(input.interactable ? "" : ", locked")}]: {input.text}");
        else if (dropdown != null)
            screen.AppendLine($"  {path} [dropdown]: {string.Join(" | ", dropdown.options.Select(o => o.text))} = {dropdown.value}");
        else
        {
            if (!string.IsNullOrEmpty(text))
                screen.AppendLine($"  {path}: {text}");
            if (button != null)
                screen.AppendLine($"  {path} [button{(button.interactable ? "" : ", disabled")}]");
            // Sprite names are printed only for buttons that have an Image.
            if (button != null && obj.GetComponent<Image>()?.sprite != null)
                screen.AppendLine($"  {path} [sprite]: {obj.GetComponent<Image>().sprite.name}");
            if (obj.GetComponent<Slider>() is Slider slider)
                screen.AppendLine($"  {path} [bar]: {slider.value.ToString("0.##", CultureInfo.InvariantCulture)}");
            if (obj.GetComponent<Animator>()?.lastTrigger is string trigger)
                screen.AppendLine($"  {path} [animation: {trigger}]");
        }
        if (input != null || dropdown != null)
            return;
        // Only children active in their own right are walked, each named by Label so repeated rows
        // get indices.
        for (int i = 0; i < node.childCount; i++)
            if (node.GetChild(i).gameObject.activeSelf)
                Describe(node.GetChild(i), path + "/" + Label(node.GetChild(i)), screen);
    }

    /// <summary>The name, with [i] among the active siblings of that name when there are several (pooled rows).</summary>
    private static string Label(Transform child)
    {
        // Three active "row(Clone)" siblings give "row[0]", "row[1]" and "row[2]"; one active row
        // among inactive pooled ones stays "row".
        var same = Enumerable.Range(0, child.parent.childCount).Select(child.parent.GetChild)
            .Where(x => x.gameObject.activeSelf && Name(x.gameObject) == Name(child.gameObject)).ToList();
        return same.Count > 1 ? $"{Name(child.gameObject)}[{same.IndexOf(child)}]" : Name(child.gameObject);
    }
}
