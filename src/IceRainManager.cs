/*
 * Runs the ice-rain skill. Create plays the sound, reads the cube count and starts ICreaet, which
 * pushes a slow time scale and fixes the ball's ground position once. It then spawns one
 * IceRainItem at a time at a random point on a circle around that position, launched from above
 * toward the point, with createInterval between items. After the last item it starts cooling and
 * pops the time scale. Pause holds spawning and the sound. Interrupt stops the coroutine and pops
 * the time scale if it is still pushed.
 */
using UnityEngine;
using System.Collections;

public class IceRainManager : Singleton<IceRainManager>,DoTimeEvent {
	/// <summary>
	/// Read by every IceRainItem on impact to choose what it hits.
	/// </summary>
	public float hitRange;
	public float randomRadius;
	/// <summary>
	/// The x value shifts the spawn point along world x and the y value along world z.
	/// </summary>
	public Vector2 createOriginalPositionOffset;

	private Vector3 targetPoint;
	private Vector3 createTargetPosition;
	private Vector3 createPosition;
	private Vector2 point;
	private int createCubeNeedNb;
	private AudioSource audioSource;

	private float createHeight = 10f;
	private float force = 60f;
	private float createInterval = 0.3f;
	private bool createEnabled = true;
	private float timeScale = 1f;
	private bool timeScalePushed;

	void Start()
	{
		Singleton<GameManager>.main.AddTimeEvent<IceRainManager> (this);
		timeScale = 1f;
	}

	public void Create()
	{
		audioSource = Singleton<SoundManager>.main.PlaySoundCover ("iceRainHitGround");
		// The cast drops any fraction, so 5.9 becomes 5 items.
		createCubeNeedNb = (int)GameGrobal.iceCubeCreateNb;
		createEnabled = true;
		// Started by name so that Interrupt can stop it with the same string.
		StartCoroutine ("ICreaet");
	}

	IEnumerator ICreaet()
	{
		Singleton<GameManager>.main.PushTimeScale (0.1f,true);
		timeScalePushed = true;
		// Captured once, so items fall around where the ball stood when the rain began.
		targetPoint = Singleton<GameManager>.main.ballInformation.GetGroundPosition ();
		while (createCubeNeedNb > 0) {
			if (!createEnabled) {
				// While paused, the loop waits without using up the count.
				yield return new WaitForSeconds (GameGrobal.deltaTime);
				continue;
			}
			createCubeNeedNb--;
			// The integer angle runs from 0 to 359 degrees. For example, 90 gives point (0,
			// randomRadius), an offset along z only.
			int randomAngle = Random.Range (0, 360);
			point.x = Mathf.Cos (randomAngle * Mathf.PI / 180f) * randomRadius;
			point.y = Mathf.Sin (randomAngle * Mathf.PI / 180f) * randomRadius;
			createTargetPosition = new Vector3 (targetPoint.x + point.x, targetPoint.y, targetPoint.z + point.y);
			// With an offset of (2,3), the spawn point is the target plus (2, 10, 3). The item is
			// aimed along the normalized line back to its target.
			createPosition = new Vector3 (createTargetPosition.x + createOriginalPositionOffset.x, createTargetPosition.y + createHeight, createTargetPosition.z + createOriginalPositionOffset.y);
			Transform item = Singleton<GamePoolManager>.main.GetPool (GamePoolManager.PoolType.BallSkillEffectPool).Spawn ("IceRainItem", createPosition, Quaternion.identity);
			IceRainItem itemScript = item.GetComponent <IceRainItem> ();
			itemScript.Init ((createTargetPosition - createPosition).normalized, force);
			yield return new WaitForSeconds (createInterval);
		}
		Singleton<BallSkillManager>.main.StartCooling (true);
		Singleton<GameManager>.main.PopTimeScale (true);
		timeScalePushed = false;
	}

	public void Pause (bool pause)
	{
		createEnabled = !pause;
		audioSource.Pause (pause);
	}

	public void Interrupt (){
		StopCoroutine ("ICreaet");
		// Stopped before its end, the rain still owes the pop of the time scale it pushed.
		if (timeScalePushed) {
			timeScalePushed = false;
			Singleton<GameManager>.main.PopTimeScale (true);
		}
	}

	public void SetTimeScale(float timeScale){
		this.timeScale = timeScale;
	}
}
