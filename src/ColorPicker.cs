/*
 * On Awake, picks one random index and applies the background and material colours at that index
 * together, so both arrays need matching lengths.
 */
using UnityEngine;

public class ColorPicker : MonoBehaviour
{
    public Color[] colorMaterials;
    public Color[] colorBackgrounds;
    public Camera targetCamera;
    public Material targetMaterial;

    protected void Awake()
    {
        int index = Random.Range(0, colorMaterials.Length);
        targetCamera.backgroundColor = colorBackgrounds[index];
        targetMaterial.color = colorMaterials[index];
    }
}
