/*
 * Sets local position to factor times the offset transform's local position; the default of -1
 * mirrors it.
 */
using UnityEngine;

[ExecuteInEditMode]
public class OffsetTransform : MonoBehaviour
{
    public Transform offset;
    public float factor = -1;

    public bool update;

    private Transform _transform;
    private Vector3 position;

    private void Awake()
    {
        _transform = transform;
        // Awake always applies the position once, but per-frame Update runs only when update is
        // set.
        enabled = update;
        Update();
    }

    private void Update()
    {
        if (offset == null)
        {
            return;
        }
        _transform.localPosition = factor * offset.localPosition;
    }
}
