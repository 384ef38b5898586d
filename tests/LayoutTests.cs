/*
 * Checks the layout components as chains: a camera-driven source (PixelPerfect, FixedFitScreen,
 * FixedScreen) or a fixed rectangle feeds a Section, which cuts out an anchored share of it, and
 * SetValue or a dependents callback carries the result on. Each component is built through Rig so
 * its fields are in place before it activates. Every test starts with Engine.Reset so earlier
 * state does not carry over.
 */
using UnityEngine;
using Xunit;
using static Rig;
using Z = ZalbeVik.UI;

// Builds a component as a scene would: fields set before its object activates.
static class Rig
{
    /// <summary>
    /// Deactivating first holds back the component's wake-up code until the fields are set; f must
    /// alternate field name and value.
    /// </summary>
    public static T On<T>(GameObject go, params object[] f) where T : Component
    {
        go.SetActive(false);
        var c = go.AddComponent<T>();
        for (int i = 0; i < f.Length; i += 2) Engine.Set(c, (string)f[i], f[i + 1]);
        go.SetActive(true);
        return c;
    }
    public static T Make<T>(params object[] f) where T : Component => On<T>(new GameObject(typeof(T).Name), f);
    /// <summary>
    /// The frame after the change lets components react to the new resolution before anything is
    /// asserted.
    /// </summary>
    public static void Res(int w, int h) { Screen.SetResolution(w, h, true); Engine.Frame(); }
    public static GameObject Cam(float x = 0, float y = 0) { var g = new GameObject("Cam", typeof(Camera)); g.transform.position = new Vector3(x, y, -10); return g; }
    /// <summary>
    /// Each side is compared to three decimal places.
    /// </summary>
    public static void Near(float x, float y, float w, float h, Rect r)
    {
        Assert.Equal(x, r.x, 3); Assert.Equal(y, r.y, 3); Assert.Equal(w, r.width, 3); Assert.Equal(h, r.height, 3);
    }
}

public class LayoutTests
{
    /// <summary>
    /// The numbers match 100 pixels per world unit: 1920 pixels high gives ortho 9.6, so the view
    /// is 10.8 by 19.2 around (1, 2), and its lower quarter starts at (-4.4, -7.6) and is 4.8 high.
    /// </summary>
    [Fact] // PixelPerfect sizes the camera and feeds a Section the view; a resize flows down
    public void PixelPerfectFeedsSection()
    {
        Engine.Reset();
        Screen.SetResolution(1080, 1920, true);
        var cam = Cam(1, 2);
        var pp = On<PixelPerfect>(cam);
        var s = Make<Section>("source", pp, "percentage", new Vector2(1, 0.25f), "anchor", AnchorType.LowerCenter);
        Rect sent = default;
        s.dependents += r => sent = r;
        Engine.Frame();
        Assert.Equal(9.6f, cam.GetComponent<Camera>().orthographicSize, 3);
        Near(-4.4f, -7.6f, 10.8f, 4.8f, sent);
        Res(1920, 1080);
        Assert.Equal(5.4f, cam.GetComponent<Camera>().orthographicSize, 3);
        Near(-8.6f, -3.4f, 19.2f, 2.7f, s.Rectangle());
    }

    /// <summary>
    /// On a 10 by 20 source, half the width and a quarter of the height give 5 by 5, and
    /// MiddleCenter puts it at (2.5, 7.5); Clamp raises the height to the minimum 6 and cuts the
    /// width to the maximum 4, and LowerCenter then gives (3, 0).
    /// </summary>
    [Theory] // Section's size (Clamp bounds it), four anchors; others stay centred
    [InlineData(SectionMethod.Unconstrained, AnchorType.MiddleCenter, 2.5f, 7.5f, 5, 5)]
    [InlineData(SectionMethod.Clamp, AnchorType.LowerCenter, 3, 0, 4, 6)]
    [InlineData(SectionMethod.Unconstrained, AnchorType.MiddleRight, 5, 7.5f, 5, 5)]
    [InlineData(SectionMethod.Unconstrained, AnchorType.UpperCenter, 2.5f, 15, 5, 5)]
    [InlineData(SectionMethod.Unconstrained, AnchorType.UpperLeft, 2.5f, 7.5f, 5, 5)]
    public void SectionClampAndAnchors(SectionMethod m, AnchorType a, float x, float y, float w, float h)
    {
        Engine.Reset();
        var src = Make<RectangleProvider>("rectangle", new Rect(0, 0, 10, 20));
        var s = Make<Section>("source", src, "method", m, "anchor", a, "percentage", new Vector2(0.5f, 0.25f),
            "minimum", new Vector2(0, 6), "maximum", new Vector2(4, 100));
        Near(x, y, w, h, s.Rectangle());
    }

