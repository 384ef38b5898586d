/*
 * Tests the screen, orientation, platform, event and scroll components with xUnit, and every test
 * starts with Engine.Reset so no state from an earlier test leaks in. Each test builds objects,
 * sets dpi, platform, resolution or input, runs frames, and then checks transforms, active flags,
 * sprites or a string log against values worked out by hand. Small helpers compare vectors, make
 * sprites, build logging events and rect transforms, and assemble a scroll view whose selection
 * the scroll tests move. Hover and shared lists record the order in which pointer, click and
 * lifetime callbacks arrive.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;
using static Rig;
using In = UnityEngine.Input;

public class ScreenTests
{
    /// <summary>
    /// Compares each axis to three decimal places, so hand-computed values such as 0.7071 match
    /// without exact float equality.
    /// </summary>
    static void Near(float x, float y, float z, Vector3 v) { Assert.Equal(x, v.x, 3); Assert.Equal(y, v.y, 3); Assert.Equal(z, v.z, 3); }
    /// <summary>
    /// Builds a sprite from a null texture with a w by h rect, which is all the size-based
    /// components read in these tests.
    /// </summary>
    static Sprite Spr(float w, float h) => Sprite.Create(null, new Rect(0, 0, w, h), Vector2.zero);
    /// <summary>
    /// Returns a fresh UnityEvent whose only listener appends s to the shared log, so the joined
    /// log shows which events fired and in what order.
    /// </summary>
    static UnityEvent Log(List<string> log, string s) { var e = new UnityEvent(); e.AddListener(() => log.Add(s)); return e; }

    [Theory] // CameraAnchor: anchor plus pixel offset; desktop follows a resize, mobile places once
    [InlineData(RuntimePlatform.LinuxPlayer, CameraAnchor.AnchorType.UpperRight, -50, -20, 5.9f, 3.4f, 3.1f, 6.2f)]
    [InlineData(RuntimePlatform.Android, CameraAnchor.AnchorType.LowerLeft, 50, 20, -5.9f, -3.4f, -5.9f, -3.4f)]
    public void CameraAnchorPlaces(RuntimePlatform p, CameraAnchor.AnchorType type, float ox, float oy, float x1, float y1, float x2, float y2)
    {
        // The desktop case moves from (5.9, 3.4) to (3.1, 6.2) after the resize, while the Android
        // case stays at (-5.9, -3.4); z stays 5 in both, so only x and y are placed.
        Engine.Reset();
        Application.platform = p;
        var go = new GameObject("A");
        go.transform.localPosition = new Vector3(0, 0, 5);
        On<CameraAnchor>(go, "type", type, "pixelOffset", new Vector2(ox, oy));
        Engine.Frame();
        Near(x1, y1, 5, go.transform.localPosition);
        Res(720, 1280);
        Near(x2, y2, 5, go.transform.localPosition);
    }

    [Fact] // DpiScale: authored over runtime pixels per meter (dpi with floor 100, then a PixelPerfect)
    public void DpiScaleFollowsPixelsPerMeter()
    {
        Engine.Reset();
        // A dpi of 50 is below the floor of 100, so the first frame gives a scale of 1;
        // PixelPerfect's 200 then halves it to 0.5.
        Screen.dpi = 50;
        var s = Make<DpiScale>().transform;
        Engine.Frame();
        Near(1, 1, 1, s.localScale);
        On<PixelPerfect>(Cam(), "_pixelPerMeter", 200f);
        Engine.Frame();
        Near(0.5f, 0.5f, 0.5f, s.localScale);
    }

    [Theory] // DpiSwap shows "less" up to the threshold dpi, "more" above it
    [InlineData(200, true)]
    [InlineData(201, false)]
    public void DpiSwapPicks(float dpi, bool less)
    {
        Engine.Reset();
        // 200 is the highest dpi that still counts as "less", and 201 is the lowest that counts as
        // "more".
        Screen.dpi = dpi;
        GameObject l = new GameObject("less"), m = new GameObject("more");
        Make<DpiSwap>("less", l, "more", m);
        Engine.Frame();
        Assert.True(less == l.activeSelf && less != m.activeSelf);
    }

    [Theory] // DensitySelect shows the first bucket at or above the clamped dpi
    [InlineData(96, 0)]
    [InlineData(200, 2)]
    [InlineData(500, 3)]
    public void DensitySelectPicks(float dpi, int shown)
    {
        Engine.Reset();
        // 96 selects bucket 0, 200 selects bucket 2, and 500 lies past the last bucket, so
        // clamping leaves bucket 3 shown; exactly one of the four objects stays active.
        Screen.dpi = dpi;
        var objs = System.Array.ConvertAll(new int[4], _ => new GameObject());
        Make<DensitySelect>("objects", objs);
        Engine.Frame();
        for (int i = 0; i < 4; i++) Assert.Equal(i == shown, objs[i].activeSelf);
    }

    [Fact] // FillScreen scales to a quarter of the screen pixels, following a resize
    public void FillScreenFollowsScreen()
    {
        Engine.Reset();
        var f = Make<FillScreen>().transform;
        // At the starting size a quarter of the pixels is 320 by 180; after the resize, 1080 / 4 =
        // 270 and 1920 / 4 = 480.
        Engine.Frame();
        Near(320, 180, 1, f.localScale);
        Res(1080, 1920);
        Near(270, 480, 1, f.localScale);
    }

    [Fact] // ResizeBasedOnResolution scales each axis against the reference resolution
    public void ResizeAgainstReference()
    {
        Engine.Reset();
        var r = Make<ResizeBasedOnResolution>().transform;
        // 768 and 1024 give 0.5 on each axis, so the reference is 1536 by 2048; at 1536 by 1024, x
        // becomes 1 and y stays 0.5.
        Res(768, 1024);
        Near(0.5f, 0.5f, 1, r.localScale);
        Res(1536, 1024);
        Near(1, 0.5f, 1, r.localScale);
    }

    [Fact] // ScreenPercentage: a share of the screen width, at most 1
    public void ScreenPercentageScales()
    {
        Engine.Reset();
        var go = new GameObject("S", typeof(SpriteRenderer));
        go.GetComponent<SpriteRenderer>().sprite = Spr(640, 100);
        On<ScreenPercentage>(go, "percent", 0.25f);
        // A quarter of the 1280-pixel width is 320 over a 640-wide sprite, giving 0.5; at width
        // 4000 the share is 1000 / 640, about 1.56, which is capped at 1.
        Engine.Frame();
        Near(0.5f, 0.5f, 0.5f, go.transform.localScale);
        Res(4000, 720);
        Near(1, 1, 1, go.transform.localScale);
    }

    [Fact] // SwapByScreen: the first sprite fitting width and half height, else the last
    public void SwapByScreenPicks()
    {
        Engine.Reset();
        Sprite big = Spr(1000, 500), small = Spr(500, 250);
        // At 400 by 100 neither sprite fits (both are wider than 400), so the last one, small, is
        // used; at 1280 by 1080 big fits, since 1000 ≤ 1280 and 500 ≤ 540.
        Screen.SetResolution(400, 100, true);
        var sr = On<SwapByScreen>(new GameObject("S", typeof(SpriteRenderer)), "sprites", new[] { big, small }).GetComponent<SpriteRenderer>();
        Engine.Frame();
        Assert.Same(small, sr.sprite);
        Res(1280, 1080);
        Assert.Same(big, sr.sprite);
    }

    [Fact] // Turning the screen swaps objects, transform settings and camera settings
    public void OrientationChangesSettings()
    {
        Engine.Reset();
        var first = new List<OrientationType>();
        // Subscribing reports the current orientation right away, so the list holds Landscape even
        // though the handler is removed on the next line.
        Orientation.onOrientationChanged += first.Add;
        Orientation.onOrientationChanged -= first.Add;
        Assert.Equal(new[] { OrientationType.Landscape }, first);
        GameObject p = new GameObject("portrait"), l = new GameObject("landscape"), go = new GameObject("G");
        Make<ScreenOrientationActivatesObject>("portrait", p, "landscape", l);
        go.transform.localPosition = new Vector3(1, 0, 0);
        var other = On<ScreenOrientationChangeGameObjectSettings>(go).otherMode;
        (other.localPosition, other.localScale, other.localRotation) = (new Vector3(3, 0, 0), Vector3.one * 2, Quaternion.identity);
        var cam = Cam().GetComponent<Camera>();
        cam.orthographic = true;
        On<ScreenOrientationChangeCameraSettings>(cam.gameObject, "defaultMode", OrientationType.Landscape).otherModeCameraSettgins.fieldOfView = 40;
        // In landscape the object takes its other-mode values (x = 3) and the camera keeps its
        // orthographic setting; after turning to portrait the object returns to x = 1 and scale 1,
        // and the camera takes its other settings (perspective, field of view 40).
        Engine.Frame();
        Assert.True(l.activeSelf && !p.activeSelf && cam.orthographic);
        Near(3, 0, 0, go.transform.localPosition);
        Res(720, 1280);
        Assert.True(p.activeSelf && !l.activeSelf && !cam.orthographic && cam.fieldOfView == 40);
        Near(1, 0, 0, go.transform.localPosition);
        Near(1, 1, 1, go.transform.localScale);
    }

    [Theory] // KeepObjectStanding turns with the main camera (from its start or identity); stops without it
    [InlineData(false, 90)]
    [InlineData(true, 120)]
    public void KeepsObjectStanding(bool identity, float z)
    {
        Engine.Reset();
        var cam = Level.MakeCamera().transform;
        cam.localRotation = Quaternion.Euler(0, 0, 30);
        var k = Make<ScreenOrientationKeepObjectStanding>("useIdentity", identity);
        // The camera turns after the component is made, so one starting from the 30-degree
        // rotation ends at 120 - 30 = 90, and one starting from identity follows the full 120.
        cam.localRotation = Quaternion.Euler(0, 0, 120);
        Engine.Frame();
        Assert.Equal(z, k.transform.localEulerAngles.z, 2);
        Object.Destroy(cam.gameObject);
        // Two frames pass after the camera is destroyed before the check that the component has
        // disabled itself.
        Engine.Frame(2);
        Assert.False(k.enabled);
    }

    [Theory] // DisableBehaviourIfOther: the target mirrors the other, or its opposite
    [InlineData(true, false)]
    [InlineData(false, true)]
    public void DisableBehaviourIfOtherMirrors(bool isDisabled, bool viaBehaviour)
    {
        Engine.Reset();
        Camera other = Cam().GetComponent<Camera>(), target = Cam().GetComponent<Camera>();
        Make<DisableBehaviourIfOther>("m_Target", target, "m_IsDisabled", isDisabled,
            viaBehaviour ? "m_OtherBehaviour" : "m_OtherGameObject", viaBehaviour ? other : other.gameObject);
        // With m_IsDisabled true the target stays enabled while the other is on and turns off with
        // it; with false it does the reverse. Each case links the other a different way: through
        // its GameObject or through its Behaviour.
        Engine.Frame();
        Assert.Equal(isDisabled, target.enabled);
        if (viaBehaviour) other.enabled = false; else other.gameObject.SetActive(false);
        Engine.Frame();
        Assert.Equal(!isDisabled, target.enabled);
    }

    [Theory] // DisableForRuntimePlataform: inactive on listed platforms only
    [InlineData(RuntimePlatform.Android, false)]
    [InlineData(RuntimePlatform.LinuxPlayer, true)]
    public void DisableForPlatform(RuntimePlatform p, bool active)
    {
        Engine.Reset();
        Application.platform = p;
        var d = Make<DisableForRuntimePlataform>("m_Plataforms", new[] { RuntimePlatform.Android });
        // No frame runs before this check, so the platform test takes effect as soon as the
        // component is made.
        Assert.Equal(active, d.gameObject.activeSelf);
    }

    [Fact] // SwapSpriteForRuntimePlataform shows the mobile sprite
    public void SwapSpriteShowsMobile()
    {
        Engine.Reset();
        var b = Spr(2, 2);
        // The platform is not set after Reset here, and the component's own SpriteRenderer ends up
        // holding m_SpriteMobile.
        Assert.Same(b, Make<SwapSpriteForRuntimePlataform>("m_SpriteMobile", b).GetComponent<SpriteRenderer>().sprite);
    }

    [Fact] // OrientTransform turns local up toward its vector
    public void OrientTransformTurnsUp()
    {
        Engine.Reset();
        var o = Make<OrientTransform>("up", new Vector2(1, 1));
        Engine.Frame();
        // Up (1, 1) normalized is (0.7071, 0.7071), so the rotated local up must point along that
        // diagonal.
        Near(0.7071f, 0.7071f, 0, o.transform.rotation * Vector3.up);
    }

    [Theory] // OffsetTransform mirrors the offset once, or every frame with update
    [InlineData(false, -2, -1)]
    [InlineData(true, -4, 0)]
    public void OffsetTransformMirrors(bool update, float x, float y)
    {
        Engine.Reset();
        var off = new GameObject("O").transform;
        off.localPosition = new Vector3(2, 1, 0);
        var o = Make<OffsetTransform>("offset", off, "update", update).transform;
        // The mirrored position is already in place before any frame runs; without update it keeps
        // (-2, -1) after the offset moves, and with update it follows to (-4, 0).
        Near(-2, -1, 0, o.localPosition);
        off.localPosition = new Vector3(4, 0, 0);
        Engine.Frame();
        Near(x, y, 0, o.localPosition);
    }

    [Fact] // KeepScaleAndOrientationConstants: kept scale over the parent's (0 on a zero axis)
    public void KeepScaleUnderParent()
    {
        Engine.Reset();
        Transform parent = new GameObject("P").transform, child = new GameObject("C").transform;
        child.SetParent(parent, false);
        On<KeepScaleAndOrientationConstants>(child.gameObject, "parent", parent);
        parent.localScale = new Vector3(2, 4, 0);
        Engine.Frame();
        // A parent scale of (2, 4, 0) gives (1/2, 1/4, 0); the zero axis yields 0 instead of
        // dividing by zero.
        Near(0.5f, 0.25f, 0, child.localScale);
    }

    [Fact] // GameObjectLifeTimeEvents: awake once, onEnable/onDisable on each change
    public void LifeTimeEvents()
    {
        Engine.Reset();
        var log = new List<string>();
        var go = Make<GameObjectLifeTimeEvents>("awake", Log(log, "a"), "onEnable", Log(log, "e"), "onDisable", Log(log, "d")).gameObject;
        go.SetActive(false);
        go.SetActive(true);
        // The order is awake, enable on creation, disable, enable again; awake does not repeat on
        // re-enable.
        Assert.Equal("aede", string.Concat(log));
    }

    [Fact] // ProxyInvoke.Inoke fires every listener
    public void ProxyInvokeFires()
    {
        Engine.Reset();
        var log = new List<string>();
        var events = Log(log, "x");
        events.AddListener(() => log.Add("y"));
        // Inoke is called directly, and both listeners on the one event run in the order they were
        // added.
        Make<ProxyInvoke>("events", events).Inoke();
        Assert.Equal("xy", string.Concat(log));
    }

    [Fact] // InvokeOnTouch: on a touch begin, each frame the mouse is held, never with input off
    public void InvokeOnTouchFires()
    {
        Engine.Reset();
        var log = new List<string>();
        Make<InvokeOnTouch>("m_CustomEvents", Log(log, "t"));
        In.SetTouches(new Touch { phase = TouchPhase.Began });
        Engine.Frame();
        In.SetTouches(new Touch { phase = TouchPhase.Moved });
        Engine.Frame();
        // Only Began fires; a Moved touch adds nothing.
        Assert.Single(log);
        In.SetMouseButton(0, true);
        Engine.Frame(2);
        Input.enableInput = false;
        Engine.Frame();
        Input.enableInput = true;
        // One touch plus two held-mouse frames gives 3; the frame with input switched off adds
        // none. Input is switched back on before this check so it is not left off.
        Assert.Equal(3, log.Count);
    }

    [Theory] // InvokeEventsOnInput clicks its button and fires its events on a listed button, or any key
    [InlineData(false, "bc", "bc")]
    [InlineData(true, "", "bc")]
    public void InvokeEventsOnInputFires(bool anyKey, string afterButton, string afterKey)
    {
        Engine.Reset();
        var log = new List<string>();
        var button = new GameObject("B", typeof(Button)).GetComponent<Button>();
        button.onClick.AddListener(() => log.Add("b"));
        Make<InvokeEventsOnInput>("m_Button", button, "m_AnyKey", anyKey, "m_Buttons", new[] { "Submit" }, "m_CustomEvents", Log(log, "c"));
        In.PressButton("Submit");
        Engine.Frame();
        // Without any-key, Submit clicks the button and fires the events ("bc"), and Space then
        // adds nothing; with any-key, Submit does nothing and Space alone gives "bc".
        Assert.Equal(afterButton, string.Concat(log));
        In.Press(KeyCode.Space);
        Engine.Frame();
        Assert.Equal(afterKey, string.Concat(log));
    }

    [Theory] // AutoRebuildLayout asks to rebuild its rect after the delay, forced or marked
    [InlineData(0, true)]
    [InlineData(2, false)]
    public void AutoRebuildAsks(int delay, bool immediate)
    {
        Engine.Reset();
        var rt = RT("R", null, 1, 1);
        On<AutoRebuildLayout>(rt.gameObject, "m_Delay", delay, "m_Immediate", immediate);
        Engine.Frame(delay);
        RectTransform[] none = { }, one = { rt };
        // Exactly one list holds the rect: the forced list when immediate, the marked list
        // otherwise.
        Assert.Equal(immediate ? one : none, LayoutRebuilder.forcedRebuilds);
        Assert.Equal(immediate ? none : one, LayoutRebuilder.markedForRebuild);
    }

    static RectTransform RT(string n, Transform parent, float w, float h, float y = 0)
    {
        // The rect is unparented first when parent is null, and y sets only its local vertical
        // position.
        var t = (RectTransform)new GameObject(n, typeof(RectTransform)).transform;
        t.SetParent(parent, false);
        (t.sizeDelta, t.localPosition) = (new Vector2(w, h), new Vector3(0, y, 0));
        return t;
    }

    // A 100-high view over 500-high content scrolled to y; the item at itemY selected.
    static ScrollRect Scroll(float y, float itemY, out EventSystem es, out RectTransform content)
    {
        var root = RT("Scroll", null, 100, 100);
        var sr = root.gameObject.AddComponent<ScrollRect>();
        sr.viewport = RT("View", root, 100, 100);
        sr.content = content = RT("Content", sr.viewport, 100, 500);
        sr.normalizedPosition = new Vector2(0, y);
        root.gameObject.AddComponent<EventSensitiveScrollRect>();
        es = new GameObject("ES", typeof(EventSystem)).GetComponent<EventSystem>();
        es.SetSelectedGameObject(RT("Item", content, 100, 50, itemY).gameObject);
        return sr;
    }

    [Fact] // EventSensitiveScrollRect scrolls to a selected entry below the view, then above
    public void ScrollFollowsSelection()
    {
        Engine.Reset();
        // The scroll range is 500 - 100 = 400. The item, centred 225 below the top, has its lower
        // edge at 250, so the view must span 150 to 250: 150 / 400 = 0.375 from the top, which
        // gives 0.625. The item centred at -25 spans 0 to 50, so the view goes back to 1.
        var sr = Scroll(1, -225, out var es, out var content);
        Engine.Frame(2);
        Assert.Equal(0.625f, sr.normalizedPosition.y, 3);
        es.SetSelectedGameObject(RT("Top", content, 100, 50, -25).gameObject);
        Engine.Frame();
        Assert.Equal(1, sr.normalizedPosition.y, 3);
    }

    [Theory] // The scroll target is clamped to the content's ends
    [InlineData(1, -525, 0)]
    [InlineData(0, 50, 1)]
    public void ScrollClamps(float start, float itemY, float expected)
    {
        Engine.Reset();
        // An item centred 525 down lies past the 500-high content, so the target clamps to the
        // bottom (0); one centred 50 above the top clamps to 1.
        var sr = Scroll(start, itemY, out _, out _);
        Engine.Frame();
        Assert.Equal(expected, sr.normalizedPosition.y, 3);
    }

    public class Hover : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary>
        /// The button's click listener writes to this same list, so the test sees enter, click and
        /// exit in one order.
        /// </summary>
        public List<string> log = new List<string>();
        public void OnPointerEnter(PointerEventData e) => log.Add("in");
        public void OnPointerExit(PointerEventData e) => log.Add("out");
    }

    [Fact] // VRCursor follows the mouse, enters, clicks and leaves a button; a click outside does nothing
    public void VRCursorUsesButton()
    {
        Engine.Reset();
        var b = new GameObject("Button", typeof(Button), typeof(Hover)).AddComponent<BoxCollider>();
        (b.transform.position, b.isTrigger) = (new Vector3(5, 0, 0), true);
        var log = b.GetComponent<Hover>().log;
        b.GetComponent<Button>().onClick.AddListener(() => log.Add("click"));
        var c = new GameObject("Cursor").AddComponent<BoxCollider>();
        c.size = Vector3.one * 0.2f;
        // Mouse x of 500 times xSens 0.01 moves the cursor to x = 5, onto the trigger collider,
        // for the enter and the click; x = 0 moves it off for the exit, and the click there logs
        // nothing.
        On<VRCursor>(c.gameObject, "xSens", 0.01f, "ySens", 0.01f);
        In.mousePosition = new Vector3(500, 100, 0);
        Engine.Frame(2);
        In.SetMouseButton(0, true);
        Engine.Frame();
        In.SetMouseButton(0, false);
        In.mousePosition = new Vector3(0, 100, 0);
        Engine.Frame(2);
        In.SetMouseButton(0, true);
        Engine.Frame();
        Assert.Equal("in click out", string.Join(" ", log));
    }
}
