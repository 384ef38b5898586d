using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Builds levels in code as a scene file would: the project's own components, serialized fields
/// set through Engine.Set. The example's level and the tests' levels come from here.
/// </summary>
public static class Level
{
    static SpritePallet sprites;

    /// <summary>
    /// Three locations in an L: A (0,0) - B (2,0) - C (2,2). The player starts at A, the goal is at
    /// C, so D then W completes the level.
    /// </summary>
    public static void Build()
    {
        MakeCamera();
        NewRules rules = MakeRules();
        Location a = MakeLocation("A", new Vector3(0, 0, 0));
        Location b = MakeLocation("B", new Vector3(2, 0, 0));
        Location c = MakeLocation("C", new Vector3(2, 2, 0));
        MakeLine("A-B", a, b);
        MakeLine("B-C", b, c);
        MakeGoal(c, 0);
        MakePlayer(a, 0);
    }

    public static Camera MakeCamera()
    {
        var camera = new GameObject("Main Camera", typeof(Camera));
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(1, 1, -10);
        var cam = camera.GetComponent<Camera>();
        cam.orthographic = true;
        cam.orthographicSize = 3;
        return cam;
    }

    /// <summary>
    /// NewRules with its event system prefab, final and default panels and HUD animator; the level
    /// animation is off unless an IAnimable is added before activation.
    /// </summary>
    public static NewRules MakeRules(bool activate = true)
    {
        var eventSystem = Engine.Prefab("EventSystem");
        eventSystem.AddComponent<EventSystem>();
        var o = new GameObject("Rules");
        o.SetActive(false);
        var rules = o.AddComponent<NewRules>();
        Engine.Set(rules, "m_EventSystemPrefab", eventSystem);
        Engine.Set(rules, "m_Final", new GameObject("Final", typeof(Animator)));
        Engine.Set(rules, "m_Default", new GameObject("Default"));
        Engine.Set(rules, "m_HudAnimator", new GameObject("Hud", typeof(Animator)).GetComponent<Animator>());
        o.SetActive(activate);
        return rules;
    }

    public static SpritePallet Sprites()
    {
        if (!sprites)
        {
            Sprite sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
            sprites = ScriptableObject.CreateInstance<SpritePallet>();
            Engine.Set(sprites, "sprites", new[] { sprite });
        }
        return sprites;
    }

    public static Location MakeLocation(string name, Vector3 position)
    {
        var o = new GameObject(name);
        o.transform.position = position;
        return o.AddComponent<Location>();
    }

    /// <summary>
    /// A two-way line along the straight path from start to end.
    /// </summary>
    public static Line MakeLine(string name, Location start, Location end)
    {
        var o = new GameObject(name);
        o.SetActive(false);
        var renderer = o.AddComponent<LineRenderer>();
        renderer.positionCount = 2;
        renderer.SetPositions(new[] { start.transform.position, end.transform.position });
        var line = o.AddComponent<Line>();
        Vector3 direction = end.transform.position - start.transform.position;
        Engine.Set(line, "m_Start", start.transform);
        Engine.Set(line, "m_End", end.transform);
        Engine.Set(line, "m_StartVector", direction);
        Engine.Set(line, "m_EndVector", -direction);
        Engine.Set(line, "m_PathLenght", direction.magnitude);
        o.SetActive(true);
        return line;
    }

    public static Goal MakeGoal(Location location, int index)
    {
        var o = new GameObject("Goal");
        o.SetActive(false);
        o.transform.SetParent(location.transform, false);
        var goal = o.AddComponent<Goal>();
        Engine.Set(goal, "body", o.AddComponent<SpriteRenderer>());
        Engine.Set(goal, "flare", new GameObject("Flare", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>());
        Engine.Set(goal, "bodySwatches", Sprites());
        Engine.Set(goal, "flareSwatches", Sprites());
        Engine.Set(goal, "index", index);
        Engine.Set(goal, "m_EnableIfCompleted", new GameObject[0]);
        o.SetActive(true);
        return goal;
    }

    /// <summary>
    /// A player standing on location, with its trail line, animator and trigger box.
    /// </summary>
    public static Player MakePlayer(Location location, int index)
    {
        var o = new GameObject("Player " + index);
        o.SetActive(false);
        o.transform.SetParent(location.transform, false);
        var player = o.AddComponent<Player>();
        player.index = index;
        var trail = new GameObject("Trail", typeof(LineRenderer));
        trail.transform.SetParent(o.transform, false);
        var gradient = new Gradient();
        gradient.colorKeys = new[] { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };
        trail.GetComponent<LineRenderer>().colorGradient = gradient;
        Engine.Set(player, "m_SpriteRenderer", o.AddComponent<SpriteRenderer>());
        Engine.Set(player, "spritesPallet", Sprites());
        Engine.Set(player, "lineRenderer", trail.GetComponent<LineRenderer>());
        Engine.Set(player, "m_Animator", o.AddComponent<Animator>());
        o.AddComponent<BoxCollider2D>().isTrigger = true;
        o.SetActive(true);
        return player;
    }
}
