/*
 * Collectible star: each one adds to NewRules.avaliablepoints at Start and adds to points when a
 * cursor first enters it before the puzzle is solved. If the puzzle completes while it is still
 * uncollected, it turns into a ghost sprite and spawns a falling-star object that lives for
 * timeToLive seconds, read from Config at load.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class Star : Module
{
	[SerializeField]
	private SpriteRenderer m_SpriteRenderer;
	[SerializeField]
	private Sprite m_GostStar;
	[SerializeField]
	private Sprite m_Pickedup;
	[SerializeField]
	private GameObject m_Particle;
	[SerializeField]
	private GameObject m_StarFalling;
	[SerializeField]
	private float m_DestroyDelay;
    [SerializeField]
    float m_KeepParticle = 1f;

	private bool grabed = false;
	private bool left = false;

	private static float timeToLive;

	void Start()
	{
		NewRules.instance.avaliablepoints += 1;
	}

	void OnEnable()
	{
		// Goal.Mananger clears all listeners after firing, so this subscription hears at most one
		// completion.
		Goal.Mananger.onIsDone.AddListener(OnPuzzleIsDone);
	}

	void OnDisable()
	{
		Goal.Mananger.onIsDone.RemoveListener(OnPuzzleIsDone);
	}

	void OnPuzzleIsDone()
	{
        if(grabed)
        {
            return;
        }
		left = true;
		m_SpriteRenderer.sprite = m_GostStar;
		SpawnFallingStar();
	}

	public override void OnCursorEnter(Player cursor)
	{
        base.OnCursorEnter(cursor);

		// Once the star is left or grabbed, further entries do nothing, so it scores at most once.
		if(left)
		{
			return;
		}

		if(grabed)
		{
			return;
		}
	
		grabed = true;
		NewRules.instance.points += 1;
		
		if(m_Particle)
		{
			// Spawned without a parent at the star's position, so destroying the star below
			// doesn't take it along.
			GameObject flyingScore = GameObject.Instantiate(m_Particle, null);
			flyingScore.transform.localPosition = this.transform.position;
			GameObject.Destroy(flyingScore, m_KeepParticle);
		}

		if(m_Pickedup)
		{
			m_SpriteRenderer.sprite = m_Pickedup;
		}
		else
		{
			// Without a picked-up sprite the star removes itself after m_DestroyDelay seconds.
			GameObject.Destroy(this.gameObject, m_DestroyDelay);
		}
	}

	[RuntimeInitializeOnLoadMethod]
	static void Init ()
	{
		timeToLive = Config.LookFloat("flyingScore.timeToLive");
	}

	void SpawnFallingStar()
	{
		var flyingScore = GameObject.Instantiate(m_StarFalling);
		flyingScore.transform.position = transform.position + new Vector3(0, 0, 0.05f);

		Destroy(flyingScore, timeToLive);
	}

	static IEnumerator DestroyFlyingScore(GameObject flyingScore)
	{
		SpriteRenderer spriteRenderer = flyingScore.GetComponent<SpriteRenderer>();

		// FadeOut
		float lapsed = 0f;
		while(lapsed < timeToLive)
		{
			float alpha = 1 - Mathf.Clamp01(lapsed/timeToLive);
			Color color = spriteRenderer.color;
			color.a = alpha;
			spriteRenderer.color = color;
			lapsed += Time.deltaTime;
			yield return null;
		}

		UnityEngine.Object.Destroy(flyingScore);
	}
}
