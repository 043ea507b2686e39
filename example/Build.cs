// Helpers the scenes are built with: objects, components and the UI pieces the scripts look up.
using UnityEngine;
using UnityEngine.UI;

public static class Build
{
    public static GameObject Obj(string name, GameObject parent = null, bool active = true, float x = 0, float y = 0)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent.transform, false);
        g.transform.localPosition = new Vector3(x, y, 0);
        if (!active) g.SetActive(false);
        return g;
    }

    public static T Add<T>(GameObject g) where T : Component, new() => g.AddComponent<T>();

    public static Text Txt(GameObject parent, string name, string text = "")
    {
        Text t = Add<Text>(Obj(name, parent));
        t.text = text;
        return t;
    }

    /// <summary>An image object (a button or a panel) with a blank sprite.</summary>
    public static GameObject Img(GameObject parent, string name, bool active = true)
    {
        GameObject g = Obj(name, parent, active);
        Add<Image>(g).sprite = Art(name);
        return g;
    }

    public static InputField Field(GameObject parent, string name)
    {
        GameObject g = Obj(name, parent);
        Txt(g, "Text");
        return Add<InputField>(g);
    }

    /// <summary>A scroll view with its content object, named "content" as the clearing loops require.</summary>
    public static ScrollRect Scroll(GameObject parent, string name, out GameObject content, string contentName = "content")
    {
        GameObject g = Obj(name, parent);
        content = Obj(contentName, g);
        return Add<ScrollRect>(g);
    }

    public static GameObject Sprite(GameObject parent, string name)
    {
        GameObject g = Obj(name, parent);
        Add<SpriteRenderer>(g).sprite = Art(name);
        return g;
    }

    public static AudioSource Audio(GameObject parent, string name) => Add<AudioSource>(Obj(name, parent));

    /// <summary>The art is missing: blank placeholder sprites named after what they show.</summary>
    public static Sprite Art(string name) => Resources.Load<Sprite>("art/" + name);

    /// <summary>A prefab: kept out of the scene, used by Instantiate only.</summary>
    public static GameObject Prefab(GameObject g) => Engine.Prefab(g);
}
