/*
 * Aim marker. After KillTarget it follows its target's position every frame and copies the game
 * camera's rotation so that it faces the view. Interrupt stops tracking and hides it.
 */
using UnityEngine;

public class PoliceAim : MonoBehaviour 
{
	Transform tran;
	Transform target;

	private bool aimEnabled = false;

	private void Awake () {
		tran = transform;
	}

	public void KillTarget (Transform target) {
		tran.position = target.position;
		this.target = target;
		aimEnabled = true;
	}

	public void Interrupt () {
		aimEnabled = false;
		gameObject.SetActive (false);
	}

	private void Update () {
		if (aimEnabled) {
			// Rotation is written only when it differs from the camera's.
			if (tran.rotation != GameCamera.main.GetCamera().rotation) {
				tran.rotation = GameCamera.main.GetCamera().rotation;
			}
			tran.position = target.position;
		}
	}
}
