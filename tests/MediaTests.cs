using System.Collections;
using System.Linq;
using Geometry;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MediaTests
{
    public class Host : MonoBehaviour { }

    public MediaTests() { Engine.Reset(); }

    static T Add<T>(GameObject go, params (string field, object value)[] fields) where T : Component
    {
        go.SetActive(false);
        var c = go.AddComponent<T>();
        foreach (var f in fields) Engine.Set(c, f.field, f.value);
        go.SetActive(true);
        return c;
    }

    static void Near(Color32 want, Color32 got)
    {
        Assert.InRange(got.r, want.r - 1, want.r + 1);
        Assert.InRange(got.g, want.g - 1, want.g + 1);
        Assert.InRange(got.b, want.b - 1, want.b + 1);
        Assert.Equal(want.a, got.a);
    }

    static readonly Color32 Red = new Color32(255, 0, 0, 255), Blue = new Color32(0, 0, 255, 255);

    // TakeShot renders the main camera's background into a texture of the scaled screen size and shows it.
    [Fact]
    public void TakeShot_RendersMainCameraIntoImage()
    {
        Screen.SetResolution(200, 100, false);
        Camera cam = Level.MakeCamera();
        var bg = new Color32(10, 200, 30, 255);
        cam.backgroundColor = bg;
        var image = new GameObject("Shot", typeof(Image)).GetComponent<Image>();
        var shot = Add<Screenshot>(new GameObject("Screenshot"), ("m_UseScreenSize", true), ("m_ResolutionScale", 0.5f), ("m_SetImage", image));
        shot.TakeShot();
        Assert.False(image.enabled);
        Engine.Frame();
        Assert.Equal((100, 50), (shot.Shot.width, shot.Shot.height));
        Assert.All(shot.Shot.GetPixels32(), p => Assert.Equal(bg, p));
        Assert.True(image.enabled);
        Assert.Same(shot.Shot, image.sprite.texture);
        Assert.Null(cam.targetTexture);
        Assert.Null(RenderTexture.active);

        // A second shot replaces the sprite and destroys the old one.
        Sprite first = image.sprite;
        cam.backgroundColor = Blue;
        shot.TakeShot();
        Engine.Frame();
        Assert.True(first == null);
        Assert.Equal(Blue, (Color32)shot.Shot.GetPixel(99, 49));

        // TakeSimpleShot: the first camera at twice the screen size by default.
        Texture2D simple = Screenshot.TakeSimpleShot();
        Assert.Equal((400, 200), (simple.width, simple.height));
        Assert.All(simple.GetPixels32(), p => Assert.Equal(Blue, p));
        Assert.Null(cam.targetTexture);
    }

    // A 2x2 GIF89a, red and blue colour table, looping; frame 1 (20 cs) top row red, bottom blue; frame 2 (40 cs) the other way.
    static byte[] Gif()
    {
        static byte[] Frame(byte cs, byte a, byte b) => [0x21, 0xF9, 4, 0, cs, 0, 0, 0, 0x2C, 0, 0, 0, 0, 2, 0, 2, 0, 0, 2, 3, a, b, 5, 0];
        return [.. "GIF89a"u8, 2, 0, 2, 0, 0x80, 0, 0, 255, 0, 0, 0, 0, 255, 0x21, 0xFF, 11, .. "NETSCAPE2.0"u8, 3, 1, 0, 0, 0,
            .. Frame(20, 0x04, 0x12), .. Frame(40, 0x4C, 0x00), 0x3B];
    }

    // Texture rows go bottom first: (top, bottom) colours of the shown frame.
    static (Color32, Color32) Rows(Texture2D t) => (t.GetPixel(1, 1), t.GetPixel(0, 0));

    // GifTexture decodes every frame and plays them in turn with their delays, looping.
    [Fact]
    public void GifTexture_PlaysFramesWithTheirDelays()
    {
        var gif = new GifTexture { Bytes = Gif() };
        Texture2D tex = gif;
        Assert.Equal((2, 2), (tex.width, tex.height));
        Assert.Equal((Red, Blue), Rows(tex));
        Sprite sprite = gif;
        Assert.Same(tex, sprite.texture);

        var host = new GameObject("Gif").AddComponent<Host>();
        gif.Play(host);
        Engine.Frame(6);                       // 0.1 s: frame 1 still
        Assert.Equal((Red, Blue), Rows(tex));
        Engine.Frame(18);                      // 0.4 s: frame 2 (from 0.2 s)
        Assert.Equal((Blue, Red), Rows(tex));
        Engine.Frame(18);                      // 0.7 s: back to frame 1 (from 0.6 s)
        Assert.Equal((Red, Blue), Rows(tex));
        Assert.Same(tex, gif.Texture);         // decoded once

        gif.Stop(host);
        Engine.Frame(30);
        Assert.Equal((Red, Blue), Rows(tex));
        gif.Dispose();
        Assert.True(tex == null);
        Assert.True(sprite == null);
    }

    // Bytes that are no image fail to decode.
    [Fact]
    public void GifTexture_RejectsNonImage()
    {
        var gif = new GifTexture { Bytes = new byte[] { 1, 2, 3, 4 } };
        Assert.Throws<System.IO.InvalidDataException>(() => gif.Decoder);
    }

    // GradientSprite builds a one-pixel strip sampling the gradient at i/steps and shows it.
    [Fact]
    public void GradientSprite_BuildsStripFromGradient()
    {
        var gradient = new Gradient();
        gradient.SetKeys(new[] { new GradientColorKey(Color.red, 0), new GradientColorKey(Color.blue, 1) }, new[] { new GradientAlphaKey(1, 0) });
        var go = new GameObject("Gradient");
        var gs = Add<GradientSprite>(go, ("m_Gradient", gradient), ("m_Steps", 4));
        var sr = go.GetComponent<SpriteRenderer>();
        Assert.Null(sr.sprite);
        Engine.Frame();
        Texture2D tex = sr.sprite.texture;
        Assert.Equal((4, 1), (tex.width, tex.height));
        Assert.Equal(TextureWrapMode.Clamp, tex.wrapMode);
        Color32[] px = tex.GetPixels32();
        for (int i = 0; i < 4; i++) Near(new Color32((byte)(255 * (4 - i) / 4), 0, (byte)(255 * i / 4), 255), px[i]);

        Sprite old = sr.sprite;
        gs.Rebuild();
        Assert.True(old == null && old.texture == null);
        Sprite now = sr.sprite;
        Object.Destroy(go);
        Engine.Frame();
        Assert.True(now == null);
    }

    // JoinedCursorsAnim sends its children's offsets from the sprite's corner and its colours to its own material.
    [Fact]
    public void JoinedCursorsAnim_FeedsMaterial()
    {
        var go = new GameObject("Joined", typeof(SpriteRenderer));
        go.transform.position = new Vector3(2, 3, 0);
        var sr = go.GetComponent<SpriteRenderer>();
        sr.sprite = Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
        var shared = new Material((Shader)null);
        sr.sharedMaterial = shared;
        Vector3[] at = { new Vector3(1, 0, 0), new Vector3(0, 1, 0), new Vector3(5, 5, 0) };
        foreach (var p in at)
        {
            var child = new GameObject("Cursor").transform;
            child.SetParent(go.transform, false);
            child.localPosition = p;
        }
        Color[] colors = { Color.red, Color.green };
        Add<JoinedCursorsAnim>(go, ("spriteRenderer", sr), ("colors", colors));
        Engine.Frame();
        Material m = sr.material;
        Assert.NotSame(shared, m);
        Assert.Equal(2, m.GetInt("_Length"));
        Assert.Equal(new[] { new Vector4(1.5f, 0.5f, 0, 0), new Vector4(0.5f, 1.5f, 0, 0) }, m.GetVectorArray("_Vectors"));
        Assert.Equal(colors, m.GetColorArray("_Colors"));
        Assert.Null(shared.GetVectorArray("_Vectors"));

        go.transform.GetChild(0).localPosition = new Vector3(-0.5f, -0.5f, 0);
        Engine.Frame();
        Assert.Equal(Vector4.zero, m.GetVectorArray("_Vectors")[0]);
    }

    // ColorPicker picks one index for both the camera background and the material colour.
    [Fact]
    public void ColorPicker_PairsBackgroundAndMaterial()
    {
        Camera cam = Level.MakeCamera();
        Color[] mats = { Color.red, Color.green, Color.blue }, bgs = { Color.white, Color.gray, Color.black };
        var picked = new System.Collections.Generic.HashSet<int>();
        for (int seed = 0; seed < 8; seed++)
        {
            Random.InitState(seed);
            var mat = new Material((Shader)null);
            Add<ColorPicker>(new GameObject("Picker"), ("colorMaterials", mats), ("colorBackgrounds", bgs), ("targetCamera", cam), ("targetMaterial", mat));
            int i = System.Array.IndexOf(mats, mat.color);
            Assert.InRange(i, 0, 2);
            Assert.Equal(bgs[i], cam.backgroundColor);
            picked.Add(i);
        }
        Assert.True(picked.Count > 1);
    }

    static AudioSource[] Sources() => Object.FindObjectsOfType<AudioSource>();

    // PickOneAndPlay plays one of the clips through a temporary "One shot audio" source that goes when the clip ends.
    [Fact]
    public void PickOneAndPlay_PlaysPickedClipOnTemporarySource()
    {
        Camera cam = Level.MakeCamera();
        AudioClip a = AudioClip.Create("a", 44100, 1, 44100, false), b = AudioClip.Create("b", 44100, 1, 44100, false);
        var clips = new[] { a, b };
        clips.PickOneAndPlay();
        var s = Assert.Single(Sources());
        Assert.Equal("One shot audio", s.gameObject.name);
        Assert.Contains(s.clip, clips);
        Assert.True(s.isPlaying);
        Assert.Equal(1f, s.volume);
        Assert.Equal(cam.transform.position, s.transform.position);
        Engine.Frame(65);
        Assert.Empty(Sources());

        // With a mixer group: through SoundClip, routed to the group at full volume.
        var group = new AudioMixerGroup();
        clips.PickOneAndPlay(new Vector3(4, 0, 0), group);
        s = Assert.Single(Sources());
        Assert.Equal(("One shot audio", group, 1f, new Vector3(4, 0, 0)), (s.gameObject.name, s.outputAudioMixerGroup, s.volume, s.transform.position));
        Assert.Contains(s.clip, clips);
        Assert.True(s.isPlaying);
        Engine.Frame(65);
        Assert.Empty(Sources());

        // An empty array plays nothing.
        new AudioClip[0].PickOneAndPlay();
        new AudioClip[0].PickOneAndPlay(group);
        Assert.Empty(Sources());
    }

    // Sonorize2D scales a clip's volume by the effects and master gains in dB; a null clip plays nothing.
    [Fact]
    public void Sonorize2D_PlaysAtSettingsVolume()
    {
        Level.MakeCamera();
        Sonorize2D.effectsVolume = -6f;
        Sonorize2D.masterVolume = -14f;
        AudioClip clip = AudioClip.Create("c", 100, 1, 100, false);
        Sonorize2D.Play(clip, 0.5f);
        Sonorize2D.Play(null);
        var s = Assert.Single(Sources());
        Assert.Same(clip, s.clip);
        Assert.Equal(0.05f, s.volume, 3);
    }

    static IEnumerator Count(int[] n) { while (true) { n[0]++; yield return null; } }

    // CoroutinesMananger runs routines on a hidden object that outlives scene loads, until stopped.
    [Fact]
    public void CoroutinesMananger_RunsAcrossSceneLoads()
    {
        var n = new int[1];
        Coroutine c = CoroutinesMananger.Start(Count(n));
        Assert.Equal(1, n[0]);
        Engine.scenes["Next"] = () => new GameObject("Other");
        SceneManager.LoadScene("Next");
        Engine.Frame(3);
        Assert.Equal(4, n[0]);
        Assert.Equal(HideFlags.HideAndDontSave, Object.FindObjectOfType<CoroutinesMananger>().gameObject.hideFlags);
        CoroutinesMananger.Stop(c);
        Engine.Frame(2);
        Assert.Equal(4, n[0]);
    }

    // Array helpers and IndexedArray.
    [Fact]
    public void ArrayHelpers_PickFindShuffleAndIndex()
    {
        int[] a = { 5, 6, 7, 8 };
        Assert.Contains(a.RandomElement(), a);
        Assert.InRange(a.RandomIndex(), 0, 3);
        Assert.Null(new string[0].RandomElement());
        Assert.Equal(-1, new int[0].RandomIndex());
        Assert.Equal((2, -1), (a.FindIndexOf(7), a.FindIndexOf(9)));
        a.Shuffle();
        Assert.Equal(new[] { 5, 6, 7, 8 }, a.OrderBy(x => x));
        int sum = 0;
        a.ForEach(x => sum += x);
        Assert.Equal(26, sum);

        var x1 = new IndexedArray<char> { elements = { 'a', 'b', 'c' }, idexers = { 2, 0 } };
        x1.Append(new IndexedArray<char> { elements = { 'd', 'e' }, idexers = { 1, 0 } });
        Assert.Equal("caed", new string(x1.ToArray()));
    }

    // The flat index of a 2D array runs down the first dimension first.
    [Fact]
    public void ArrayExtensions_FlatIndexRunsDownFirstDimension()
    {
        var g = new int[3, 4];
        for (int i = 0; i < 12; i++) g.SetAt(i, i);
        Assert.Equal(7, g[1, 2]);
        Assert.Equal(new[] { 0, 3, 6, 9 }, Enumerable.Range(0, 4).Select(j => g[0, j]));
        Assert.Equal(11, g.GetAt(11));
        g.Shuffle();
        Assert.Equal(Enumerable.Range(0, 12), g.Cast<int>().OrderBy(v => v));
    }
}