    /// <summary>
    /// In the first case a 1:2 screen needs ortho 16 to show the 16-unit width, so the view is 16
    /// by 32 and the Section gets 8 by 8, while stage stays equal to the bounds.
    /// </summary>
    [Theory] // FixedFitScreen fits the camera to its bounds on a resize; Section, SetValue pass it on
    [InlineData(1000, 2000, 16, 20, 16, 8, 8)]
    [InlineData(1000, 2000, 10, 30, 15, 7.5f, 7.5f)]
    [InlineData(2000, 1000, 16, 20, 10.24f, 20.48f, 5.12f)]
    public void FixedFitScreenChain(int sw, int sh, float bx, float by, float ortho, float w, float h)
    {
        Engine.Reset();
        var cam = Cam(1, 2);
        var fit = On<Z.FixedFitScreen>(cam, "bounds", new Vector2(bx, by));
        var sec = Make<Z.Section>("source", fit, "percentage", new Vector2(0.5f, 0.25f));
        var box = new GameObject("Box", typeof(BoxCollider2D));
        foreach (var name in new[] { "", "BoxCollider2D" }) // no type found: it sets nothing, and the box after it still gets its size
            On<Z.SetValue>(new GameObject("Bad", typeof(BoxCollider2D)), "source", sec, "component", name, "member", "size", "value", Z.RectangleValueType.SizeVector);
        On<Z.SetValue>(box, "source", sec, "component", "UnityEngine.BoxCollider2D", "member", "size", "value", Z.RectangleValueType.SizeVector);
        Engine.Frame();
        Res(sw, sh);
        Assert.Equal(ortho, cam.GetComponent<Camera>().orthographicSize, 3);
        Near(1 - bx / 2, 2 - by / 2, bx, by, fit.stage);
        Assert.Equal(w, box.GetComponent<BoxCollider2D>().size.x, 3);
        Assert.Equal(h, box.GetComponent<BoxCollider2D>().size.y, 3);
    }

    /// <summary>
    /// Points the alias at target, so reading the alias reads target's rectangle.
    /// </summary>
    public class Alias : Z.RectSourceAlias
    {
        public Z.RectangleSource target;
        protected override void GetSource() { alias = target; }
    }

    /// <summary>
    /// The expected rectangles are centred on the origin, not on the camera at (3, 3); at ortho 10
    /// the view is 20 high, and on a 720 by 1280 screen it is 11.25 wide, so the half-size Section
    /// is 5.625 by 10.
    /// </summary>
    [Fact] // FixedScreen's view, read through a RectSourceAlias subclass, follows ortho size and screen
    public void FixedScreenThroughAlias()
    {
        Engine.Reset();
        var fixedScreen = On<Z.FixedScreen>(Cam(3, 3));
        var alias = Make<Alias>("target", fixedScreen);
        var sec = Make<Z.Section>("source", alias, "percentage", new Vector2(0.5f, 0.5f));
        Engine.Frame();
        Near(-4.444f, -2.5f, 8.889f, 5, sec.Rectangle);
        fixedScreen.GetComponent<Camera>().orthographicSize = 10;
        Engine.Frame();
        Near(-17.778f, -10, 35.556f, 20, alias.Rectangle);
        Res(720, 1280);
        Near(-2.8125f, -5, 5.625f, 10, sec.Rectangle);
    }

    /// <summary>
    /// A 4 by 2 Float with LowerCenter spans x from -2 to 2 and y from -2 to 0; the width change to
    /// 6 only shows once isEditor is set.
    /// </summary>
    [Fact] // Float lays out once (LowerCenter: top edge on the origin); only the editor relayouts
    public void FloatOnceOutsideEditor()
    {
        Engine.Reset();
        var f = Make<Z.Float>("width", 4f, "height", 2f, "anchor", AnchorType.LowerCenter);
        Engine.Frame();
        Engine.Set(f, "width", 6f);
        Engine.Frame();
        Near(-2, -2, 4, 2, f.Rectangle);
        Application.isEditor = true;
        Engine.Frame();
        Near(-3, -2, 6, 2, f.Rectangle);
    }

    [Fact] // Layer sets its renderer's sorting at start; without a renderer it only stores it
    public void LayerSortsRenderer()
    {
        Engine.Reset();
        // The order set before activation reaches the renderer when the Layer starts.
        var l = On<Z.Layer>(new GameObject("S", typeof(SpriteRenderer)), "_sortingOrder", 3);
        var r = l.GetComponent<SpriteRenderer>();
        Assert.Equal(3, r.sortingOrder);
        l.SortingLayerName = "UI";
        l.SortingOrder = 5;
        Assert.Equal("UI", r.sortingLayerName);
        Assert.Equal(5, r.sortingOrder);
        var bare = Make<Z.Layer>();
        bare.SortingOrder = 7;
        Assert.Equal(-1, bare.SortingOrder);
    }

    /// <summary>
    /// Probe hides the float field v with a Vector2 property and the method w with a Vector2 field,
    /// so the same name can resolve to different members depending on the value type.
    /// </summary>
    public class ProbeBase : MonoBehaviour
    {
        public float v, got;
        public void w(float x) { got = x; }
    }

    public class Probe : ProbeBase
    {
        public new Vector2 v { get; set; }
        public new Vector2 w;
    }

    /// <summary>
    /// The expected string reads Probe.v, the base field v, Probe.w, then the value passed to the
    /// method w; "x" matches no member and changes nothing.
    /// </summary>
    [Theory] // SetValue takes a property, else a field, else a method, of the value's type
    [InlineData("v", Z.RectangleValueType.SizeVector, "4,2|0|0,0|0")]
    [InlineData("v", Z.RectangleValueType.Width, "0,0|4|0,0|0")]
    [InlineData("w", Z.RectangleValueType.SizeVector, "0,0|0|4,2|0")]
    [InlineData("w", Z.RectangleValueType.Height, "0,0|0|0,0|2")]
    [InlineData("x", Z.RectangleValueType.Width, "0,0|0|0,0|0")]
    public void SetValueLookupOrder(string member, Z.RectangleValueType value, string expected)
    {
        Engine.Reset();
        var p = new GameObject("P").AddComponent<Probe>();
        var f = Make<Z.Float>("width", 4f, "height", 2f);
        On<Z.SetValue>(p.gameObject, "source", f, "component", typeof(Probe).FullName, "member", member, "value", value);
        Engine.Frame();
        Assert.Equal(expected, $"{p.v.x},{p.v.y}|{((ProbeBase)p).v}|{p.w.x},{p.w.y}|{p.got}");
    }
}
