/*
 * Each LateUpdate divides the stored scale by the parent's local scale on each axis, so the
 * combined scale stays at scale. Assing records the current local scale, by default on every
 * enable.
 */
using UnityEngine;

public class KeepScaleAndOrientationConstants : MonoBehaviour
{
    public Vector3 scale;
    public Quaternion rotation;
    public Transform parent;
    public bool reassingOnEnable = true;

    private void OnEnable()
    {
        if (reassingOnEnable)
        {
            Assing();
        }
    }

    private void LateUpdate()
    {
        if (!parent)
        {
            return;
        }
        Vector3 parentScale = parent.localScale;
        
        // For example, a stored 1 under a parent scale of 2 gives 0.5; a parent scale of about
        // zero gives 0.
        parentScale.x = Mathf.Approximately(parentScale.x, 0) ? 0 : scale.x / parentScale.x;
        parentScale.y = Mathf.Approximately(parentScale.y, 0) ? 0 : scale.y / parentScale.y;
        parentScale.z = Mathf.Approximately(parentScale.z, 0) ? 0 : scale.z / parentScale.z;
        transform.localScale = parentScale;

    }
    [ContextMenu("Assing")]
    private void Assing() {
        scale = transform.localScale;
    }
}
