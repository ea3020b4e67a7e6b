// The host's part: helpers that build the objects of a scene or prefab in code, as Unity's editor would.
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public static class Build
{
    public static readonly Sprite Blank = Pic("blank");

    // a blank picture with a name (no art is drawn here)
    public static Sprite Pic(string name)
    {
        var s = new Sprite();
        s.name = name;
        return s;
    }

    // a plain object under parent (null: scene root), with the given components added
    public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    // a prefab root (asset) registered under its name for Resources.Load
    public static GameObject Prefab(string name)
    {
        var go = Engine.Prefab(name);
        Engine.RegisterResource(name, go);
        return go;
    }

    public static GameObject Tagged(this GameObject go, string tag, int layer = -1)
    {
        go.tag = tag;
        if (layer >= 0) go.layer = layer;
        return go;
    }

    public static GameObject Inactive(this GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    // a UI object (RectTransform) under parent
    public static GameObject UI(string name, Transform parent = null)
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent);
        return go;
    }

    public static Text Text(string name, Transform parent, string text = "")
    {
        var t = UI(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    public static Image Image(string name, Transform parent)
    {
        var i = UI(name, parent).AddComponent<Image>();
        i.sprite = Blank;
        return i;
    }

    public static Button Button(string name, Transform parent, Action onClick = null)
    {
        var img = Image(name, parent);
        var b = img.gameObject.AddComponent<Button>();
        b.image = img;
        if (onClick != null) b.onClick.AddListener(() => onClick());
        return b;
    }

    // a button whose onClick calls a public method of a component, as the editor's wiring does
    public static Button Button<T>(string name, Transform parent, T target, string method, params object[] args) where T : Component
    {
        return Button(name, parent, () => typeof(T).GetMethod(method).Invoke(target, args));
    }

    // an EventTrigger with pointer-down and pointer-up entries
    public static EventTrigger Hold(GameObject go, Action down, Action up)
    {
        var trigger = go.AddComponent<EventTrigger>();
        foreach (var (type, call) in new[] { (EventTriggerType.PointerDown, down), (EventTriggerType.PointerUp, up) })
        {
            if (call == null) continue;
            var entry = new EventTrigger.Entry();
            entry.eventID = type;
            entry.callback.AddListener(_ => call());
            trigger.triggers.Add(entry);
        }
        return trigger;
    }

    public static SpriteRenderer Sprite(GameObject go)
    {
        var r = go.AddComponent<SpriteRenderer>();
        r.sprite = Blank;
        return r;
    }

    public static BoxCollider2D Box(GameObject go, float w, float h, bool trigger = false)
    {
        var c = go.AddComponent<BoxCollider2D>();
        c.size = new Vector2(w, h);
        c.isTrigger = trigger;
        return c;
    }

    public static AudioClip Clip(string name) { return new AudioClip(name); }
}
