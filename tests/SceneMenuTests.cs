/*
 * Tests scene transitions, the credits screen, the options widgets and the promo panel by building
 * scenes in code and stepping the Engine harness. Most tests reset the harness, register scene
 * builders in Engine.scenes, load a scene, then advance with Engine.Frame and check scenes, input,
 * settings and stored preferences. Components are added to inactive objects and their private
 * fields are set through Engine.Set before activation, so they start already configured.
 * FrameAction runs a callback inside a frame's Update, the way a UI event would call code that
 * loads scenes. The promo tests share the defaults counter and fetch from a local PromoServer.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Runs an action inside the next frame's Update, as a UI event handler would.
public class FrameAction : MonoBehaviour
{
    /// <summary>
    /// Set once by Run; read and cleared by the next Update.
    /// </summary>
    System.Action act;
    /// <summary>
    /// Clearing the field before invoking means the action runs in one frame only, even though the
    /// object stays alive.
    /// </summary>
    void Update() { var a = act; act = null; a?.Invoke(); }
    public static void Run(System.Action act)
    {
        // The action is stored before the frame runs, so that frame's Update finds and runs it.
        new GameObject("FrameAction").AddComponent<FrameAction>().act = act;
        Engine.Frame();
    }
}

public class SceneMenuTests
{
    /// <summary>
    /// Names the object after the component type, e.g. "RawImage".
    /// </summary>
    static T New<T>() where T : Component => new GameObject(typeof(T).Name, typeof(T)).GetComponent<T>();

    // kind 0 none, 1 fade, 2 iris, 3 wipe; gives the overlay shown while it runs.
    static GameObject MakeTransition(int kind)
    {
        // Kind 0 gives no overlay, so later checks such as "overlay && overlay.activeSelf" are
        // simply false.
        if (kind == 0) return null;
        var o = new GameObject("Transition");
        // The object stays inactive until its fields are filled in, so the transition component
        // only starts once it is configured.
        o.SetActive(false);
        var image = New<RawImage>();
        var overlay = image.gameObject;
        overlay.transform.SetParent(o.transform);
        if (kind == 1) o.AddComponent<TransitionFade>().image = image;
        else if (kind == 2)
        {
            var iris = o.AddComponent<TransitionIris>();
            (iris.image, iris.shader, iris.property, iris.duration) = (image, new Shader(), "_Radius", 0.5f);
        }
        else
        {
            o.AddComponent<Animator>();
            var wipe = o.AddComponent<TransitionWipe>();
            (wipe.image, wipe.shader, wipe.loading) = (image, new Shader(), overlay = new GameObject("Loading"));
            overlay.transform.SetParent(o.transform);
        }
        o.SetActive(true);
        return overlay;
    }

    [Theory] // ChangeTo and Reload: close, load, open; input and event systems off meanwhile
    [InlineData(0, false)] [InlineData(0, true)] [InlineData(1, false)] [InlineData(1, true)]
    [InlineData(2, false)] [InlineData(2, true)] [InlineData(3, false)] [InlineData(3, true)]
    public void TransitionLoads(int kind, bool reload)
    {
        Engine.Reset();
        Input.enableInput = true;
        // Both scenes use one builder, so builds counts every scene load: 1 for "Menu", 2 after
        // the transition's load.
        int builds = 0;
        Engine.scenes["Menu"] = Engine.scenes["Game"] = () =>
        {
            builds++;
            Level.MakeCamera();
            new GameObject("EventSystem", typeof(EventSystem));
        };
        SceneManager.LoadScene("Menu");
        var overlay = MakeTransition(kind);
        Engine.Frame(40);
        // Runs inside Update, as a button handler would.
        FrameAction.Run(() => { if (reload) Transition.Reload(); else Transition.ChangeTo("Game"); });
        bool off = false;
        // Steps until the second scene is built, input is back on and the overlay is hidden, for
        // at most 600 frames.
        for (int i = 0; i < 600 && (builds < 2 || !Input.enableInput || overlay && overlay.activeSelf); i++)
        {
            // Records whether, in any one frame, input was off, no event system existed and the
            // overlay was showing, all at once.
            off |= !Input.enableInput && EventSystem.current == null && overlay && overlay.activeSelf;
            Engine.Frame();
            if (builds == 2) Time.timeScale = 0; // the new scene pauses the game: the overlay still opens
        }
        Engine.Frame(2);
        Assert.Equal(reload ? "Menu" : "Game", SceneManager.GetActiveScene().name);
        Assert.Equal(2, builds);
        Assert.True(Input.enableInput);
        Assert.NotNull(EventSystem.current);
        // Only fade and iris must show that state; with no transition or with the wipe it must
        // never occur.
        Assert.Equal(kind == 1 || kind == 2, off);
        Assert.False(overlay && overlay.activeSelf);
        if (kind == 3)
        {
            var animator = overlay.GetComponentInParent<Animator>();
            Assert.True(animator.GetBool("Hold") && animator.GetBool("Wipe"));
            // The first RawImage under the transition object is the wipe image; its texture must
            // be 2560 pixels wide.
            Assert.Equal(2560, overlay.transform.parent.GetComponentInChildren<RawImage>().texture.width);
        }
    }

    [Fact] // The music fades out; BackToTitle shows the title's once-a-session parts again; store; more games
    public void CreditsScreen()
    {
        Engine.Reset();
        Credits credits = null;
        GameObject logo = null;
        AudioSource music = null;
        Engine.scenes["Title"] = () =>
        {
            var m = new GameObject("Music");
            // Inactive while the clip and loop are set, so Music starts with them in place.
            m.SetActive(false);
            music = m.AddComponent<AudioSource>();
            (music.clip, music.loop) = (AudioClip.Create("song", 44100, 1, 44100, false), true);
            m.AddComponent<Music>();
            m.SetActive(true);
            logo = new GameObject("Logo");
            // The key "Title" ties the logo to the once-a-session record that BackToTitle must
            // clear.
            Engine.Set(logo.AddComponent<DisableByTheRestOfTheSession>(), "m_Key", "Title");
        };
        Engine.scenes["Credits"] = () =>
        {
            credits = new GameObject("Credits").AddComponent<Credits>();
            credits.titleScreen = new UnitySceneAsset { name = "Title" };
        };
        SceneManager.LoadScene("Title");
        Engine.Frame();
        // Holds on to the title's source, since loading Credits does not rebuild Music and the
        // fade acts on this same source.
        var song = music;
        SceneManager.LoadScene("Credits");
        // After 30 frames the volume is about halfway; by 70 frames in all it is zero and the
        // source has stopped.
        Engine.Frame(30);
        Assert.InRange(song.volume, 0.4f, 0.6f);
        Engine.Frame(40);
        Assert.Equal(0f, song.volume);
        Assert.False(song.isPlaying);
        credits.OpenStore();
        credits.MoreGames();
        // OpenStore goes through SocialPlugin with the store id, while MoreGames opens the web
        // page.
        Assert.Equal(new[] { "OpenStoreDetails com.example.game" }, SocialPlugin.calls);
        Assert.Equal("http://www.moregames.example", Application.openedURL);
        // The title scene is rebuilt and logo now refers to the new logo, which is still active
        // only because the session record was cleared.
        credits.BackToTitle();
        Engine.Frame();
        Assert.Equal("Title", SceneManager.GetActiveScene().name);
        Assert.True(logo.activeSelf);
    }

    /// <summary>
    /// Instantiated prefab copies carry the "(Clone)" suffix, so this finds every open Options
    /// panel at the scene root.
    /// </summary>
    static GameObject[] Options() => SceneManager.GetActiveScene().GetRootGameObjects().Where(g => g.name == "Options(Clone)").ToArray();

    [Fact] // The options button opens the Options prefab once until it is closed
    public void OptionsOpenOncePerClose()
    {
        Engine.Reset();
        var o = new GameObject("OptionsButton");
        o.SetActive(false);
        var button = o.AddComponent<Button>();
        Engine.Set(o.AddComponent<OptionsScript>(), "m_Button", button);
        o.SetActive(true);
        Engine.Frame();
        // A second click while the panel is open must not add another copy.
        button.onClick.Invoke();
        button.onClick.Invoke();
        var first = Options().Single();
        // Destroy takes effect at the end of the frame, so the frame is needed before the button
        // can open a new copy.
        Object.Destroy(first);
        Engine.Frame();
        button.onClick.Invoke();
        Assert.NotSame(first, Options().Single());
    }

    static U Ui<T, U>(string field) where T : MonoBehaviour where U : Component
    {
        var o = new GameObject(typeof(T).Name);
        // Adds the widget U first, then T with its field pointing at the widget, before either
        // starts.
        o.SetActive(false);
        var ui = o.AddComponent<U>();
        Engine.Set(o.AddComponent<T>(), field, ui);
        o.SetActive(true);
        return ui;
    }

    [Fact] // Quality levels listed by their localized names; a pick sets the level
    public void QualityDropdown()
    {
        Engine.Reset();
        QualitySettings.SetQualityLevel(2);
        var d = Ui<QualitySettingsDropdown, Dropdown>("m_Dropdown");
        Assert.Equal(new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" }, d.options.Select(x => x.text));
        // The widget opens on the current level, index 2, and setting value raises the change that
        // sets the level.
        Assert.Equal(2, d.value);
        d.value = 5;
        Assert.Equal(5, QualitySettings.GetQualityLevel());
    }

    [Fact] // Antialiasing shows the level of the sample count, stores a pick and applies it as samples
    public void AntialiasingDropdown()
    {
        Engine.Reset();
        QualitySettings.antiAliasing = 8;
        var d = Ui<AntialisingSettingsDropdown, Dropdown>("m_Dropdown");
        Assert.Equal(new[] { "None", "MSAA 2x", "MSAA 4x", "MSAA 8x" }, d.options.Select(x => x.text));
        // Index i stands for 2^i samples: 8 samples shows index 3, index 1 applies 2, and index 0
        // applies 1.
        Assert.Equal(3, d.value);
        d.value = 1;
        Assert.Equal(2, QualitySettings.antiAliasing);
        Assert.Equal(1, UnityEngine.PlayerPrefs.GetInt("ANTIALISING_LEVEL"));
        d.value = 0;
        Assert.Equal(1, QualitySettings.antiAliasing);
    }

    [Fact] // A stored vsync choice is reapplied at start (LoadPreferences), whatever the first
           // scene holds; the toggle shows and changes it
    public void VsyncToggle()
    {
        // Runs the test assembly as a program in its own process, so the start-up code runs with
        // fresh static state; its whole output must be "0".
        var start = new System.Diagnostics.ProcessStartInfo("dotnet", "\"" + typeof(FreshStart).Assembly.Location + "\"") { RedirectStandardOutput = true };
        using (var run = System.Diagnostics.Process.Start(start))
        {
            Assert.Equal("0", run.StandardOutput.ReadToEnd());
            run.WaitForExit();
        }
        Engine.Reset();
        // A stored 0 must show the toggle off before anything changes it.
        UnityEngine.PlayerPrefs.SetInt("VSYNC_ENABLED", 0);
        var t = Ui<VsyncSettingsToggle, Toggle>("m_Toggle");
        Assert.False(t.isOn);
        t.isOn = true;
        Assert.Equal(1, QualitySettings.vSyncCount);
        Assert.Equal(1, UnityEngine.PlayerPrefs.GetInt("VSYNC_ENABLED"));
    }

    [Fact] // The toggle sets fullscreen and follows a change made elsewhere
    public void FullscreenToggle()
    {
        Engine.Reset();
        var t = Ui<FullscreenSettingsToggle, Toggle>("m_Toggle");
        // The toggle reads fullscreen in a frame, so each change is checked only after
        // Engine.Frame.
        Engine.Frame();
        Assert.False(t.isOn);
        t.isOn = true;
        Engine.Frame();
        Assert.True(Screen.fullScreen);
        Screen.fullScreen = false;
        Engine.Frame();
        Assert.False(t.isOn);
    }

    [Fact] // Volume sliders show the stored volumes as amplitudes and store a change in dB
    public void VolumeSliders()
    {
        Engine.Reset();
        // A stored dB value: -20 dB is the amplitude 10^(-20/20) = 0.1 that the music slider
        // shows.
        UnityEngine.PlayerPrefs.SetFloat("MUSIC_VOLUME", -20f);
        var o = new GameObject("Volumes");
        o.SetActive(false);
        var v = o.AddComponent<Sonorize2DSettingsVolumeSliders>();
        var s = new Slider[3];
        string[] fields = { "m_Master", "m_Music", "m_Effects" };
        for (int i = 0; i < 3; i++)
        {
            Engine.Set(v, fields[i], new Sonorize2DSettingsVolumeSliders.VolumeSlider { slider = s[i] = New<Slider>(), maximum = -6f, defaultIsMaximum = i < 2 });
        }
        o.SetActive(true);
        // Master's top is 1.4125, the amplitude of +3 dB; effects' top 0.5012 is 10^(-6/20) for
        // the -6 dB maximum.
        Assert.Equal(1.4125f, s[0].maxValue, 4);
        Assert.Equal(0.1f, s[1].value, 4);
        Assert.Equal(0.5012f, s[2].maxValue, 4);
        // Amplitudes go back to dB as 20·log10: 0.5 gives -6.0206 and 0.0001 gives -80.
        s[0].value = 0.5f;
        s[2].value = 0.0001f;
        Assert.Equal(-6.0206f, Sonorize2D.masterVolume, 3);
        Assert.Equal(-80f, Sonorize2D.effectsVolume, 3);
    }

    static Dropdown LanguageDropdown()
    {
        var o = new GameObject("Language");
        o.SetActive(false);
        var d = o.AddComponent<Dropdown>();
        var pick = o.AddComponent<DropdownPickLanguage>();
        // LanguageItem is a non-public nested type, so the array and its items are built and
        // filled through reflection.
        var type = typeof(DropdownPickLanguage).GetNestedType("LanguageItem", BindingFlags.NonPublic);
        var items = System.Array.CreateInstance(type, 2);
        for (int i = 0; i < 2; i++)
        {
            string lang = i == 0 ? "en" : "pt";
            object item = System.Activator.CreateInstance(type);
            type.GetField("text").SetValue(item, new LocalizedString("LANGUAGE_" + lang.ToUpperInvariant()));
            type.GetField("value").SetValue(item, lang);
            items.SetValue(item, i);
        }
        Engine.Set(pick, "m_SupportedLanguages", items);
        o.SetActive(true);
        return d;
    }

    [Fact] // Languages listed, the preferred picked; a change stores and loads it, reloads the scene, reopens the options
    public void PickLanguage()
    {
        Engine.Reset();
        // With "pt" stored, the dropdown must open on index 1.
        UnityEngine.PlayerPrefs.SetString("LANGUAGE", "pt");
        int builds = 0;
        Dropdown d = null;
        Engine.scenes["Menu"] = () => { builds++; d = LanguageDropdown(); };
        SceneManager.LoadScene("Menu");
        Engine.Frame();
        Assert.Equal(new[] { "English", "Português" }, d.options.Select(x => x.text));
        Assert.Equal(1, d.value);
        var old = d;
        // The change runs inside Update; in that one frame the language is stored, the scene is
        // rebuilt and d points at the new dropdown.
        FrameAction.Run(() => old.value = 0);
        Assert.Equal("en", Localized.PreferredLanguage);
        Assert.Equal(2, builds);
        Assert.Equal(0, d.value);
        // The Options panel appears one frame after the rebuild, not in the same frame.
        Assert.Empty(Options());
        Engine.Frame();
        Assert.Single(Options());
    }

    /// <summary>
    /// Headlines per language with {0} for the game name; links per platform, of which the linux
    /// one is used here.
    /// </summary>
    const string Json = "{\"headline\":{\"en\":\"Enjoyed {0}?\",\"pt\":\"Gostou de {0}?\"},\"body\":{\"en\":\"Try the next one\"},"
        + "\"image\":{\"en\":\"promo.png\"},\"links\":{\"windows\":\"http://store.example/win\",\"linux\":\"http://store.example/linux\"}}";

    /// <summary>
    /// xUnit builds a new instance for each test, so this count starts at 0 in every promo test.
    /// </summary>
    int defaults;

    // A PromoDisplay asking the server at url, told to display at once; frames run until it shows or falls back (up to 5 s).
    PromoDisplay Promo(string url, out GameObject panel, out Text title, out RawImage image)
    {
        var o = new GameObject("Promo");
        o.SetActive(false);
        var promo = o.AddComponent<PromoDisplay>();
        panel = new GameObject("Panel");
        panel.SetActive(false);
        Engine.Set(promo, "m_Panel", panel);
        Engine.Set(promo, "m_RawImage", image = New<RawImage>());
        Engine.Set(promo, "m_Title", title = New<Text>());
        Engine.Set(promo, "m_Body", New<Text>());
        Engine.Set(promo, "m_BaseURL", url);
        promo.defaultEvent.AddListener(() => defaults++);
        o.SetActive(true);
        promo.DisplayPromoOrDefault();
        var watch = System.Diagnostics.Stopwatch.StartNew();
        // Polls in wall-clock time, sleeping between frames so the server can answer, until the
        // panel shows, defaultEvent fires or 5 s pass.
        while (!panel.activeSelf && defaults == 0 && watch.ElapsedMilliseconds < 5000)
        {
            Engine.Frame();
            System.Threading.Thread.Sleep(5);
        }
        return promo;
    }

    [Fact] // The promo is fetched and shown with the localized headline; Checkout opens its link; Dismiss
    public void PromoShown()
    {
        Engine.Reset();
        UnityEngine.PlayerPrefs.SetString("LANGUAGE", "pt");
        // A 3x2 PNG served as promo.png; the shown texture must be 3 pixels wide.
        using var bitmap = new SkiaSharp.SKBitmap(3, 2);
        var png = bitmap.Encode(SkiaSharp.SKEncodedImageFormat.Png, 100).ToArray();
        using var server = new PromoServer(Json, new System.Collections.Generic.Dictionary<string, byte[]> { ["promo.png"] = png });
        var promo = Promo(server.baseURL, out var panel, out var title, out var image);
        Assert.True(panel.activeSelf);
        Assert.Equal("Gostou de My project?", title.text);
        Assert.Equal(3, image.texture.width);
        // The request posts the game name with its space turned into "_" and the platform.
        Assert.Equal("POST / game=My_project&plataform=linux", server.requests[0]);
        promo.Checkout();
        Assert.Equal("http://store.example/linux", Application.openedURL);
        // By the end defaultEvent has fired twice in all.
        promo.Dismiss();
        Assert.Equal(2, defaults);
    }

    [Theory] // A 404 and a promo with no link invoke defaultEvent instead of the panel
    [InlineData("missing", "")]
    [InlineData("", "\"links\":{}")]
    public void PromoFallsBack(string path, string links)
    {
        Engine.Reset();
        // For the second case the JSON is cut just before "links" and closed with an empty links
        // object, so the promo has no link to open.
        using var server = new PromoServer(links == "" ? Json : Json.Substring(0, Json.IndexOf("\"links\"")) + links + "}", null);
        Promo(server.baseURL + path, out var panel, out _, out _);
        Assert.Equal(1, defaults);
        Assert.False(panel.activeSelf);
    }
}
