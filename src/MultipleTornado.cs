/*
 * One tornado that wanders over the NavMesh. Init registers it as a time event, enables its
 * trigger, scales its base speed by the current time scale and picks a random target. Update then picks a new target
 * each time it is within 0.1 of the current one. TornadoDisapper stops it, replays boom and
 * despawns it two seconds later. Pause and SetTimeScale scale the stored base speed. While it
 * overlaps a Boss it deals damage at most once every 0.1 seconds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class MultipleTornado : MonoBehaviour, DoTimeEvent {
	public GameObject boom;

	List<ParticleSystem> particleList = new List<ParticleSystem> ();

	bool _isPause = false;
	float _timeScale = 1f;

	private float attackBossRating = 0.1f;

	private NavMeshAgent _agent;
	Collider _collider;

	bool tornadoEnabled = false;

	float _moveSpeed;

	float lastAttackBossTime;

	private void Awake () {
		_agent = GetComponent<NavMeshAgent> ();
		_collider = GetComponent<Collider> ();
		// The base speed is read once, before any scaling, and Pause and SetTimeScale always multiply
		// from it. Read again when the pool hands the tornado out, the scaling would compound.
		_moveSpeed = _agent.speed;
	}

	public void Init () {
		GameManager.main.AddTimeEvent<MultipleTornado> (this);
		boom.SetActive (false);
		tornadoEnabled = true;
		TornadoColliderEnabled (true);
		SetTimeScale (GameManager.main.fbTimeScale);
		_agent.SetDestination(GetRandomDestination());
	}

	private void Update () {
		CheckRemainDistance();
	}

	void CheckRemainDistance () {
		if (!tornadoEnabled) {
			return;
		}

		if (_agent.remainingDistance < 0.1f) {
			_agent.SetDestination(GetRandomDestination());
		}
	}

	public void TornadoDisapper () {
		tornadoEnabled = false;
		// Turning boom off and then on restarts its effects even if it is still active from
		// before.
		boom.SetActive (false);
		boom.SetActive (true);
		TornadoColliderEnabled (false);
		TornadoStop ();
		GameManager.main.RemoveTimeEvent<MultipleTornado> (this);
		// The two second delay leaves time for boom to play before the object goes back to the
		// pool.
		GamePoolManager.main.GetPool (GamePoolManager.PoolType.BallSkillEffectPool).Despawn (transform, 2f);
	}

	void TornadoStop () {
		_agent.Stop ();
		_agent.ResetPath();
	}

	Vector3 GetRandomDestination () {
		Vector3 resultPoint = Vector3.zero;
		// The ray start is lifted 15 units and moved up to 10 units in XZ. For example, a tornado
		// at (0,0,0) with random (3,-4) casts down from (3,15,-4) with length 9.
		Vector3 thisPosition = transform.position + Vector3.up * 15f;

		Vector2 randomPoint = UnityEngine.Random.insideUnitCircle * 10;
		thisPosition.x += randomPoint.x;
		thisPosition.z += randomPoint.y;
		resultPoint = Helper.GetRaycastPoint (thisPosition, Vector3.down, 9);
		return resultPoint;
	}

	public void Interrupt () {
		TornadoStop ();
	}
		

	public void Pause (bool pause) {
		_isPause = pause;
		// Pausing zeroes speed and velocity. Unpausing restores the base speed times the current
		// scale, for example base 6 at scale 0.5 gives 3.
		_agent.speed = pause ? 0 : _moveSpeed * _timeScale;
		_agent.velocity = pause ? Vector3.zero : _agent.desiredVelocity * _timeScale;
	}

	public void SetTimeScale (float timeScale) {
		_timeScale = timeScale;
		_agent.speed = _moveSpeed * timeScale;
		_agent.velocity = _agent.desiredVelocity * timeScale;
	}

	void TornadoColliderEnabled (bool enabled) {
		_collider.enabled = enabled;
	}

	private void OnTriggerStay (Collider collider) {

		// OnTriggerStay fires every physics step, so the time check limits damage to once per 0.1
		// seconds across all bosses touched.
		if (collider.tag.Equals ("Boss") && Time.time - lastAttackBossTime > attackBossRating) {
			lastAttackBossTime = Time.time;
			EnemyInformation info = collider.GetComponent<EnemyInformation>();
			info.BloodScript().SetBlood(-GameGrobal.multipleTornadoCost);
		}
	}
}
