// The host's input: lines of "frame action args", applied before that frame runs.
//   key <KeyCode> down|up        button <name> down|up       axis <name> <value>
//   mouse <x> <y>                mousebutton <0-2> down|up
//   click <object> [method]      calls the object's UI handler (OnMouseClickBehavior by default),
//                                as the Inspector-hooked button would
//   type <object> <text>         sets the InputField on that object
//   slider <object> <value>      moves the Slider on that object (its hooked handlers hear it)
//   pointer over|off             whether the pointer is over the UI
// Lines starting with # are comments.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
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
                Click(a[0], a.Length > 1 ? a[1] : "OnMouseClickBehavior");
                break;
            case "type":
                {
                    int space = args.IndexOf(' ');
                    Host.Find(args.Substring(0, space)).GetComponent<InputField>().text = args.Substring(space + 1);
                }
                break;
            case "slider":
                Host.Find(a[0]).GetComponent<Slider>().value = float.Parse(a[1], CultureInfo.InvariantCulture);
                break;
            case "pointer":
                Host.PointerOverUI = a[0] == "over";
                break;
            default:
                throw new ArgumentException("Unknown input action: " + action);
        }
    }

    // Calls the first public parameterless method of that name on the object's scripts.
    public static void Click(string objectName, string method)
    {
        GameObject go = Host.Find(objectName);
        if (go == null)
        {
            throw new ArgumentException("No object named " + objectName);
        }
        foreach (MonoBehaviour script in go.transform.GetComponents<MonoBehaviour>())
        {
            MethodInfo handler = script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public, null, Type.EmptyTypes, null);
            if (handler != null)
            {
                handler.Invoke(script, null);
                return;
            }
        }
        throw new ArgumentException(objectName + " has no handler " + method);
    }
}
