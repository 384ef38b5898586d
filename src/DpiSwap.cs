/*
 * At Start, activates less if Screen.dpi is at most dpi, and activates more otherwise.
 */
using UnityEngine;

public class DpiSwap : MonoBehaviour
{
	public GameObject less;
	public GameObject more;
	public float dpi = 200;
	
	private void Start()
	{
		bool isLess = Screen.dpi <= dpi;
		
		less.SetActive(isLess);
		more.SetActive(!isLess);
	}
}
