/*
 * Draws a connection between two Locations and, while enabled at runtime, registers it as an edge
 * in their neighbour lists. OnEnable reads the Location on each end transform and calls AddOther
 * according to m_Dir, passing the stored start or end vector as the direction seen from that end.
 * OnDisable removes the same edges, so toggling enabled (as PushButton does for its lines) opens
 * and closes the path. Start attaches a LockAnimation that fades the LineRenderer between dim and
 * full opacity to show the enabled state.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

[ExecuteInEditMode]
public class Line : MonoBehaviour
{
    /// <summary>
    /// Forward adds only the start-to-end edge, Backward only end-to-start, and Both adds one from
    /// each side.
    /// </summary>
    private enum DirType
    {
        Forward,
        Backward,
        Both
    }
    
    [SerializeField, FormerlySerializedAs("begin"), FormerlySerializedAs("start")]
    Transform m_Start;
    [FormerlySerializedAs("end"), SerializeField]
    Transform m_End;
	/// <summary>
	/// Direction used at the start Location to sort this edge among its neighbours; CalculateWeight
	/// turns it into an angle in place of the real offset between the ends.
	/// </summary>
	[FormerlySerializedAs("startVector"), HideInInspector, SerializeField]
    Vector3 m_StartVector;
	[FormerlySerializedAs("endVector"), HideInInspector, SerializeField]
    Vector3 m_EndVector;
    [FormerlySerializedAs("lenght"), HideInInspector, SerializeField]
    float m_PathLenght;
    [HideInInspector, SerializeField]
    DirType m_Dir = DirType.Both;

    [Header("Appearance")]
    [FormerlySerializedAs("layer"), SerializeField]
    int m_Layer;

    [HideInInspector, SerializeField]
    GameObject m_LineFoward;

    public Transform start { get { return m_Start; } }
    public Transform end { get { return m_End; } }

    public Vector3 startVector { get { return m_StartVector; } }
    public Vector3 endVector { get { return m_EndVector; } }

    public float pathLenght { get { return m_PathLenght; } }

    public float layer { get { return m_Layer; } }

    public Location endLocation { get; private set; }
    public Location startLocation { get; private set; }

    /// <summary>
    /// Builds a new array on each read, treating the LineRenderer's positions as local to this
    /// transform and converting them to world space.
    /// </summary>
    public Vector3[] pathPositionsWorldRelative {
        get {
            LineRenderer lineRenderer = GetComponent<LineRenderer>();
            Vector3[] relativePositions = new Vector3[lineRenderer.positionCount];
            lineRenderer.GetPositions(relativePositions);
            for (int i = 0; i < relativePositions.Length; i++)
            {
                relativePositions[i] = transform.TransformPoint(relativePositions[i]);
            }
            return relativePositions;
        }
    }

    public GameObject arrowGraphic
    {
        get { return m_LineFoward; }
    }

    void Start()
    {
        if(!Application.isPlaying) return;
        gameObject.AddComponent<LockAnimation>();
        NewRules.instance.SetAnimationFor(this);
    }

    void OnEnable()
    {
        if(!Application.isPlaying) return;

        // Both ends need a Location component; if either lacks one the line still draws but no
        // edge is registered.
        startLocation = m_Start.GetComponent<Location>();
        endLocation = m_End.GetComponent<Location>();

        if(startLocation && endLocation)
        {
            switch(m_Dir)
            {
            case DirType.Forward:
                startLocation.AddOther(endLocation, this, m_StartVector);
                break;
            case DirType.Backward:
                endLocation.AddOther(startLocation, this, m_EndVector);
                break;
            case DirType.Both:
                startLocation.AddOther(endLocation, this,  m_StartVector);
                endLocation.AddOther(startLocation, this, m_EndVector);
                break;
            default:
                break;
            }
        }
    }

    void OnDisable()
    {
        if(!Application.isPlaying) return;

        // Uses the Locations cached in OnEnable, so edges are removed from the same objects they
        // were added to.
        if(startLocation && endLocation)
        {
            switch(m_Dir)
            {
            case DirType.Forward:
                startLocation.RemoveOther(endLocation);
                break;
            case DirType.Backward:
                endLocation.RemoveOther(startLocation);
                break;
            case DirType.Both:
                startLocation.RemoveOther(endLocation);
                endLocation.RemoveOther(startLocation);
                break;
            default:
                break;
            }
        }
    }

    /// <summary>
    /// These obsolete wrappers return the same values as the matching properties.
    /// </summary>
    [Obsolete]
    public Location GetStartLocation()
    {
        return startLocation;
    }

    [Obsolete]
    public Location GetEndLocation()
    {
        return endLocation;
    }

    [Obsolete]
    public Vector3 GetStartVector()
    {
        return m_StartVector;
    }

    [Obsolete]
    public Vector3 GetEndVector()
    {
        return m_EndVector;
    }

    /// <summary>
    /// Fades the line colour toward its enabled state: weight moves toward 1 while the Line is
    /// enabled and toward 0 while disabled, at delta per second.
    /// </summary>
    public class LockAnimation : MonoBehaviour
    {
        Line m_Line;
        LineRenderer m_LineRenderer;
        [SerializeField, ReadOnly]
        float weight;
        [SerializeField, ReadOnly]
        float delta;
        [SerializeField, ReadOnly]
        bool keep;

        void Awake()
        {
            m_Line = GetComponent<Line>();
            m_LineRenderer = GetComponent<LineRenderer>();
            // Starting weight matches the current enabled state, so no fade plays on spawn.
            weight = m_Line.enabled ? 1 : 0;
            delta = 10f;
            keep = false;
        }

        void Update()
        {
            // keep is computed at the end of the previous frame, so a fade begins one frame after
            // the Line's enabled flag changes.
            if(keep)
            {
                // With delta 10 a full fade takes 0.1 s; at 60 fps weight moves about 0.167 per
                // frame.
                weight = Mathf.Clamp01(weight + (m_Line.enabled ? 1 : -1)*Time.deltaTime*delta);
                // Weight 0 maps to alpha 0.2 and weight 1 to alpha 1, so a disabled line stays
                // faintly visible in black.
                float alpha = Mathf.Lerp(1/5f, 1, weight);
                m_LineRenderer.endColor = m_LineRenderer.startColor = new Color (0f, 0f, 0f, alpha);
            }
            // Approximately ends updates once weight has been clamped onto its target.
            keep = !Mathf.Approximately(weight, m_Line.enabled ? 1 : 0);
        }
    }
}
