// The host's input: turns a typed command into engine input, UI messages or frames.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Commands
{
    public static void Run(string line)
    {
        string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        switch (words[0])
        {
            case "frames":
                EngineHost.Frames(int.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "click":
                Input.SetMouseButtonDown(0);
                EngineHost.Frame();
                break;
            case "tap":
                Input.SetTouches(new Touch { position = new Vector2(Number(words[1]), Number(words[2])), phase = TouchPhase.Began });
                EngineHost.Frame();
                break;
            case "key":
                Input.SetKeyDown((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                EngineHost.Frame();
                break;
            case "drag":
                Find(words[1]).GetComponent<IDragHandler>().OnDrag(Pointer(Number(words[2]), Number(words[3])));
                break;
            case "release":
                Find(words[1]).GetComponent<IPointerUpHandler>().OnPointerUp(Pointer(0, 0));
                break;
            case "press":
                Press(Find(words[1]), words[2], words.Length > 3 ? string.Join(" ", words.Skip(3)) : null);
                break;
            case "load":
                EngineHost.LoadScene(words[1]);
                EngineHost.Frame();
                break;
            case "show":
                foreach (GameObject go in Active())
                {
                    Text text = go.GetComponent<Text>();
                    if (text != null && Visible(go.transform))
                    {
                        Console.WriteLine(go.name + ": " + text.text);
                    }
                }
                break;
            default:
                Console.Error.WriteLine("unknown command: " + line);
                break;
        }
    }

    static float Number(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    static PointerEventData Pointer(float x, float y)
    {
        return new PointerEventData(EventSystem.current) { position = new Vector2(x, y) };
    }

    // A button press: the message goes to the object or, when none of its components has the
    // method, to the nearest parent that has it (a button wired to a method of its panel); an
    // argument is converted to the receiver's type.
    static void Press(GameObject target, string method, string arg)
    {
        for (Transform t = target.transform; t != null; t = t.parent)
        {
            if (Methods(t.gameObject, method).Any())
            {
                target = t.gameObject;
                break;
            }
        }
        MethodInfo m = Methods(target, method).FirstOrDefault(mi => mi.GetParameters().Length == 1);
        if (arg == null)
        {
            target.SendMessage(method);
        }
        else if (m != null)
        {
            target.SendMessage(method, Convert.ChangeType(arg, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture));
        }
        else
        {
            target.SendMessage(method, arg);
        }
    }

    // The methods of that name in the object's behaviours, each class's own, up its class chain.
    static IEnumerable<MethodInfo> Methods(GameObject go, string method)
    {
        foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
        {
            for (Type t = behaviour.GetType(); t != null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == method)
                    {
                        yield return m;
                    }
                }
            }
        }
    }

    // The scene's active objects in hierarchy order: roots as created, children in sibling order.
    static IEnumerable<GameObject> Active()
    {
        foreach (GameObject root in EngineHost.SceneObjects.Where(go => go.transform.parent == null).ToList())
        {
            foreach (GameObject go in Walk(root.transform))
            {
                yield return go;
            }
        }
    }

    static IEnumerable<GameObject> Walk(Transform t)
    {
        if (!t.gameObject.activeSelf)
        {
            yield break;
        }
        yield return t.gameObject;
        foreach (Transform child in t.Cast<Transform>().ToList())
        {
            foreach (GameObject go in Walk(child))
            {
                yield return go;
            }
        }
    }

    // A text under a fully transparent CanvasGroup is not seen.
    static bool Visible(Transform t)
    {
        for (; t != null; t = t.parent)
        {
            CanvasGroup group = t.GetComponent<CanvasGroup>();
            if (group != null && group.alpha <= 0)
            {
                return false;
            }
        }
        return true;
    }

    // NAME, or NAME#N for the Nth (from 1) of several active objects with that name.
    public static GameObject Find(string name)
    {
        int n = 1;
        int hash = name.IndexOf('#');
        if (hash >= 0)
        {
            n = int.Parse(name.Substring(hash + 1), CultureInfo.InvariantCulture);
            name = name.Substring(0, hash);
        }
        GameObject found = Active().Where(go => go.name == name).Skip(n - 1).FirstOrDefault();
        if (found == null)
        {
            throw new ArgumentException("no active object " + name);
        }
        return found;
    }
}
