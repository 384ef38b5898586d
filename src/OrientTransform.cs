/*
 * Each Update, also in edit mode, turns the object so its forward is world forward and its up
 * points along up.
 */
using UnityEngine;

[ExecuteInEditMode]
public class OrientTransform : MonoBehaviour
{
    [SerializeField] Vector2 up;
    Transform _transform;

    public new Transform transform {
        get {
            if (!_transform) {
                _transform = GetComponent<Transform>();
            }
            return _transform;
        }
    }

    void Update()
    {
        transform.rotation = Quaternion.LookRotation(Vector3.forward, up);
    }
}
