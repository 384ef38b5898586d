using UnityEngine;

/// <summary>
/// Pushes a point that lands on it one more step; Rules does the push.
/// </summary>
public class Pad : Attachment
{
	public void Behave()
	{
		Animator animator = GetComponent<Animator>();
		if (animator)
		{
			animator.SetTrigger("Behave");
		}
	}
}
