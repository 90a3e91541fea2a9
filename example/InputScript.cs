// The host's input: lines of "frame action args", applied before that frame runs.
//   key <KeyCode> down|up        button <name> down|up       axis <name> <value>
//   mouse <x> <y>                mousebutton <0-2> down|up
//   click <object> [method] [argument]
//                                calls the object's UI handler (OnMouseClickBehavior by default),
//                                as the Inspector-hooked button would, with the button's argument
//   toggle <object>              ticks or unticks the Toggle on that object, as a click on it does
//                                (its hooked handlers hear it)
//   type <object> <text>         sets the InputField on that object
//   slider <object> <value>      moves the Slider on that object (its hooked handlers hear it)
//   drag <object> <dx> <dy>      drags the pointer that far over the object: its Drag handler
//                                hears it, as the Inspector-hooked event trigger would
//   set <object> <field> <value> sets a public field of the object's scripts, as the Inspector
//                                does (ticks an editor tool's box); field "active" is the object's
//                                own active box
//   pointer over|off             whether the pointer is over the UI
// An object named with spaces is written in double quotes: click "Time Slider".
// Lines starting with # are comments.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InputScript
{
    private readonly List<KeyValuePair<int, string[]>> _lines = new List<KeyValuePair<int, string[]>>();

    public static InputScript Load(string path)
    {
        InputScript script = new InputScript();
        foreach (string raw in File.ReadAllLines(path))
        {
            string line = raw.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            string[] parts = line.Split(new char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            script._lines.Add(new KeyValuePair<int, string[]>(int.Parse(parts[0]), parts));
        }
        return script;
    }

    public void Apply(int frame)
    {
        foreach (KeyValuePair<int, string[]> line in _lines)
        {
            if (line.Key == frame)
            {
                Run(line.Value[1], line.Value.Length > 2 ? line.Value[2] : "");
            }
        }
    }

    public static void Run(string action, string args)
    {
        string[] a = args.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        string rest;
        switch (action)
        {
            case "key":
                Host.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), a[0]), a[1] == "down");
                break;
            case "button":
                Host.SetButton(args.Substring(0, args.LastIndexOf(' ')), args.EndsWith("down"));
                break;
            case "axis":
                Host.SetAxis(args.Substring(0, args.LastIndexOf(' ')), float.Parse(a[a.Length - 1], CultureInfo.InvariantCulture));
                break;
            case "mouse":
                Host.SetMousePosition(new Vector3(float.Parse(a[0], CultureInfo.InvariantCulture), float.Parse(a[1], CultureInfo.InvariantCulture), 0f));
                break;
            case "mousebutton":
                Host.SetMouseButton(int.Parse(a[0]), a[1] == "down");
                break;
            case "click":
                {
                    string name = Name(args, out rest);
                    string method = rest.Length > 0 ? Name(rest, out rest) : "OnMouseClickBehavior";
                    if (rest.Length > 0)
                    {
                        Call(Find(name), method, new Type[] { typeof(string) }, Name(rest, out rest));
                    }
                    else
                    {
                        Click(name, method);
                    }
                }
                break;
            case "toggle":
                {
                    Toggle toggle = Find(Name(args, out rest)).GetComponent<Toggle>();
                    toggle.isOn = !toggle.isOn;
                }
                break;
            case "type":
                Find(Name(args, out rest)).GetComponent<InputField>().text = rest;
                break;
            case "slider":
                Find(Name(args, out rest)).GetComponent<Slider>().value = float.Parse(rest, CultureInfo.InvariantCulture);
                break;
            case "drag":
                {
                    GameObject go = Find(Name(args, out rest));
                    string[] delta = rest.Split(' ');
                    PointerEventData drag = new PointerEventData();
                    drag.delta = new Vector2(float.Parse(delta[0], CultureInfo.InvariantCulture), float.Parse(delta[1], CultureInfo.InvariantCulture));
                    Call(go, "Drag", new Type[] { typeof(BaseEventData) }, drag);
                }
                break;
            case "set":
                {
                    GameObject go = Find(Name(args, out rest));
                    string field = Name(rest, out rest);
                    Set(go, field, rest);
                }
                break;
            case "pointer":
                Host.PointerOverUI = a[0] == "over";
                break;
            default:
                throw new ArgumentException("Unknown input action: " + action);
        }
    }

    // The first word of args, or a name in double quotes, and what follows it.
    private static string Name(string args, out string rest)
    {
        args = args.Trim();
        bool quoted = args.StartsWith("\"");
        int end = quoted ? args.IndexOf('"', 1) : args.IndexOf(' ');
        if (end < 0)
        {
            end = args.Length;
        }
        rest = end < args.Length ? args.Substring(end + 1).Trim() : "";
        return quoted ? args.Substring(1, end - 1) : args.Substring(0, end);
    }

    private static GameObject Find(string objectName)
    {
        GameObject go = Host.Find(objectName);
        if (go == null)
        {
            throw new ArgumentException("No object named " + objectName);
        }
        return go;
    }

    // Sets the first public field of that name on the object's scripts to the value, as typed
    // into the Inspector; "active" is the object's own box.
    public static void Set(GameObject go, string field, string value)
    {
        if (field == "active")
        {
            go.SetActive(bool.Parse(value));
            return;
        }
        foreach (MonoBehaviour script in go.transform.GetComponents<MonoBehaviour>())
        {
            FieldInfo info = script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public);
            if (info != null)
            {
                info.SetValue(script, info.FieldType.IsEnum ? Enum.Parse(info.FieldType, value) : Convert.ChangeType(value, info.FieldType, CultureInfo.InvariantCulture));
                return;
            }
        }
        throw new ArgumentException(go.name + " has no field " + field);
    }

    // Calls the first public parameterless method of that name on the object's scripts.
    public static void Click(string objectName, string method)
    {
        Call(Find(objectName), method, Type.EmptyTypes);
    }

    private static void Call(GameObject go, string method, Type[] parameters, params object[] arguments)
    {
        foreach (MonoBehaviour script in go.transform.GetComponents<MonoBehaviour>())
        {
            MethodInfo handler = script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public, null, parameters, null);
            if (handler != null)
            {
                handler.Invoke(script, arguments);
                return;
            }
        }
        throw new ArgumentException(go.name + " has no handler " + method);
    }
}
