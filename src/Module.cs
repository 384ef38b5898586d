/*
 * Base for behaviours placed under a Location: Awake binds the nearest Location on this object or
 * its parents and registers as its module, while the cursor callbacks track which players are
 * currently on it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public abstract class Module : MonoBehaviour
{
    [ReadOnly, SerializeField]
    Location m_Location;
    protected HashSet<Player> cursors = new HashSet<Player>();

    public Location location
    {
        get { return m_Location; }
        private set
        {
            if(m_Location) m_Location.module = null;
            m_Location = value;
            // Throws if another module already claimed this location.
            if(m_Location.module)
                throw new System.InvalidOperationException("A location must only contain a single module");
            m_Location.module = this;
        }
    }

    public virtual void Awake()
    {
        location = GetComponentInParent<Location>();
    }

    public virtual void OnCursorEnter(Player cursor)
    {
        cursors.Add(cursor);
    }

    public virtual void OnCursorExit(Player cursor)
    {
        cursors.Remove(cursor);
    }
}
