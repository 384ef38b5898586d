/*
 * A node in the graph of Locations that Lines connect and cursors enter. Neighbours are kept in
 * m_Others sorted by ascending angle, with those angles in the parallel order list and the
 * connecting Line in m_Paths. othersHash blocks duplicates so the three collections stay in step.
 * Angles, called weights here, are radians in [0, 2π) counter-clockwise from +x, produced by
 * CalculateWeight and turned back into unit vectors by CalculateVector. FindCurrentDirectionIndex
 * maps a direction to the neighbour whose angle is closest.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

[ExecuteInEditMode]
public class Location : MonoBehaviour
{
    /// <summary>
    /// Assigned by Module's location setter, which allows only one module per location.
    /// </summary>
    [NonSerialized]
    public Module module;
    /// <summary>
    /// Cursors currently on this location, maintained by OnCursorEnter and OnCursorExit.
    /// </summary>
    public HashSet<Player> players = new HashSet<Player>();
    /// <summary>
    /// Angle of each neighbour, index-aligned with m_Others and kept ascending.
    /// </summary>
    [ReadOnly] public List<float> order = new List<float>();

    [NonSerialized]
    List<Location> m_Others = new List<Location>();
    HashSet<Location> othersHash = new HashSet<Location>();
    [NonSerialized]
    Dictionary<Location, Line> m_Paths = new Dictionary<Location, Line>();

    [Header("Misc")]
    [ReadOnly, SerializeField]
    Location m_MirrorX;
    [ReadOnly, SerializeField]
    Location m_MirrorY;

    [Header("Looks")]
    [SerializeField]
    GameObject m_Visuals;

    [Header("Animation Hints")]
    [SerializeField]
    bool m_Seed;

    public bool anyPlayer { get { return players.Count > 0; } }

    public int othersCount { get { return m_Others.Count; } }

    public IEnumerable<Location> others {
        get { return m_Others; }
    }

    /// <summary>
    /// Indices follow the angle-sorted order, so they line up with entries of order and with
    /// FindCurrentDirectionIndex results.
    /// </summary>
    public int IndexOfOther(Location other)
    {
        return m_Others.IndexOf(other);
    }

    public Location GetOtherByIndex(int index)
    {
        return m_Others[index];
    }

    public Location mirrorLocationX
    {
        get { return m_MirrorX; }
        set { m_MirrorX = value; }
    }

    public Location mirrorLocationY
    {
        get { return m_MirrorY; }
        set { m_MirrorY = value; }
    }

    public GameObject visuals { get { return m_Visuals; } }

    public bool animSeed { get { return m_Seed; } }

    public IEnumerable<KeyValuePair<Location,Line>> paths { get { return m_Paths; } }

    void Start()
    { 
        if(!Application.isPlaying) return;
        NewRules.instance.SetAnimationFor(this);
    }

    public void AddOther(Location other, Line path)
    {
        // Uses the real offset from this location to the other as the direction.
        Vector3 origin = transform.position;
        AddOther(other, path, other.transform.position - origin);
    }

    public void AddOther(Location other, Line path, float weight)
    {
        // A second add for the same neighbour is ignored, keeping the first Line and angle.
        if(othersHash.Add(other))
        {
            // Inserts before existing equal angles: with order [1, 2, 2, 3] and weight 2 the last
            // smaller entry is index 0, so the neighbour goes in at 1; on an empty list
            // FindLastIndex gives -1, so the index is 0.
            var index = order.FindLastIndex(x => x < weight) + 1;
            m_Others.Insert(index, other);
            order.Insert(index, weight);
            m_Paths.Add(other, path);
        }
    }

    public void AddOther(Location other, Line path, Vector3 directionOverride)
    {
        AddOther(other, path, CalculateWeight(directionOverride));
    }

    public void RemoveOther(Location other)
    {
        if(othersHash.Remove(other))
        {
            // The hash guarantees the neighbour is present, and the same index removes its angle
            // from order.
            var index = m_Others.IndexOf(other);
            m_Others.RemoveAt(index);
            order.RemoveAt(index);
            m_Paths.Remove(other);
        }
    }

    public bool FindPath(Location other, out Line path)
    {
        return m_Paths.TryGetValue(other, out path);
    }

    public int FindCurrentDirectionIndex(Vector3 delta)
    {
        float weight = CalculateWeight(delta);
        return FindCurrentDirectionIndex(weight);
    }

    /// <summary>
    /// threshold is in radians; at the default float.MaxValue every neighbour qualifies, which is
    /// all the Vector3 overload uses.
    /// </summary>
    public int FindCurrentDirectionIndex(float weight, float threshold = float.MaxValue)
    {
        const float pi2 = 2*Mathf.PI;
        // Strips whole turns: 7 rad gives a quotient of about 1.114 and becomes about 0.717.
        float quocient = weight/pi2;
        int quocientInt = (int)quocient;
        weight = (quocient - quocientInt) * pi2;
        
        int bestMatchIndex = -1;
        int count = order.Count;
        // With two or fewer neighbours the linear scan is skipped and only the first and last
        // entries are tested by true angle, the nearer of them winning.
        if(count > 2)
        {
            float lastWeightDelta = float.MaxValue;
            for(int i = 0; i < count; i++)
            {
                float weightTarget = order[i];
                float weightDelta = Mathf.Abs(weightTarget - weight);
                // Measured the short way round, so 6.2 and 0.1 count as close.
                weightDelta = Mathf.Min(weightDelta, pi2 - weightDelta);
                // Strict less-than keeps the earlier index when two neighbours are equally close.
                if (weightDelta <= threshold && weightDelta < lastWeightDelta)
                {
                    bestMatchIndex = i;
                    lastWeightDelta = weightDelta;
                }
            }
        }
    
        // With no match from the scan, the first and last entries are checked by real vector angle.
        if(bestMatchIndex < 0)
        {
            Vector2 targetVector = CalculateVector(weight);
            Vector2 compareVector = CalculateVector(order[0]);
            float firstAngle = Vector2.Angle(compareVector, targetVector);
            float lastAngle = Vector2.Angle(CalculateVector(order[count - 1]), targetVector);
            // Vector2.Angle returns degrees, hence the Deg2Rad conversion before comparing with
            // threshold; the first entry wins a tie with the last.
            if (firstAngle * Mathf.Deg2Rad <= threshold && firstAngle <= lastAngle)
            {
                return 0;
            }
            if (count > 1)
            {
                compareVector = CalculateVector(order[count - 1]);
                if (Vector2.Angle(compareVector, targetVector) * Mathf.Deg2Rad <= threshold)
                {
                    return count - 1;
                }
            }
            // -1 means no neighbour lies within threshold.
            return -1;
        }
        return bestMatchIndex;
    }

    public static Vector2 CalculateVector(float weight)
    {
        return new Vector2(Mathf.Cos(weight), Mathf.Sin(weight));
    }

    public static float CalculateWeight(Vector3 delta)
    {
        // Atan2 returns (-π, π]; negatives are shifted by 2π, so delta (0, -1) gives -π/2 and
        // becomes 3π/2.
        float weight = Mathf.Atan2(delta.y, delta.x);
        if(weight < 0f) weight += (2f*Mathf.PI);
        return weight;
    }

    /// <summary>
    /// Virtual so subclasses can react; overrides must call base to keep players and anyPlayer
    /// accurate.
    /// </summary>
    public virtual void OnCursorEnter(Player cursor)
    {
        players.Add(cursor);
    }

    public virtual void OnCursorExit(Player cursor)
    {
        players.Remove(cursor);
    }
}
