/*
 * Runs a three-level camera rig: the parent follows the ball, the pivot holds a fixed offset and
 * tilt, and the innermost camera can be aimed at targets. Following runs in a coroutine started by
 * name, so Move, StopFollow and ResetCamera can stop it, while Move hands control to a named
 * MyTimer action instead. The class also spawns pooled mini cameras and keeps a list of renderer
 * cameras without duplicates.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
public class GameCamera : Singleton<GameCamera>
{

	public Transform cameraParent;

	private Transform cameraPivot;

	private Transform cameraSelf;

    public List<Camera> rendererCameraList = new List<Camera>();

	void Awake ()
	{
		// The rig must be cameraParent, then its first child as the pivot, then that child's first
		// child as the camera.
		cameraPivot = cameraParent.GetChild (0);
		cameraSelf = cameraPivot.GetChild (0);
	}

	public void CameraFollowBall ()
	{
		ResetCamera ();
		// ResetCamera also stops any running follow, so two follow loops never run at once.
		StartCoroutine ("ICameraFollowBall");
	}

	IEnumerator ICameraFollowBall ()
	{
		while (true) {
			// Nothing moves while no ball is set. The lerp uses unscaled time at 8 per second, so
			// with a step of 0.02 seconds the parent closes 16% of the gap to the ball on each
			// pass.
			if (Singleton<GameManager>.main.ballInformation)
				cameraParent.position = Vector3.Lerp (cameraParent.position, Singleton<GameManager>.main.ballInformation.GetPosition (), Time.unscaledDeltaTime * 8f);
			
			yield return new WaitForSeconds (GameGrobal.deltaTime);
		}
	}

	public void ResetCamera ()
	{
		StopCoroutine ("ICameraFollowBall");
		cameraSelf.localPosition = Vector3.zero;
		cameraSelf.localEulerAngles = Vector3.zero;
		// The default pivot sits 12 units up and 12 units back, tilted 46 degrees down toward the
		// parent.
		cameraPivot.localPosition = new Vector3 (0, 12, -12);
		cameraPivot.localEulerAngles = new Vector3 (46, 0, 0);
	}

	public void StopFollow ()
	{
		StopCoroutine ("ICameraFollowBall");
	}

	public void Move (Transform tra, Transform target, Transform destination, UnityAction startAction, string actionName)
	{
		StopCoroutine ("ICameraFollowBall");
		// Any action with the same name is removed first, so only one camera move runs per name.
		Singleton<MyTimer>.main.RemoveAction (actionName);
		Singleton<MyTimer>.main.AddAction (new MyTimer.ActionInfo (actionName, MyTimer.TimerType.IgnoreTimescale, MyTimer.ActionType.Allways, () => {
			if (startAction != null)
				startAction ();
		}, () => {
			// Each tick moves tra toward destination using unscaled time, as the action ignores the
			// time scale, and re-aims the camera at target.
			tra.position = Vector3.Lerp (tra.position, destination.position, Time.unscaledDeltaTime * 8f);
			cameraSelf.LookAt (target);
		}));
	}


	public Transform GetCamera ()
	{
		return cameraSelf;
	}

	public Transform CameraPivot ()
	{
		return cameraPivot;
	}

    public Transform NewMiniCamera(string cameraSpecialName, Vector3 cameraPosition, Vector3 lookAtPoint)
    {
        Transform mc = Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.CameraPool).Spawn("MiniCamera", cameraPosition, Quaternion.identity);

        // The pooled camera's name is overwritten with cameraSpecialName every time it is spawned.
        mc.name = cameraSpecialName;

        mc.LookAt(lookAtPoint);
      
        return mc;
    }

    public void AddRendererCamera(Camera c)
    {
        // The contains check keeps each camera in the list at most once.
        if(!rendererCameraList.Contains(c))
        {
            rendererCameraList.Add(c);
        }
    }

    public void RemoveRendererCamera(Camera c)
    {
        if (rendererCameraList.Contains(c))
        {
            rendererCameraList.Remove(c);
        }

    }
}
