/*
 * Each frame, passes a sprite shader the offset of each child from the sprite's lower-left bounds
 * corner, with a colour for each child, as _Length, _Vectors and _Colors.
 */
using UnityEngine;

public class JoinedCursorsAnim : MonoBehaviour
{
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private Color[] colors;

    private Material material;
    [SerializeField] private Vector4[] vectors = new Vector4[0];
    // Use this for initialization
    void Start()
    {
        // Renderer.material gives this renderer its own material instance, so these shader values
        // do not reach other sprites.
        material = spriteRenderer.material;    
    }

    // Update is called once per frame
    void Update()
    {
        // bounds.min is in world space; converting it to local space lets it be compared with the
        // children's localPosition.
        Vector3 pos = transform.InverseTransformPoint(spriteRenderer.bounds.min);
        // For example, 5 children and 3 colours give 3 vectors.
        int len = Mathf.Min(transform.childCount, colors.Length);
        if (vectors.Length != len) {
            System.Array.Resize(ref vectors, len);
        }
        for (int i = 0; i < len; i++)
        {
            vectors[i] = transform.GetChild(i).localPosition - pos;
        }
        material.SetInt("_Length", len);
        material.SetVectorArray("_Vectors", vectors);
        material.SetColorArray("_Colors", colors);
    }
    private void OnDrawGizmos()
    {
        Gizmos.matrix = transform.localToWorldMatrix;
        Vector3 pos = transform.InverseTransformPoint(spriteRenderer.bounds.min);
        DebugExtension.DrawPoint(pos,Color.cyan, 1);
        // Draws the vectors stored by the last Update.
        for (int i = 0; i < vectors.Length; i++)
        {
            Gizmos.color = colors[i];
            Gizmos.DrawRay(pos,vectors[i]);
        }
    }
}
