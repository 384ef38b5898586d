/*
 * When a cursor enters, a blast effect is played, and every Goal whose collider lies within
 * m_Radius on the m_Filter layers is set to false. The gizmo draws that same radius in red.
 */
using UnityEngine;

public class Trap : Module
{
    [SerializeField] private ParticleSystem m_BlastPrefab = default;
    [SerializeField] private float m_Radius = 2f;
    [SerializeField] private LayerMask m_Filter = 1;
    /// <summary>
    /// One static buffer is shared by all traps, so a single blast processes at most 16 colliders.
    /// </summary>
    private static Collider2D[] sharedColliders = new Collider2D[16];

    public override void OnCursorEnter(Player cursor)
    {
        base.OnCursorEnter(cursor);

        Explode();
    }

    private void OnDrawGizmos()
    {
        DebugExtension.DrawCircle(transform.position, Vector3.forward, Color.red, m_Radius);
    }

    private void Explode()
    {
        // Passing false for worldPositionStays places the effect at the trap's own origin, and it
        // is removed once the prefab's main duration has elapsed.
        var effect = Instantiate(m_BlastPrefab, transform, false);
        Destroy(effect.gameObject, m_BlastPrefab.main.duration);

        var count = Physics2D.OverlapCircleNonAlloc(transform.position, m_Radius, sharedColliders, m_Filter);
        for (int i = 0; i < count; i++)
        {
            var entity = sharedColliders[i].GetComponent<Goal>();
            if (entity)
            {
                entity.SetState(false);
            }
        }
    }
}
