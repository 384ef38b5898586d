/*
 * Plays a reveal animation that spreads outward across a board of locations and lines. SetLocation
 * and SetLine attach nested AnimLocation and AnimLine components, which hide their targets at once
 * and count themselves in a static running counter from Awake until OnDestroy. Seed locations
 * start on their own after a delay. Each location that plays shows its visuals and module, draws
 * each of its paths, and then enables the neighbouring location after delayNextLocation. Update
 * turns isDone on once running reaches zero, and each player stays hidden until the visuals of its
 * spawn location are active again.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static NewRules;

public class AnimDraw : MonoBehaviour, IAnimable {
    [ReadOnly] [SerializeField] bool m_Done;
    static object rlock = new object();
    static int m_Running = 0;

    public Material materialTemplate;
    public GoEaseType easeType;
    public float duration = 0.2f;
    public float delayNextLocation = 0.175f;

    /// <summary>
    /// Counter shared by every AnimDraw; each AnimLocation and AnimLine adds one in Awake and
    /// removes one in OnDestroy, with rlock guarding reads and writes.
    /// </summary>
    public static int running {
        get { lock (rlock) { return m_Running; } }
        private set { lock (rlock) { m_Running = value; } }
    }

    public bool isDone {
        get {
            return m_Done;
        }
    }

    public void SetLocation(Location location, float delay) {
        // AddComponent runs Awake immediately, which counts the component and disables it, so
        // OnEnable runs only when enabled is set here for a seed or later by a neighbour.
        AnimLocation animLocation = location.gameObject.AddComponent<AnimLocation>();
        animLocation.controller = this;
        animLocation.target = location;
        bool seed = location.animSeed;
        animLocation.enabled = seed;
        // Non-seeds get -1, so when a neighbour enables them they add no wait beyond
        // delayNextLocation.
        animLocation.delay = seed ? delay : -1;
    }

    public void SetLine(Line line) {
        var animLine = line.gameObject.AddComponent<AnimLine>();
        // Controller must be set before target, because the target setter calls OnPropertyChanged,
        // which reads controller.materialTemplate.
        animLine.controller = this;
        animLine.target = line;
    }

    public abstract class AnimBase<T> : MonoBehaviour {
        public AnimDraw controller;
        T m_target;

        public T target {
            get {
                return m_target;
            }
            set {
                m_target = value;
                OnPropertyChanged(value);
            }
        }

        protected abstract void OnPropertyChanged(T thing);

        protected virtual void Awake() {
            enabled = false;
        }
    }

    public class AnimLocation : AnimBase<Location> {
        GameObject visuals;
        GameObject module;

        public float delay = -1;

        protected override void OnPropertyChanged(Location thing) {
            visuals = target.visuals;
            visuals.SetActive(false);
            if (target.module) {
                module = target.module.gameObject;
                module.SetActive(false);
            }
        }

        protected override void Awake() {
            base.Awake();
            running ++;
        }
        void OnEnable() {
            StartCoroutine(DelayedEnable());
        }

        void OnDestroy() {
            running --;
        }

        IEnumerator DelayedEnable() {
            // Waiting one frame lets SetLocation assign delay after it has already set enabled.
            yield return null;
            if (delay > 0) {
                yield return new WaitForSeconds(delay);
            }
            visuals.SetActive(true);
            if (module) {
                module.SetActive(true);
            }
            foreach (var kv in target.paths) {
                var path = kv.Value;
                var pathAnim = path.GetComponent<AnimLine>();
                // A path whose AnimLine has already finished and been destroyed is skipped, and so
                // is the neighbour at its far end.
                if (!pathAnim) continue;
                // Reversed when the path starts at the other end, so the line still draws away
                // from this location.
                pathAnim.reversed = path.start != target.transform;
                pathAnim.enabled = true;
                var loc = kv.Key;
                var locAnim = loc.GetComponent<AnimLocation>();
                if (!locAnim) continue;
                // The coroutine runs on the neighbour so that Destroy(this) below does not stop
                // it; enabling an animation that is already enabled does nothing, so several
                // neighbours can trigger the same one.
                loc.StartCoroutine(DelayedEnable(locAnim, controller.delayNextLocation));
            }
            Destroy(this);
        }

        IEnumerator DelayedEnable(AnimLocation anim, float delay) {
            yield return new WaitForSeconds(delay);
            if (!anim) yield break;
            anim.enabled = true;
        }
    }

    public class AnimLine : AnimBase<Line> {
        LineRenderer lineRenderer;
        Material material;

        Material originalMaterial;
        Gradient originalGradient;
        public bool reversed;
        protected override void OnPropertyChanged(Line thing) {
            lineRenderer = thing.GetComponent<LineRenderer>();
            originalGradient = lineRenderer.colorGradient;
            var gradient = new Gradient();
            // Black gradient whose alpha goes from 0 at the start of the line to 1 at the end.
            gradient.colorKeys = new GradientColorKey[] { new GradientColorKey(Color.black,0f),new GradientColorKey(Color.black,1f)};
            gradient.alphaKeys = new GradientAlphaKey[] { new GradientAlphaKey(0f, 0f), new GradientAlphaKey(1f,1f)};
            lineRenderer.colorGradient = gradient;
            originalMaterial = lineRenderer.sharedMaterial;
            // Each line gets its own copy of the template, so tweening _Cutoff here leaves other
            // lines alone; OnDestroy puts the original back and destroys the copy 0.2 seconds
            // later.
            material = new Material(controller.materialTemplate);
            lineRenderer.sharedMaterial = material;
            lineRenderer.enabled = false;
            if (thing.arrowGraphic) {
                thing.arrowGraphic.SetActive(false);
            }
        }

        IEnumerator DelayEnable(GameObject target, float delay) {
            yield return new WaitForSeconds(delay);
            target.SetActive(true);
        }

        protected override void Awake() {
            base.Awake();
            running ++;
        }

        void OnEnable() {
            lineRenderer.enabled = true;
            material.SetFloat("_Invert", reversed ? 1 : 0);
            // Reversed lines start at 1 and tween to 0; other lines go from 0 to 1.
            material.SetFloat("_Cutoff", reversed ? 1 : 0);
            var tween = material.floatTo(controller.duration, reversed ? 0 : 1, "_Cutoff");
            tween.easeType = controller.easeType;
            tween.setOnCompleteHandler(OnAnimComplete);
            if (target.arrowGraphic) {
                // With the default duration of 0.2 the arrow appears after 0.11 seconds.
                StartCoroutine(DelayEnable(target.arrowGraphic, controller.duration*0.55f));
            }
        }

        void OnAnimComplete(AbstractGoTween tween) {
            Destroy(this);
        }

        void OnDestroy() {
            running --;
            lineRenderer.colorGradient = originalGradient;
            lineRenderer.sharedMaterial = originalMaterial;
            Destroy(material,0.2f);
        }
    }

    void Start() {
        m_Done = false;
        var players = Player.activePlayers.ToList();
        foreach (Player player in players) {
            StartCoroutine(HandlePlayer(player));
        }
    }

    void Update() {
        // isDone changes here only; Start resets it to false, and it becomes true once every
        // counted animation has been destroyed.
        if (SetPropertyUtility.SetStruct(ref m_Done, running <= 0)) {
            Debug.Log("Animation Finished");
        }
    }

    IEnumerator HandlePlayer(Player player) {
        var visuals = player.gameObject;
        visuals.SetActive(false);
        GameObject spawn = player.spawnLocation.visuals;
        yield return null;
        // The one-frame wait before this check lets location animations set up in the same frame
        // hide the spawn visuals first.
        yield return new WaitUntil(()=> { return spawn.activeInHierarchy; });
        visuals.SetActive(true);
    }
}
