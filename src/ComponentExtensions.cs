using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lookups below a component's object, active or not, children first in order (depth first when
/// recursive); the object itself is not searched. Also the action manager of any object and the
/// text fades that work on a TextMesh's own material.
/// </summary>
public static class ComponentExtensions
{
    public static GameObject GetChild(this Component self, string name, bool searchRecursively = false)
    {
        foreach (Transform child in self.transform)
        {
            if (child.name == name)
                return child.gameObject;
            if (searchRecursively)
            {
                GameObject found = GetChild(child, name, true);
                if (found != null)
                    return found;
            }
        }
        return null;
    }

    /// <summary>
    /// The first T on a child of that name, or on any child when the name is empty.
    /// </summary>
    public static T GetObject<T>(this Component self, string name = "", bool searchRecursively = false)
        where T : Component
    {
        foreach (Transform child in self.transform)
        {
            if (string.IsNullOrEmpty(name) || child.name == name)
            {
                T obj = child.GetComponent<T>();
                if (obj != null)
                    return obj;
            }
            if (searchRecursively)
            {
                T found = GetObject<T>(child, name, true);
                if (found != null)
                    return found;
            }
        }
        return null;
    }

    public static List<T> GetObjects<T>(this Component self, bool searchRecursively = false)
        where T : Component
    {
        List<T> list = new List<T>();
        foreach (Transform child in self.transform)
        {
            list.AddRange(child.GetComponents<T>());
            if (searchRecursively)
                list.AddRange(GetObjects<T>(child, true));
        }
        return list;
    }

    public static Actions.ActionManager GetActionManager(this Component self)
    {
        Actions.ActionManager am = self.GetComponent<Actions.ActionManager>();
        if (am == null)
            am = self.gameObject.AddComponent<Actions.ActionManager>();
        return am;
    }

    /// <summary>
    /// Tints the text from transparent to the alpha to.
    /// </summary>
    public static void FadeInOldWay(this TextMesh text, float to = 1f, float time = GameElement.c_fadeTime)
    {
        Color c = text.renderer.material.color;
        c.a = 0f;
        text.renderer.material.color = c;
        c.a = to;
        text.GetActionManager().RunAction(Actions.TintTo.Create(time, c));
    }

    public static void FadeOutOldWay(this TextMesh text, float time = GameElement.c_fadeTime)
    {
        Color c = text.renderer.material.color;
        c.a = 0f;
        text.GetActionManager().RunAction(Actions.TintTo.Create(time, c));
    }
}
