/*
 * Moves a player token between Location nodes along Line paths and draws a trail behind it. Move
 * finds the neighbouring location by index, starts a GoKit spline tween, marks the player as
 * waiting and branches the trail. OnReachNextLocation ends the move, and OnTriggerEnter2D sends
 * players back when two of them head for the same location. Statics hold the shared state: a count
 * of waiting players that MoveLate polls, a map from each claimed destination to the player moving
 * there, and the set of enabled players. The nested Trail is a chain of line segments whose newest
 * one follows the player while the oldest shrinks away.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.Serialization;

public class Player : MonoBehaviour {
	/// <summary>
	/// One segment of the trail chain: m_Head is the newer segment made by Branch and m_Tail the
	/// older one. Only the segment with no head appends player positions, and only the one whose
	/// tail is gone eats points off its front (a destroyed component tests false). A used-up
	/// segment hands its leftover distance and speed to its head before destroying itself, so the
	/// retreat continues across segments.
	/// </summary>
	public class Trail : MonoBehaviour {
		public	bool			drawGizmos;
		public	bool			ignoreMoviments;

		private	Player			m_Player;
		private	Transform		m_PlayerTransform;

		[ReadOnly]
		public	float			maxVelocity		= 3f;

		[ReadOnly]
		public	float			acceleration	= 4f;

		public	LineRenderer	lineRenderer;

		/// <summary>
		/// Speed handed over by an older, finished segment; it is added once to m_Velocity on the
		/// next tail update and then reset to zero.
		/// </summary>
		private	float			m_StartVelocity;
		private	float			m_Velocity;

		private List<Vector3>	m_Positions		= new List<Vector3>();

		private	Trail			m_Head;
		private	Trail			m_Tail;
		
		public Player player {
			get { return m_Player; }
			set { m_Player = value; m_PlayerTransform = m_Player ? m_Player.transform : null; }
		}

		void Awake() {
			// Config values replace the inspector defaults of 3 and 4 on every instance, clones
			// made by Branch included.
			maxVelocity = Config.LookFloat("players.trail.maxVelocity");
			acceleration = Config.LookFloat("players.trail.acceleration");
		}

		/// <summary>
		/// Starts a new segment at this segment's newest point and makes it the head, so this one
		/// stops growing. A null material leaves the new renderer disabled, which hides what it
		/// draws; TeleportTo uses this. Requires at least one stored point.
		/// </summary>
		public Trail Branch(Material material) {
			var clone = Instantiate(this, transform.parent, true);
			clone.lineRenderer.sharedMaterial = material;
			clone.lineRenderer.enabled = material;
			
			clone.lineRenderer.positionCount = 1;
			var position = m_Positions[m_Positions.Count - 1];
			clone.lineRenderer.SetPosition(0, position);

			clone.m_Positions.Clear();
			clone.m_Positions.Add(position);
			
			clone.player = player;
			clone.name = name;

			m_Head = clone;
			clone.m_Tail = this;
			return clone;
		}

		/// <summary>
		/// Advances the front of the segment by ds world units along its polyline, dropping each
		/// point the distance passes. Example: points (0,0), (1,0), (3,0) with ds 1.5 remove the
		/// first point, leaving ds 0.5, then slide the new front from (1,0) to (1.5,0).
		/// </summary>
		private void Move (float ds) {
			var count = m_Positions.Count;
			if (count < 2) return;

			bool removed = false;

			while (true) {
				var fromPosition = m_Positions[0];
				var toPosition = m_Positions[1];
				var sub = toPosition - fromPosition;

				float m = sub.magnitude;
				sub /= m;

				if (ds >= m) {
					m_Positions.RemoveAt(0);
					--count;

					removed = true;

					if (m_Positions.Count < 2) {
						if (m_Head) {
							m_Head.Move(ds - m);
							// The head picks up this segment's speed on its next update, so the
							// retreat does not restart from zero.
							m_Head.m_StartVelocity = m_Velocity;

							Destroy(gameObject);
						}
						break;
					}
					
					ds -= m;
				}
				else {
					fromPosition += sub * ds;
					m_Positions[ 0 ] = fromPosition;
					lineRenderer.SetPosition(0, fromPosition);

					break;
				}
			}

			// Removing points shifts every index, so the renderer is rewritten in full; a plain
			// slide has already updated point 0.
			if (removed) {
				lineRenderer.positionCount = count;
				for (int i=0; i<count; ++i) {
					lineRenderer.SetPosition(i, m_Positions[i]);
				}
			}
		}

		void Update() {
			var count = m_Positions.Count;
			
			// Update buffer of positions.
			if (!m_Head && !ignoreMoviments) {
				// Points sit at z = -0.5, and a new one is added only when it is more than 0.001
				// units (squared 0.000001) from the last, so standing still adds nothing and
				// points added here never coincide with their predecessor.
				var position = m_PlayerTransform.position;
				position.z = -0.5f;

				if (count == 0) {
					m_Positions.Add(position);
					m_Velocity = 0;
					++count;
					
					lineRenderer.positionCount = count;
					lineRenderer.SetPosition(count - 1, position);
				}
				else {
					var last = m_Positions[count - 1];
					if ((last - position).sqrMagnitude > 0.000001f) {
						m_Positions.Add(position);
						++count;

						lineRenderer.positionCount = count;
						lineRenderer.SetPosition(count - 1, position);
					}
				}
			}

			// Move the buffer.
			if (!m_Tail) {
				// Tail is the last moved part of the trail. So, update it.
				if (count > 1) {
					float dt = Time.deltaTime;
					// Speed grows by acceleration per second plus any handed-over speed, capped at
					// maxVelocity; with acceleration 4, maxVelocity 3 and 60 frames per second it
					// gains about 0.067 per frame and reaches the cap after 0.75 s.
					m_Velocity = Mathf.Min(m_Velocity + dt * acceleration + m_StartVelocity, maxVelocity);
					m_StartVelocity = 0;
					float ds = dt * m_Velocity;
					Move(ds);
					count = m_Positions.Count;
				}

				// A used-up segment with a head passes its speed on and destroys itself; the
				// oldest segment with no head keeps its single point, and its speed starts again
				// from zero.
				if (count <= 1) {
					if (m_Head) {
						m_Head.m_StartVelocity = m_Velocity;
						Destroy(gameObject);
					}
					m_Velocity = 0;
				}
			}
		}

		void OnDrawGizmos() {
			if (!drawGizmos) return;
			if (m_Positions.Count < 2) return;

			Gizmos.color = Color.red;

			var previous = m_Positions[0];
			for (int i=1; i<m_Positions.Count; ++i) {
				var current = m_Positions[i];
				Gizmos.DrawLine(previous, current);
				previous = current;
			}
		}
	}

	public enum InputType {
		Default,
		Compass,
		Tilted,
		Fast
	}

	public const float directionThreshold = 0.43633232f;

	[ReadOnly, SerializeField]
	private Location		m_SpawnLocation;

	[ReadOnly, SerializeField]
	private Location		m_CurrentLocation;

	/// <summary>
	/// Filled by the currentLocation setter with the previous value; a collision sends the player
	/// back here.
	/// </summary>
	private	Location		m_LastLocation;

	[ReadOnly, SerializeField, FormerlySerializedAs("m_IsSynced")]
	private	bool			m_IsSynced;

	[NotEditableInPlaymode]
	public	bool			mirrorX;
	
	[NotEditableInPlaymode]
	public	bool			mirrorY;
	
	public	int				index;
	public	InputType		inputType;

	[SerializeField]
	private	AudioClip		m_MovingSound;

	[SerializeField]
	private	AudioClip		m_CantMoveSound;

	[SerializeField]
	private	AudioClip		m_CollisionSound;

	// Visual features

	[Header("Looks")]
	[SerializeField, FormerlySerializedAs("spriteRenderer")]
	private	SpriteRenderer	m_SpriteRenderer;

	[SerializeField]
	private	Sprite			masterSprite;

	[SerializeField]
	private	Sprite			slaveSprite;

	[SerializeField, Tooltip("(Editor Only)")]
	private	bool			m_UseMasked;

	[SerializeField, Tooltip("(Editor Only)")]
	private	int				m_MaskedLayer;
	
	[SerializeField]
	private	Material		unmaskedMaterial;
	
	[SerializeField]
	private	Material		maskedMaterial;
	
	[SerializeField]
	private	ColorPallet		colorPallet;
	
	[SerializeField]
	private	SpritePallet	spritesPallet;

	[SerializeField]
	private	LineRenderer	lineRenderer;

	private	Trail			trail;

	[SerializeField]
	private GameObject 		m_CollisionParticle;

	// Feel

	[Header("Feel")]
	public float			velocity = 5;

	public	float			angularVelocity = 360;

	public	float			sensibility = 0.5f;

	// Sounds
	
	[Header("Sounds")]
	[SerializeField, Range(0, 2)]
	private float			m_SoundsVolume = 1;

	[SerializeField]
	private	float			m_CollisionParticleLife = 1f;

	// Behaviour

	[Header("Behaviour")]
	[ReadOnly, SerializeField]
	private	bool			updateStateNedded = true;

	private	bool			m_Wait;

	[SerializeField]
	private Animator 		m_Animator;

	[ReadOnly, SerializeField]
	public	bool			ignoreInput;

	/// <summary>
	/// Counts players whose wait flag is set; the wait setter changes it only when the flag flips,
	/// so each player adds at most one.
	/// </summary>
	private	static object	m_WaitCounterLock = new object();

	private static int		m_WaitCounter = 0;

	private	Player			collidingWith;
		
	private	GoTween			movimentTween;
	private bool 			reversed;

	/// <summary>
	/// Maps each location a player is moving into to the first player that claimed it; a second
	/// mover into the same location arms collision handling instead of adding an entry.
	/// </summary>
	private static Dictionary<Location, Player> m_LockLocations = new Dictionary<Location, Player>();
	
	private static HashSet<Player> 
							m_ActivePlayers = new HashSet<Player>();

	public Location spawnLocation {
		get {
			return m_SpawnLocation;
		}
		set {
			m_SpawnLocation = value;
		}
	}
	
	public Location currentLocation {
		get {
			return m_CurrentLocation;
		}
		set {
			m_LastLocation = m_CurrentLocation;
			m_CurrentLocation = value;
		}
	}
	
	public Location lastLocation {
		get {
			return m_LastLocation;
		}
	}

	public bool synced {
		get {
			return m_IsSynced;
		}
		set {
			if (m_IsSynced != value) {
				m_IsSynced = value;
			}
		}
	}

	public bool isMaster {
		get {
			return !mirrorX && !mirrorY;
		}
	}
	
	public SpriteRenderer spriteRenderer {
		get {
			return m_SpriteRenderer;
		}
	}

	private Color syncedColor {
		get {
			if (!colorPallet) return Color.black;
			var colors = colorPallet.colors;
			// Each index owns a pair of palette entries, unsynced at 2 * index and synced right
			// after, wrapping round the palette: with 6 colours index 1 uses entries 2 and 3, and
			// index 3 wraps to 0 and 1.
			int i = (index * 2 + 1) % colors.Length;
			return colors[i];
		}
	}
	
	private Color unsyncedColor {
		get {
			if (!colorPallet) return Color.black;
			var colors = colorPallet.colors;
			int i = (index * 2) % colors.Length;
			return colors[i];
		}
	}

	public static int waitCounter {
		get {
			return m_WaitCounter;
		}
	}

	public bool wait {
		get {
			return m_Wait;
		}
		set {
			if (m_Wait != value) {
				m_Wait = value;
				updateStateNedded = true;

				lock (m_WaitCounterLock) {
					m_WaitCounter += m_Wait ? 1 : -1;
				}
			}
		}
	}

	public bool behareCollision { get; set; }

	public static IEnumerable<Player> activePlayers {
		get {
			return m_ActivePlayers;
		}
	}

	void Awake() {
		updateStateNedded = true;
		behareCollision = false;

		// Teleport to spawn
		spawnLocation = currentLocation = GetComponentInParent<Location>();
		EnterLocation();
		
		// Paint itself
		m_SpriteRenderer.sharedMaterial = unmaskedMaterial;
		m_SpriteRenderer.color = unsyncedColor;
		
		m_SpriteRenderer.sprite = spritesPallet.GetAt(index);
		m_SpriteRenderer.sortingOrder = 0;

		synced = !mirrorX && !mirrorY;

		// Detaches from the spawn location while keeping the world position, so the tweens move
		// the player in world space.
		transform.SetParent(null, true);
		transform.localPosition = transform.localPosition.XY(0);

		// Config trail
		trail = lineRenderer.gameObject.AddComponent<Trail>();
		trail.lineRenderer = lineRenderer;
		var gradient = lineRenderer.colorGradient;
		var keys = gradient.colorKeys;
		// Both ends of the line gradient take the unsynced colour; this needs the gradient to have
		// at least two colour keys.
		keys[1].color = keys[0].color = unsyncedColor;
		gradient.colorKeys = keys;
		lineRenderer.colorGradient = gradient;
		trail.player = this;

		Goal.Mananger.onIsDone.AddListener(OnPuzzleIsDone);
	}

	/// <summary>
	/// Once the puzzle is done the trail stops recording new positions but keeps retracting the
	/// ones it has.
	/// </summary>
	private void OnPuzzleIsDone() {
		trail.ignoreMoviments = true;
	}

	void OnEnable() {
		EnterLocation();
		m_ActivePlayers.Add(this);
	}

	void OnDisable() {
		ExitLocation();
		m_ActivePlayers.Remove(this);
	}

	void OnValidate() {
		// A negative index would give negative remainders in the palette lookups, so it is clamped
		// to zero.
		index = Mathf.Max(index, 0);
		if (m_SpriteRenderer) {
			m_SpriteRenderer.color = unsyncedColor;
			m_SpriteRenderer.sprite = spritesPallet.GetAt(index);
		}
	}

	/// <summary>
	/// Locations learn about the player through a message broadcast to their whole hierarchy, and
	/// receivers are optional; with no argument the current location is used, and nothing happens
	/// when there is none.
	/// </summary>
	void ExitLocation(Location location = null) {
		if (!location) location = currentLocation;
		if (!location) return;
		location.BroadcastMessage("OnCursorExit", this, SendMessageOptions.DontRequireReceiver);
	}

	void EnterLocation(Location location = null) {
		if (!location) location = currentLocation;
		if (!location) return;
		location.BroadcastMessage("OnCursorEnter", this, SendMessageOptions.DontRequireReceiver);
	}

	public void MakeMaster() {
	}
	
	/// <summary>
	/// Retries a blocked move: it waits one frame, then waits until no player is waiting, and calls
	/// Move with late false so that a second failure plays the wall feedback instead of queueing
	/// again.
	/// </summary>
	public IEnumerator MoveLate(int index, float angle) {
		// Players served later in the same frame start their moves first.
		yield return null;
		yield return new WaitUntil(() => waitCounter <= 0);
		Move(index, angle, false);
	}

	/// <summary>
	/// Disabling first makes OnDisable send the exit message to the old location, and re-enabling
	/// sends the enter message to the new one; branching with a null material leaves the jump
	/// undrawn.
	/// </summary>
	public void TeleportTo(Location location) {
		enabled = false;
		currentLocation = location;
		m_Animator.SetTrigger("Teleport");
		transform.position = currentLocation.transform.position;
		trail = trail.Branch(null);
		enabled = true;
	}

	public void Move(int index, float angle, bool late = true) {
		collidingWith = null;

		// angle is in radians; the player turns to face the requested way even when the move then
		// fails.
		transform.rotation = Quaternion.Euler(0, 0, angle * Mathf.Rad2Deg);

		// Move to ground.
		if (index < 0) {
			if (m_Animator) {
				m_Animator.SetTrigger("Wall");
				Sonorize2D.Play(m_CantMoveSound, transform.position, m_SoundsVolume);
			}
			return;
		}

		// A running move must finish first; Move never starts a second tween.
		if (wait) {
			Debug.LogError("wait == true when calling Move");
			return;
		}

		Line line;
		var neightbor = currentLocation.GetOtherByIndex(index);
		if (currentLocation.FindPath(neightbor, out line)) {
			
			// An occupied neighbour blocks the move: a first attempt retries through MoveLate,
			// while a retry gives up with the wall animation and sound.
			if (neightbor.anyPlayer) {
				if (late) {
					StartCoroutine(MoveLate(index, angle));
				}
				else if (m_Animator) {
					m_Animator.SetTrigger("Wall");
					Sonorize2D.Play(m_CantMoveSound, transform.position, m_SoundsVolume);
				}
				return;
			}
			
			var path = new List<Vector3>(line.pathPositionsWorldRelative);
			var spline = new GoSpline( path, true );
			var tweenSpline = new GoTweenConfig();
			tweenSpline.positionPath( spline, orientToPath:false );
			tweenSpline.setUpdateType( GoUpdateType.Update ); 
			tweenSpline.setEaseType( GoEaseType.QuadInOut );
			tweenSpline.setDelay(0);
			tweenSpline.startPaused();
			// Duration is path length over speed: a 2.5-unit path at velocity 5 takes 0.5 s.
			movimentTween = Go.to(transform, line.pathLenght / velocity, tweenSpline);

			// A Line is travelled forward toward its endLocation; when the neighbour is the other
			// end, the tween jumps to its finish and plays backwards, and reversed records this so
			// a collision can run it the other way.
			if (neightbor == line.endLocation) {
				movimentTween.setOnCompleteHandler(OnReachNextLocation);
				movimentTween.play();
				reversed = false;
			}
			else {
				movimentTween.complete();
				movimentTween.setOnCompleteHandler(OnReachNextLocation);
				movimentTween.playBackwards();
				reversed = true;
			}

			wait = true;

			ExitLocation();
			Player otherPlayer;
			// The first player heading into a location claims it; a later one marks both players
			// as able to collide, and the bounce in OnTriggerEnter2D releases the claim.
			if (m_LockLocations.TryGetValue(neightbor, out otherPlayer)) {
				behareCollision = true;
				otherPlayer.behareCollision = true;
			}
			else {
				m_LockLocations.Add(neightbor, this);
			}
			// Set before arrival, so lastLocation holds the origin in case of a bounce.
			currentLocation = neightbor;

			// Lines with a positive layer draw the token unmasked, all others masked; the trail
			// segment for this move uses the same material.
			m_SpriteRenderer.sharedMaterial = line.layer > 0 ? unmaskedMaterial : maskedMaterial;
			trail = trail.Branch(m_SpriteRenderer.sharedMaterial);

			Sonorize2D.Play(m_MovingSound, transform.position, m_SoundsVolume);
		}
	}
	
	/// <summary>
	/// When both colliding players get this callback, the first pairs them and plays the particle
	/// and sound at their midpoint; the second finds collidingWith set and clears the pairing, so
	/// the effects play once. Each player then drops the claim on the contested location, takes its
	/// origin back as current location and runs its tween the other way.
	/// </summary>
	void OnTriggerEnter2D(Collider2D collision) {
		if (!behareCollision) return;
		
		// This assumes that each player has the same collider for collision detection.
		var other = collision.GetComponent<Player>();
		if (!other) return;

		if (collidingWith) {
			collidingWith = other.collidingWith = null;
		}
		else {
			collidingWith = other;
			other.collidingWith = this;
			
			Vector3 position = (transform.position + other.transform.position) * 0.5f;
			if (m_CollisionParticle) {
				var create = Instantiate(m_CollisionParticle, position, Quaternion.identity);
				Destroy(create, m_CollisionParticleLife);
			}

			Sonorize2D.Play(m_CollisionSound, 1f);
		}

		m_LockLocations.Remove(currentLocation);
		// The setter saves the old value, so lastLocation becomes the contested location.
		currentLocation = lastLocation;

		movimentTween.pause();
		if (!reversed) {
			movimentTween.playBackwards();
		}
		else {
			movimentTween.playForward();
		}
	}
	
	/// <summary>
	/// Clearing wait lowers the shared counter, which lets players queued in MoveLate go ahead.
	/// </summary>
	void OnReachNextLocation(AbstractGoTween tween) {
		behareCollision = false;
		m_LockLocations.Remove(currentLocation);
		wait = false;
		EnterLocation();
		m_SpriteRenderer.sharedMaterial = unmaskedMaterial;
	}
}
