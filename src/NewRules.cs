/*
 * Runs one puzzle level: it reads flick and key input and passes it to the active players, tracks
 * points, opens and closes the HUD, and moves to the next level, the menus or the credits. Start
 * builds a camera-child object carrying a full-screen trigger box, a PointerHandler and a
 * KeyboardHandler, and the pause property turns both handlers on or off. The static
 * lastCameraParams outlives scene loads. When one level finishes, it records the camera pose and
 * loads the next scene additively; that scene's NewRules then eases its own camera from the
 * recorded pose to its own pose. OnPuzzleIsDone is wired to the goal manager in Start and stores
 * results, unlocks the next level and plays the finish animation.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.Serialization;


public class NewRules : MonoBehaviour
{
    #region Singleton

    /// <summary>
    /// Set in Awake, so after an additive load it refers to the newest level's instance.
    /// </summary>
    public static NewRules instance { get; private set; }

    #endregion

    #region Types

    /// <summary>
    /// A snapshot of a camera pose and zoom, used as the start and end points of the level-to-level
    /// camera interpolation.
    /// </summary>
    public class CameraParams
    {
        public Vector3 position;
        public Quaternion rotation;
        public float orthographicSize;

        /// <summary>
        /// Leaves every field at its default value.
        /// </summary>
        public CameraParams()
        {
        }

        public CameraParams(Camera camera)
        {
            position = camera.transform.position;
            rotation = camera.transform.rotation;
            orthographicSize = camera.orthographicSize;
        }
    }

    /// <summary>
    /// Turns pointer presses and drags on a trigger box that covers the view into flicks, each sent
    /// to the players as a direction.
    /// </summary>
    [RequireComponent(typeof(BoxCollider2D))]
    public class PointerHandler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
    {
        public NewRules rules;
        public BoxCollider2D box;
        public Camera mainCamera;

        [Header("Internal Variables")]

        [ReadOnly]
        public LayerMask mask = 0;
        [ReadOnly]
        public Vector2 delta = Vector2.zero;
        [ReadOnly]
        public Vector2 end = Vector2.zero;
        [ReadOnly]
        public int state;

        /// <summary>
        /// The pointer that started the current press; drags and releases from any other pointer
        /// are ignored.
        /// </summary>
        int pointerId;

        void Awake()
        {
            box = GetComponent<BoxCollider2D>();
            // A trigger has no physical collisions but can still be hit by the camera's
            // Physics2DRaycaster, which delivers the pointer events.
            box.isTrigger = true;
            mask = 1 << LayerMask.NameToLayer("Player");
        }

        void Start()
        {
            mainCamera = Camera.main;
        }

        void Update()
        {
            ScaleToMatchScreen();
        }

        /// <summary>
        /// Orthographic size is half the view height, so the box gets the full height and the
        /// matching width for the screen aspect. For example, size 5 on a 1920x1080 screen gives 10
        /// by about 17.78. It runs every frame, so zoom or resolution changes stay covered.
        /// </summary>
        void ScaleToMatchScreen()
        {
            Camera c = Camera.main;
            float h = c.orthographicSize * 2;
            float w = h * Screen.width / Screen.height;
            box.size = new Vector2(w, h);
        }

        /// <summary>
        /// Expects delta to hold a displacement rather than a position. Normalizing keeps only the
        /// direction, and Rotate receives the camera's z angle converted to radians, so each player
        /// gets the same weight and the threshold in radians.
        /// </summary>
        void HandleInput()
        {
            delta.Normalize();
            Vector2 inDirection = delta.Rotate(mainCamera.transform.eulerAngles.z * Mathf.Deg2Rad);
            foreach (var player in Player.activePlayers)
            {
                if (player.ignoreInput)
                {
                    continue;
                }
                float inWeight = Location.CalculateWeight(inDirection);
                int index = player.currentLocation.FindCurrentDirectionIndex(inWeight, rules.m_AngleThreshold * Mathf.Deg2Rad);
                player.Move(index, inWeight, true);
            }
        }

        /// <summary>
        /// Tests a drag without changing state: delta normally holds the last anchor position, so
        /// it is briefly swapped for the displacement to end, checked, and then restored.
        /// </summary>
        bool Check(Vector2 end)
        {
            Vector2 ldelta = delta;
            delta = end - delta;
            bool r = Check();
            delta = ldelta;
            return r;
        }

        /// <summary>
        /// Turns the trigger distance into screen pixels: centimetres times 0.3937 gives inches,
        /// times dpi gives pixels. A reported dpi of 0 is replaced by 96, so 0.2 cm becomes about
        /// 7.56 px. Squared lengths are compared, so no square root is needed.
        /// </summary>
        bool Check()
        {
            float trigger = rules.triggerDistance;
            trigger *= 0.3937f;
            float dpi = Screen.dpi;
            float trueDpi = dpi == 0 ? 96 : dpi;
            trigger *= trueDpi;
            return delta.sqrMagnitude >= trigger * trigger;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (state == 1)
            {
                return;
            }
            // From here on, delta holds the press position and serves as the anchor for the first
            // flick.
            state = 1;
            pointerId = eventData.pointerId;
            delta = eventData.position;
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (state != 1)
            {
                return;
            }
            if (pointerId != eventData.pointerId)
            {
                return;
            }
            // While players are waiting, the anchor keeps following the pointer, so movement made
            // during the wait is not released as a flick afterwards.
            if (Player.waitCounter > 0)
            {
                delta = eventData.position;
                return;
            }
            if (!Check(eventData.position))
            {
                return;
            }
            // Turns delta into the displacement for HandleInput, then sets it back to the current
            // position so the next flick in the same drag is measured from here.
            delta = eventData.position - delta;
            HandleInput();
            delta = eventData.position;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // Ignores a repeated release. Unlike OnDrag, it does not require state 1.
            if (state == 2)
            {
                return;
            }
            if (pointerId != eventData.pointerId)
            {
                return;
            }
            state = 2;
            delta = eventData.position - delta;
        }

    }

    /// <summary>
    /// Gives the same kind of flick from the keyboard: Q W E / A D / Z X C around S map to eight
    /// directions.
    /// </summary>
    public class KeyboardHandler : MonoBehaviour
    {
        public NewRules rules;
        public Camera mainCamera;
        void Start()
        {
            mainCamera = Camera.main;
        }
        void Update()
        {
            KeyboardHandleInput();
        }

        void KeyboardHandleInput()
        {
            // No key is read at all while players are waiting.
            if(Player.waitCounter > 0)
			{
				return;
			}
            Vector2 inDirection = Vector2.zero;
            // GetKeyDown is true only in the frame the key is pressed, and only the first matching
            // key in this chain is used in that frame.
            if(Input.GetKeyDown(KeyCode.Q))
            {
                inDirection = new Vector2(-1, 1);
            }
            else if(Input.GetKeyDown(KeyCode.W))
            {
                inDirection = new Vector2(0, 1);
            }
            else if(Input.GetKeyDown(KeyCode.E))
            {
                inDirection = new Vector2(1, 1);
            }
            else if(Input.GetKeyDown(KeyCode.A))
            {
                inDirection = new Vector2(-1, 0);
            }
            else if(Input.GetKeyDown(KeyCode.D))
            {
                inDirection = new Vector2(1, 0);
            }
            else if(Input.GetKeyDown(KeyCode.Z))
            {
                inDirection = new Vector2(-1, -1);
            }
            else if(Input.GetKeyDown(KeyCode.X))
            {
                inDirection = new Vector2(0, -1);
            }
            else if(Input.GetKeyDown(KeyCode.C))
            {
                inDirection = new Vector2(1, -1);
            }
            else return;
            // Diagonals such as (1,1) become about (0.707, 0.707), so all eight directions have
            // length 1 before the camera rotation is applied.
            inDirection.Normalize();
            inDirection = inDirection.Rotate(mainCamera.transform.eulerAngles.z * Mathf.Deg2Rad);
            foreach (var player in Player.activePlayers)
            {
                if (player.ignoreInput)
                {
                    continue;
                }
                float inWeight = Location.CalculateWeight(inDirection);
                int index = player.currentLocation.FindCurrentDirectionIndex(inWeight, rules.m_AngleThreshold * Mathf.Deg2Rad);
                player.Move(index, inWeight, true);            
            }
        }
    }

    /// <summary>
    /// Implemented by a component on the same GameObject, which Awake finds. It plays the level's
    /// appear animation for locations and lines.
    /// </summary>
    public interface IAnimable
    {
        bool isDone { get; }
        void SetLocation(Location location, float delay);
        void SetLine(Line line);
    }

    #endregion

    #region Variables

    [Header("Utilities")]
    [ReadOnly]
    [SerializeField]
    bool m_DisableCursorInGame = true;
    [HeaderAttribute("Feel")]
    [SerializeField]
    bool m_UseDistance = true;
    /// <summary>
    /// Passed to FindCurrentDirectionIndex after conversion to radians; at 15 degrees that is about
    /// 0.262.
    /// </summary>
    [SerializeField]
    [Tooltip("In degrees")]
    [Range(0, 90)]
    float m_AngleThreshold = 15;
    [SerializeField]
    [Tooltip("In cm")]
    [FormerlySerializedAs("m_TriggerDistance")]
    float m_TriggerDistanceStandalone = 0.2f;
    [SerializeField]
    [Tooltip("In cm")]
    float m_TriggerDistanceMobile = 0.2f;

    [SerializeField]
    string m_TutorialDismiss = "Done";

    [Header("Scenes")]
    [SerializeField]
    string m_MenuScenePrefix = "Menus";

    [HeaderAttribute("Tutorial")]
    [SerializeField]
    AudioClip tutorialEnableSound = null;
    [SerializeField]
    GameObject tutorialObject = null;
    /// <summary>
    /// Seconds, in scaled time, that the tutorial object has stayed hidden. After
    /// tutorialEnableDelay seconds with no input it is shown again.
    /// </summary>
    float tutorialEnableTimeout = 0;
    const float tutorialEnableDelay = 5;
    [SerializeField]
    Animator m_TutorialTextAnimator;

    [Header("Interface")]
    [SerializeField]
    GameObject m_Final;
    [SerializeField]
    GameObject m_Default;
    [SerializeField]
    GameObject m_EventSystemPrefab;
    [SerializeField]
    UnitySceneAsset m_CreditsScene;
    [Header("Hud")]
    [SerializeField]
    LocalizedString m_ExitMenuQuestionTitle = new LocalizedString("EXIT_MENU_QUESTION_TITLE");
    [SerializeField]
    LocalizedString m_ExitMenuQuestion = new LocalizedString("EXIT_MENU_QUESTION");
    [SerializeField]
    LocalizedString m_ExitMenuYes = new LocalizedString("YES");
    [SerializeField]
    LocalizedString m_ExitMenuNo = new LocalizedString("NO");

    [SerializeField]
    Animator m_HudAnimator;
    [SerializeField]
    string m_HudAnimOpenBool = "Open";
    [SerializeField]
    string m_HudAnimHideTrigger = "Hide";
    [SerializeField]
    float m_HudKeepOpenFor = 30f;
    /// <summary>
    /// Handle to the running auto-close coroutine, or null when none is running.
    /// </summary>
    Coroutine closeHudIn = null;
    bool isHudOpen = false;


    [HeaderAttribute("Animation Camera")]
    [SerializeField]
    bool m_CameraAnimEnabled = true;
    [SerializeField]
    float m_CameraAnimDuration = 2;
    [SerializeField]
    AudioClip m_CameraAnimSound;
    [SerializeField]
    GoEaseType m_CameraAnimEase;
    [SerializeField]
    float m_NextLevelDelay = 0.1f;
    [SerializeField]
    Vector2 m_GridMultiplier = new Vector2(0.8f, 0.8f);
    [SerializeField]
    float m_MinOffsetDistance = 8;
    [SerializeField]
    float m_MaxOffsetDistance = 15;

    [HeaderAttribute("Animation Finished")]
    [SerializeField]
    AudioClip m_FinshSound;
    [SerializeField]
    float m_BackCamAmmount = 1.5f;
    [SerializeField]
    float m_BackCamDuration = 0.5f;
    [SerializeField]
    GoEaseType m_BackCamEase;

    [SerializeField]
    private bool m_Verbose;
    [SerializeField]
    [HeaderAttribute("Animation Level")]
    private bool m_LevelAnimEnabled = true;
    [SerializeField]
    float m_LevelAnimDelay = 1.5f;
    [ReadOnly]
    [SerializeField]
    private int m_Points = 0;
    [ReadOnly]
    [SerializeField]
    private int m_AvaliablePoints = 0;
    [ReadOnly]
    [SerializeField]
    private bool m_Pause;
    [ReadOnly]
    [SerializeField]
    private bool m_KeepSelected;

    GameObject eventSystemPrefabInstance;
    PointerHandler flicker;
    KeyboardHandler keyboard;
    bool done = false;
    bool next = false;
    IAnimable m_Animation;

    float lapsedTimeInLevel = 0;

    /// <summary>
    /// Static so it survives loading the next scene. When it is null, the next level skips the
    /// camera interpolation and shows the tutorial text at once.
    /// </summary>
    static CameraParams lastCameraParams = null;
    CameraParams currentCameraParams;

    /// <summary>
    /// Name of the previously started level, kept across scene loads to tell a new level from a
    /// restart.
    /// </summary>
    public static string lastLevel = null;

    #endregion

    #region Properties

    public int points
    {
        get
        {
            return m_Points;
        }
        set
        {
            m_Points = value;
        }
    }
    
    public int avaliablepoints
    {
        get
        {
            return m_AvaliablePoints;
        }
        set
        {
            m_AvaliablePoints = value;
        }
    }

    /// <summary>
    /// flicker and keyboard are created in Start, so this setter depends on Start having run.
    /// </summary>
    public bool pause
    {
        get { return m_Pause; }
        set
        {
            m_Pause = value;
            flicker.enabled = !m_Pause;
            keyboard.enabled = !m_Pause;
        }
    }

    /// <summary>
    /// Returns m_TriggerDistanceMobile on every platform.
    /// </summary>
    float triggerDistance
    {
        get { return m_TriggerDistanceMobile; }
    }

    public bool animEnabled
    {
        get { return m_LevelAnimEnabled; }
    }

    public bool haveAnim
    {
        get { return m_Animation != null; }
    }

    /// <summary>
    /// Counts as done when there is no animation component, so callers can wait on it in any case.
    /// </summary>
    public bool isAnimDone
    {
        get
        {
            if (!haveAnim)
            {
                return true;
            }
            return m_Animation.isDone;
        }
    }

    #endregion

    #region Unity

    void Awake()
    {
        m_Points = 0;
        instance = this;
        m_Animation = GetComponent<IAnimable>();
        // The level animation stays on only if a component exists, the inspector flag is set and
        // the "anim.enabled" config value is true. When it is off, the component is disabled too.
        m_LevelAnimEnabled = m_Animation != null && m_LevelAnimEnabled && Config.LookBool("anim.enabled");
        if (m_Animation != null)
        {
            ((MonoBehaviour)m_Animation).enabled = m_LevelAnimEnabled;
        }
        // Captured in Awake, before any interpolation moves the camera, so it holds this level's
        // own pose, which is the target of InterpolateCamera.
        currentCameraParams = new CameraParams(Camera.main);
    }

    void Start()
    {
        Goal.Mananger.Rearm();
        StartCoroutine(LateStart());
        GameObject mainCamera = Camera.main.gameObject;
        var r = mainCamera.GetComponent<Physics2DRaycaster>();
        if (!r)
        {
            r = mainCamera.AddComponent<Physics2DRaycaster>();
        }
        // A mask of 1 means only layer 0. A new GameObject such as FlickHandler starts on that
        // layer, so its box receives the pointer events.
        r.eventMask = 1;
    	m_DisableCursorInGame = false;
        Transform trs = mainCamera.transform;
        GameObject flickHandler = new GameObject("FlickHandler");
        flickHandler.transform.SetParent(mainCamera.transform);
        // Parented to the camera. For a camera with no x or y rotation, this puts the box at world
        // z 10.
        flickHandler.transform.localPosition = new Vector3(0, 0, 10 - trs.position.z);
        flickHandler.transform.localRotation = Quaternion.identity;
        flickHandler.transform.localScale = Vector3.one;
        flickHandler.AddComponent<BoxCollider2D>();
        flicker = flickHandler.AddComponent<PointerHandler>();
        flicker.rules = this;
        keyboard = flickHandler.AddComponent<KeyboardHandler>();
        keyboard.rules = this;

        // Each level makes its own EventSystem. NextLevel destroys this one before the next level
        // is loaded on top of it.
        eventSystemPrefabInstance = GameObject.Instantiate(m_EventSystemPrefab);
        eventSystemPrefabInstance.name = m_EventSystemPrefab.name;
        NewsDisplay.Hide();
        m_Final.SetActive(false);
        m_Default.SetActive(true);
        Goal.Mananger.onIsDone.AddListener(OnPuzzleIsDone);
        // With camera animation, input stays paused until the interpolation ends, and the tutorial
        // text is triggered later by the load coroutine.
        if (m_CameraAnimEnabled && lastCameraParams != null)
        {
            StartCoroutine(InterpolateCamera());
        }
        else
        {
            if (m_TutorialTextAnimator)
            {
                m_TutorialTextAnimator.SetTrigger("Show");
            }
        }
        string level = flickHandler.scene.name;
        // ReviewApp.Increment counts only moves to a different level. A reload of the same scene
        // is not counted.
        if(!string.IsNullOrEmpty(lastLevel) && !lastLevel.Equals(level))
        {
            ReviewApp.Increment();        
        }
        lastLevel = level;
    }
    /// <summary>
    /// Waits one frame so that the available-points count includes anything added during the first
    /// frame's Start calls before it is saved to the level data.
    /// </summary>
    IEnumerator LateStart()
    {
        yield return null;
        var levelData = LevelDataHelper.GetLevelDataByName(this.gameObject.scene.name);
        levelData.pointsAvaliable = m_AvaliablePoints;
    }

    /// <summary>
    /// Animates the camera between the last level and this one
    /// </summary>
    /// <returns>The camera from level to level.</returns>
    IEnumerator InterpolateCamera()
    {
        Sonorize2D.Play(m_CameraAnimSound);
        pause = true;
        Camera camera = Camera.main;
        Transform transform = camera.transform;
        float time = 0;
        // The ease function is called as (time, start 0, change 1, duration), giving a fraction j
        // that moves from 0 to 1 over m_CameraAnimDuration.
        var ease = GoTweenUtils.easeFunctionForType(m_CameraAnimEase);
        while (time <= m_CameraAnimDuration)
        {
            time += Time.deltaTime;
            float j = ease(time, 0, 1, m_CameraAnimDuration);
            camera.orthographicSize = Mathf.Lerp(lastCameraParams.orthographicSize, currentCameraParams.orthographicSize, j);
            transform.localPosition = Vector3.Lerp(lastCameraParams.position, currentCameraParams.position, j);
            transform.localRotation = Quaternion.Slerp(lastCameraParams.rotation, currentCameraParams.rotation, j);
            yield return null;
        }
        // Stores this level's pose after the move, so later SetAnimationFor calls still pick
        // m_LevelAnimDelay.
        lastCameraParams = currentCameraParams;
        pause = false;
    }

    public static void TrackCurrentCameraForAnim()
    {
        lastCameraParams = new CameraParams(Camera.main);
    }
    #endregion

    #region Actions
    public void SetAnimationFor(Location location)
    {
        if (!m_LevelAnimEnabled)
        {
            return;
        }
        // Picks the delay: m_LevelAnimDelay when a camera interpolation applies, otherwise 0.6 if
        // a Transition is current, otherwise -1.
        m_Animation.SetLocation(location, m_CameraAnimEnabled && lastCameraParams != null ? m_LevelAnimDelay : Transition.current ? 0.6f : -1);
    }

    public void SetAnimationFor(Line line)
    {
        if (!m_LevelAnimEnabled)
        {
            return;
        }
        m_Animation.SetLine(line);
    }

    /// <summary>
    /// A finished level leaves at once. Otherwise input is paused while the dialog asks, with Yes
    /// on the left; No unpauses.
    /// </summary>
    public void ExitToMenus()
    {
        if (done)
        {
            LoadScenePosfixed(m_MenuScenePrefix);
            return;
        }
        pause = true;

        Dialog.OpenDialog((exit) =>
        {
            if (exit)
            {
                NewsDisplay.Hide();
                LoadScenePosfixed(m_MenuScenePrefix);
            }
            else
            {
                pause = false;
                return;
            }
        }).SetTitleText(m_ExitMenuQuestionTitle.Value).SetBodyText(m_ExitMenuQuestion.Value).SetLeftText(m_ExitMenuYes.Value).SetRightText(m_ExitMenuNo.Value);
    }

    /// <summary>
    /// Appends "_Mobile", so "Menus" loads "Menus_Mobile". It clears the camera snapshot so the
    /// menu does not interpolate.
    /// </summary>
    void LoadScenePosfixed(string sceneName)
    {
        lastCameraParams = null;
        sceneName += "_Mobile";
        Transition.ChangeTo(sceneName);
    }

    public void RateUs()
    {
        SocialPlugin.Rate();
    }

    public void NextLevel()
    {
        if (!GooglePlayLicencing.isOriginal)
        {
            return;
        }
        // Makes repeated calls do nothing once the move to the next level has begun. RestartLevel
        // checks the same flag.
        if (next)
        {
            return;
        }
        next = true;
        NewsDisplay.Hide();
        m_Final.GetComponent<Animator>().SetBool("Show", false);
        m_Final.transform.SetParent(null, false);
        // A string-based StopCoroutine matches only coroutines started by name, as OnPuzzleIsDone
        // does.
        StopCoroutine("LevelCompleteAnimation");
        string nextLevel;
        if (PackageDataHelper.GetNextLevel(this.gameObject.scene.name, out nextLevel))
        {
            Go.clearTweens();
            Analytics.Event(AnalyticsEventTypes.EventPlayingNext, nextLevel);
            // The outgoing camera pose becomes the start point of the next level's
            // InterpolateCamera.
            lastCameraParams = new CameraParams(Camera.main);
            if (m_CameraAnimEnabled)
            {
                DestroyImmediate(eventSystemPrefabInstance);
                // Runs on CoroutinesMananger instead of this object, because NextLevel_Function
                // destroys this GameObject partway through, and a coroutine on it would stop
                // there.
                CoroutinesMananger.Start(NextLevel_Function(nextLevel));
            }
            else
            {
                Transition.ChangeTo(nextLevel);
            }
        }
        else
        {
            Analytics.Event(AnalyticsEventTypes.EventGameFinished);
            ExitToCredits();
        }
    }

    public IEnumerator NextLevel_Function(string nextLevel)
    {
        if (m_NextLevelDelay > 0)
            yield return new WaitForSeconds(m_NextLevelDelay);
        Camera camera = Camera.main;
        // Untagging makes Camera.main resolve to the incoming level's camera, and depth -1 draws
        // the old camera underneath it.
        camera.tag = "Untagged";
        camera.depth = -1;
        float wait = m_CameraAnimDuration;
        var asyncOperation = SceneManager.LoadSceneAsync(nextLevel, LoadSceneMode.Additive);
        Scene toUnload = SceneManager.GetActiveScene();
        {
            // With the defaults, 8/0.8 to 15/0.8 gives a value between 10 and 18.75, rounded to a
            // whole number of grid steps and given a random sign. Scaled by 0.8, the old scene
            // moves 8 to about 15.2 units on each axis.
            int xOffset = Mathf.RoundToInt(Random.Range(m_MinOffsetDistance / m_GridMultiplier.x, m_MaxOffsetDistance / m_GridMultiplier.x));
            xOffset *= Random.Range(0f, 1f) > 0.5 ? 1 : -1;
            int yOffset = Mathf.RoundToInt(Random.Range(m_MinOffsetDistance / m_GridMultiplier.y, m_MaxOffsetDistance / m_GridMultiplier.y));
            yOffset *= Random.Range(0f, 1f) > 0.5 ? 1 : -1;
            Vector3 offset = Vector3.Scale(m_GridMultiplier, new Vector3(xOffset, yOffset, 0));
            foreach (var item in toUnload.GetRootGameObjects())
            {
                item.transform.localPosition += offset;
            }
            // The snapshot moves by the same offset, so the interpolation starts where the old
            // view now is.
            lastCameraParams.position += offset;
        }
        yield return asyncOperation;
        Destroy(camera.gameObject);
        Scene loaded = SceneManager.GetSceneByName(nextLevel);
        SceneManager.SetActiveScene(loaded);
        // Removes this level's NewRules. From here on, instance refers to the new level's object,
        // created by its Awake.
        GameObject.Destroy(this.gameObject);
        // Waits the camera animation duration, read before the destroy, so the old scene stays
        // visible during the move and is then unloaded.
        yield return new WaitForSeconds(wait);
        yield return SceneManager.UnloadSceneAsync(toUnload);
        if (instance && instance.m_TutorialTextAnimator)
        {
            instance.m_TutorialTextAnimator.SetTrigger("Show");
        }
    }

    /// <summary>
    /// Static version for callers without a NewRules object. It removes the current EventSystem so
    /// the loaded scene's own one takes over.
    /// </summary>
    public static void LoadLevelWithAnimation(string nextLevel, float delay, float duration)
    {
        Go.clearTweens();
        Analytics.Event(AnalyticsEventTypes.EventPlayingNext, nextLevel);
        TrackCurrentCameraForAnim();
        var es = EventSystem.current;
        if (es)
        {
            DestroyImmediate(es.gameObject);
        }
        CoroutinesMananger.Start(LoadLevelWithAnimation_Function(nextLevel, delay, duration));
    }

    public static IEnumerator LoadLevelWithAnimation_Function(string nextLevel, float delay, float duration)
    {
        if (delay > 0)
            yield return new WaitForSeconds(delay);
        Camera camera = Camera.main;
        camera.tag = "Untagged";
        camera.depth = -1;
        var asyncOperation = SceneManager.LoadSceneAsync(nextLevel, LoadSceneMode.Additive);
        Scene toUnload = SceneManager.GetActiveScene();
        {
            Vector3 multiplier = new Vector3(0.8f, 0.8f, 0);
            // Uses fixed values: 6/0.8 to 8/0.8 rounds to 8, 9 or 10 grid steps, which gives
            // offsets of 6.4, 7.2 or 8.0 units.
            int xOffset = Mathf.RoundToInt(Random.Range(6 / multiplier.x, 8 / multiplier.x));
            xOffset *= Random.Range(0f, 1f) > 0.5 ? 1 : -1;
            int yOffset = Mathf.RoundToInt(Random.Range(6 / multiplier.y, 8 / multiplier.y));
            yOffset *= Random.Range(0f, 1f) > 0.5 ? 1 : -1;
            Vector3 offset = Vector3.Scale(multiplier, new Vector3(xOffset, yOffset, 0));
            foreach (var item in toUnload.GetRootGameObjects())
            {
                item.transform.localPosition += offset;
            }
            // Relies on TrackCurrentCameraForAnim having set the snapshot, which
            // LoadLevelWithAnimation does first.
            lastCameraParams.position += offset;
        }
        yield return asyncOperation;
        Destroy(camera.gameObject);
        Scene loaded = SceneManager.GetSceneByName(nextLevel);
        SceneManager.SetActiveScene(loaded);
        yield return new WaitForSeconds(duration);
        yield return SceneManager.UnloadSceneAsync(toUnload);
        if (instance && instance.m_TutorialTextAnimator)
        {
            instance.m_TutorialTextAnimator.SetTrigger("Show");
        }
    }
    #endregion

    #region Hud actions

    public void ToggleHudOpen()
    {
        isHudOpen = !isHudOpen;
        // Only opening starts the auto-close timer of m_HudKeepOpenFor seconds, which is 30 by
        // default.
        if(isHudOpen)
        {
            RestartCloseHudTimeout();
        }
        m_HudAnimator.SetBool(m_HudAnimOpenBool, isHudOpen);
    }

    public void CloseHud()
    {
        if(isHudOpen)
        {
            // Stops the pending auto-close so it cannot change the HUD state later.
            StopCoroutine(closeHudIn);
            closeHudIn = null;
        }
        isHudOpen = false;
        m_HudAnimator.SetBool(m_HudAnimOpenBool, isHudOpen);
    }

    public void RestartCloseHudTimeout()
    {
        // Restarting replaces any running timer, so the HUD closes m_HudKeepOpenFor seconds after
        // the last call.
        if(closeHudIn != null)
        {
            StopCoroutine(closeHudIn);
        }
        closeHudIn = StartCoroutine(CloseHudDelayed());
    }

    IEnumerator CloseHudDelayed()
    {
        yield return new WaitForSeconds(m_HudKeepOpenFor);
        isHudOpen = false;
        m_HudAnimator.SetBool(m_HudAnimOpenBool, isHudOpen);
        closeHudIn = null;
    }

    void ExitToCredits()
    {
        // Time scale is set back to 1 before leaving. The checkpoint is cleared because the last
        // level is done, and the snapshot is cleared so the credits scene does not interpolate.
        Time.timeScale = 1;
        Transition.ChangeTo(m_CreditsScene.name);
        LevelDataHelper.ClearCheckpoint();
        lastCameraParams = null;
    }

    #endregion

    public void PreviousLevel()
    {
        Debug.LogError("Previous level is no longer supported");
    }

    public void RestartLevel()
    {
        if (next)
        {
            return;
        }
        Analytics.Event(AnalyticsEventTypes.EventPlayingRestart);
        // The camera snapshot is cleared so the reloaded level starts without the camera
        // interpolation.
        Transition.Reload();
        lastCameraParams = null;
    }

    void OnPuzzleIsDone()
    {
        done = true;
        pause = true;
        NewsDisplay.Show();
        m_Final.SetActive(true);
        m_Final.GetComponent<Animator>().SetBool("Show", true);

        var levelName = this.gameObject.scene.name;
        var ldata = LevelDataHelper.GetLevelDataByName(levelName);
        // Keeps the best score: stored 3 and now 2 stays 3.
        ldata.points = Mathf.Max(ldata.points, m_Points);
        ldata.AverageCompleteTime(lapsedTimeInLevel);

        // The next level is unlocked and set as the checkpoint only when
        // GooglePlayLicencing.isOriginal is true; NextLevel checks the same value.
        if(GooglePlayLicencing.isOriginal)
        {
            string next;
            if (PackageDataHelper.GetNextLevel(levelName, out next))
            {
                var nld = LevelDataHelper.GetLevelDataByName(next);
                nld.unlocked = true;
                LevelDataHelper.SetCheckpoint(next);
            }
        }

        m_HudAnimator.SetTrigger(m_HudAnimHideTrigger);
        // Once destroyed, tutorialObject tests false in Update, which ends the tutorial re-show
        // timer.
        Destroy(tutorialObject);
        if (m_TutorialTextAnimator)
        {
            m_TutorialTextAnimator.SetTrigger(m_TutorialDismiss);
        }

        Analytics.Event(AnalyticsEventTypes.EventPlayingGameover, ldata.points.ToString());

        StartCoroutine("LevelCompleteAnimation");
        Sonorize2D.Play(m_FinshSound);
    }

    IEnumerator LevelCompleteAnimation()
    {
        Camera camera = Camera.main;
        float ortho = camera.orthographicSize;
        float time = 0;
        var ease = GoTweenUtils.easeFunctionForType(m_BackCamEase);
        SpriteRenderer spriteFlash = null;
        Color flashColor = Color.white;
        {
            GameObject o = GameObject.FindWithTag("Flash");
            if (o)
            {
                spriteFlash = o.GetComponent<SpriteRenderer>();
                spriteFlash.enabled = true;
                flashColor = spriteFlash.color;
            }
        }
        while (true)
        {
            time += Time.deltaTime;
            // Zooms out from the current size by m_BackCamAmmount over m_BackCamDuration; with the
            // defaults, size 5 eases to 6.5 over 0.5 s.
            camera.orthographicSize = ease(time, ortho, m_BackCamAmmount, m_BackCamDuration);
            if (spriteFlash)
            {
                // The flash alpha falls from 0.5 to 0 as the ease goes from 0 to 1. The loop
                // applies one final frame past the duration and then stops.
                flashColor.a = (1 - ease(time, 0, 1, m_BackCamDuration)) * 0.5f;
                spriteFlash.color = flashColor;
            }
            if (time > m_BackCamDuration)
            {
                break;
            }
            yield return null;
        }
    }

    void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            Input.enableInput = true;
        }
        else
        {
            Input.enableInput = false;
        }
    }

    void Update()
    {
        // Unscaled time keeps counting even when Time.timeScale is changed. This total is sent to
        // AverageCompleteTime when the puzzle is done.
        lapsedTimeInLevel += Time.unscaledDeltaTime;
        if (tutorialObject && !tutorialObject.activeSelf)
        {
            tutorialEnableTimeout += Time.deltaTime;
            // The timeout is not reset here, so once it reaches the delay, the tutorial is shown
            // again in the first frame without input. StopTutorial resets it.
            if (Input.anyInput == false && tutorialEnableTimeout >= tutorialEnableDelay)
            {
                Sonorize2D.Play(tutorialEnableSound);
                tutorialObject.SetActive(true);
            }

        }
    }

    /// <summary>
    /// Static access through instance, so a live NewRules must exist.
    /// </summary>
    public static void StopTutorial()
    {
        if (instance.tutorialObject)
        {
            instance.tutorialObject.SetActive(false);
            instance.tutorialEnableTimeout = 0;
        }
    }

    /// <summary>
    /// Blocks input for one second of real time, which ignores timeScale, then advances to the next
    /// level.
    /// </summary>
    IEnumerator DelayedNextLevel()
    {
        Input.enableInput = false;
        yield return new WaitForSecondsRealtime(1.0f);
        Input.enableInput = true;
        NextLevel();
    }

    public void SetKeepSelected(bool keep)
    {
        m_KeepSelected = keep;
    }

}
