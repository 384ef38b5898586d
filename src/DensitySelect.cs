/*
 * Activates one object per DPI bucket: Screen.dpi is clamped into the dpi range, and the first
 * entry at or above it wins; all other entries are deactivated.
 */
using UnityEngine;

public class DensitySelect : MonoBehaviour
{
	public GameObject[] objects;
	public int[] dpi = new int[]{120,160,240,320};
	
	private void Start () 
	{
		Select();
	}
	
	[ContextMenu("Update")]
	private void Select()
	{
		int screenDpi = (int)Mathf.Clamp(Screen.dpi, dpi[0], dpi[dpi.Length-1]);
		
		for (int i = 0 ; i < dpi.Length ; ++i)
		{
			if (screenDpi <= dpi[i])
			{
				objects[i].SetActive(true);
				// Pushing the value out of range makes every later entry fail the test, so at most
				// one object is active; for example, 200 dpi selects index 2 (240).
				screenDpi = int.MaxValue;
			}
			else
			{
				objects[i].SetActive(false);
			}
		}
	}
}
