/*
 * Drives a running program from text commands and writes what it finds to the given writer. The
 * constructor resets Engine, points the persistent data path at a fresh folder, registers both
 * scene builders, loads MAIN_MENU and runs one frame before any command arrives. Execute splits
 * each line into words, dispatches on the first and turns missing or unreadable arguments into a
 * printed message. Objects are named as "name" or "name#n", meaning the n-th match in
 * Engine.GameObjects order. Screen summarises the active UI and Show dumps one object's components
 * and fields through reflection.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The host's part: registers the two scenes by build index, starts MAIN_MENU, and carries out
    /// the typed commands (wait, press, release, click, select, send, screen, show, quit).
    /// </summary>
    public class Host
    {
        readonly TextWriter output;

        public Host(TextWriter output, string dataPath)
        {
            this.output = output;
            Engine.Reset();
            Directory.CreateDirectory(dataPath);
            Application.persistentDataPath = dataPath;
            Engine.RegisterScene((int)SceneEnum.MAIN_MENU, MainMenuScene.Build);
            Engine.RegisterScene((int)SceneEnum.GAME, GameScene.Build);
            Engine.LoadScene((int)SceneEnum.MAIN_MENU);
            Engine.Frame();
        }

        public bool Quit => Application.QuitRequested;

        /// <summary>Carries out one command line; false once the program should end.</summary>
        public bool Execute(string line)
        {
            // Empty entries are dropped, so runs of spaces collapse: "click  New   Game" gives the
            // name "New Game".
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines whose first word starts with '#' are skipped and keep the
            // program running.
            if (words.Length == 0 || words[0].StartsWith("#")) return true;
            string name = string.Join(" ", words.Skip(1));
            try
            {
                switch (words[0])
                {
                    case "wait":
                        // With no argument this runs with 0, and "wait 1.5" passes 1.5.
                        Engine.Run(Number(words, 1, 0));
                        break;
                    case "press":
                        // x defaults to 1 and y to 0, so "press move" sets (1, 0) and "press move
                        // 0 -1" sets (0, -1); a missing control name raises
                        // IndexOutOfRangeException, caught below.
                        InputSystem.SetControl(words[1], new Vector2(Number(words, 2, 1), Number(words, 3, 0)));
                        break;
                    case "release":
                        InputSystem.SetControl(words[1], Vector2.zero);
                        break;
                    case "click":
                        Click(name);
                        break;
                    case "select":
                        Selectable selectable = FindSelectable(name);
                        // No message is needed here, because FindSelectable already printed one.
                        if (selectable != null) selectable.Select();
                        break;
                    case "send":
                        // The last word is the message and the words between are the object name:
                        // "send Boat Hull Sink" sends "Sink" to "Boat Hull".
                        string objectName = string.Join(" ", words.Skip(1).Take(words.Length - 2));
                        GameObject target = Find(objectName, true);
                        if (target == null) output.WriteLine($"no active object named {objectName}");
                        else target.SendMessage(words[words.Length - 1]);
                        break;
                    case "screen":
                        Screen();
                        break;
                    case "show":
                        Show(name);
                        break;
                    case "quit":
                        return false;
                    default:
                        output.WriteLine($"unknown command: {words[0]}");
                        break;
                }
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
            {
                output.WriteLine($"cannot read the command: {line.Trim()}");
            }
            // A command that leads to Application.QuitRequested also ends the loop, even though it
            // is not "quit".
            return !Application.QuitRequested;
        }

        /// <summary>
        /// Invariant culture makes "0.5" parse the same on every machine.
        /// </summary>
        static float Number(string[] words, int index, float fallback) =>
            words.Length > index ? float.Parse(words[index], CultureInfo.InvariantCulture) : fallback;

        /// <summary>
        /// The last '#' separates the index, so "A#B#3" gives ("A#B", 3) and "Play" gives ("Play",
        /// 1); an index of 0 or less still picks the first match, because Skip ignores non-positive
        /// counts.
        /// </summary>
        static (string name, int index) Split(string reference)
        {
            int hash = reference.LastIndexOf('#');
            if (hash < 0) return (reference, 1);
            return (reference.Substring(0, hash), int.Parse(reference.Substring(hash + 1)));
        }

        static GameObject Find(string reference, bool activeOnly)
        {
            var (name, index) = Split(reference);
            // Show passes activeOnly false so inactive objects can still be inspected.
            return Engine.GameObjects.Where(g => g.name == name && (!activeOnly || g.activeInHierarchy)).Skip(index - 1).FirstOrDefault();
        }

        Selectable FindSelectable(string reference)
        {
            var (name, index) = Split(reference);
            // The index counts only active objects that carry an enabled Selectable, so "Button#2"
            // skips same-named objects without one.
            Selectable found = Engine.GameObjects
                .Where(g => g.name == name && g.activeInHierarchy)
                .Select(g => g.GetComponent<Selectable>()).Where(s => s != null && s.enabled)
                .Skip(index - 1).FirstOrDefault();
            if (found == null) output.WriteLine($"no active button named {reference}");
            return found;
        }

        void Click(string reference)
        {
            Selectable selectable = FindSelectable(reference);
            if (selectable == null) return;
            // A disabled button is reported rather than clicked.
            if (!selectable.interactable) output.WriteLine($"{reference} is not interactable");
            else Selectable.PointerClick(selectable.gameObject);
        }

        void Screen()
        {
            // When there is no current EventSystem, nothing is marked as selected.
            GameObject selected = EventSystem.current?.currentSelectedGameObject;
            foreach (GameObject go in Engine.GameObjects.Where(g => g.activeInHierarchy))
            {
                var selectable = go.GetComponent<Selectable>();
                // A null or unlisted Selectable falls through to the text and image checks; each
                // listed kind prints one line and skips them.
                switch (selectable)
                {
                    case Button button:
                        // The label joins every non-empty TMP_Text on the button and its children,
                        // such as "Continue".
                        string label = string.Join(" | ", go.GetComponentsInChildren<TMP_Text>().Select(t => t.text).Where(t => t != ""));
                        output.WriteLine($"button {go.name} \"{label}\"{(button.interactable ? "" : " (not interactable)")}{(go == selected ? " [selected]" : "")}");
                        continue;
                    case Slider slider:
                        // "0.##" prints 0.5 as "0.5" and 0.333 as "0.33".
                        output.WriteLine($"slider {go.name}: {slider.value:0.##}{(go == selected ? " [selected]" : "")}");
                        continue;
                    case TMP_Dropdown dropdown:
                        // An out-of-range value prints an empty option instead of throwing.
                        string option = dropdown.value < dropdown.options.Count ? dropdown.options[dropdown.value].text : "";
                        output.WriteLine($"dropdown {go.name}: {option}{(go == selected ? " [selected]" : "")}");
                        continue;
                }
                var text = go.GetComponent<TMP_Text>();
                // Text under a button is skipped because it already appears in that button's
                // label.
                if (text != null && text.enabled && !InsideButton(go))
                    output.WriteLine($"text {go.name}: {text.text}");
                var image = go.GetComponent<Image>();
                if (image != null && image.enabled && image.sprite != null)
                    output.WriteLine($"image {go.name}: {image.sprite.name}");
            }
        }

        static bool InsideButton(GameObject go)
        {
            // The walk starts at the parent, so an object's own Button does not count.
            for (Transform t = go.transform.parent; t != null; t = t.parent)
                if (t.GetComponent<Button>() != null) return true;
            return false;
        }

        void Show(string reference)
        {
            GameObject go = Find(reference, false);
            if (go == null)
            {
                output.WriteLine($"no object named {reference}");
                return;
            }
            Transform t = go.transform;
            output.WriteLine($"{go.name} ({(go.activeInHierarchy ? "active" : "inactive")}) position {t.position} rotation {t.eulerAngles}");
            foreach (Component c in go.GetComponents<Component>())
            {
                if (c is Transform) continue;
                output.WriteLine($"  {c.GetType().Name}");
                // Each level lists only its declared fields, so no field repeats, and the walk
                // stops before the engine base types; delegate fields are left out.
                for (Type type = c.GetType(); type != null && type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
                    foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                        output.WriteLine($"    {FieldName(f)} = {Format(f.GetValue(c), true)}");
                    }
            }
        }

        /// <summary>
        /// A backing field named like "&lt;Speed&gt;k__BackingField" is shown as "Speed".
        /// </summary>
        static string FieldName(FieldInfo f) => f.Name.StartsWith("<") ? f.Name.Substring(1, f.Name.IndexOf('>') - 1) : f.Name;

        /// <summary>
        /// Nested values are expanded one level only: inner calls pass expand false and fall back
        /// to ToString.
        /// </summary>
        static string Format(object value, bool expand)
        {
            switch (value)
            {
                case null:
                    return "null";
                case UnityEngine.Object o:
                    // A destroyed engine object compares equal to null, so it prints "null"
                    // instead of its name.
                    return o == null ? "null" : o.name;
                case string s:
                    return $"\"{s}\"";
                case float f:
                    // Up to three decimals with a dot: 1.23456 gives "1.235".
                    return f.ToString("0.###", CultureInfo.InvariantCulture);
                // Dictionary and string cases precede the IEnumerable case because both also match
                // it; keys are never expanded.
                case IDictionary dictionary:
                    return "{" + string.Join(", ", dictionary.Keys.Cast<object>().Select(k => $"{Format(k, false)}: {Format(dictionary[k], expand)}")) + "}";
                case IEnumerable list:
                    return "[" + string.Join(", ", list.Cast<object>().Select(v => Format(v, expand))) + "]";
                case Delegate _:
                    return "(callback)";
            }
            Type type = value.GetType();
            // Primitives, enums and engine types such as Vector3 print through their own ToString.
            if (!expand || type.IsPrimitive || type.IsEnum || type.Assembly == typeof(UnityEngine.Object).Assembly) return value.ToString();
            var fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(f => !typeof(Delegate).IsAssignableFrom(f.FieldType))
                .Select(f => $"{FieldName(f)}={Format(f.GetValue(value), false)}");
            return $"{type.Name}{{{string.Join(", ", fields)}}}";
        }
    }
}
