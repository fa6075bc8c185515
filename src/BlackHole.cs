/*
 * Shows and hides the black hole's visuals and hit area. StartEffect fades the UI image to 0.7
 * alpha over one second and turns on the particles, both cameras and the collider. StopEffect only
 * fades the image out and turns off the collider. The particles and cameras stay on until
 * ClostBlackHole is called separately, so enemies already inside can still be seen. Pause and
 * Interrupt act on every child particle system found in Start.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class BlackHole : MonoBehaviour, DoTimeEvent {
	public GameObject balckHoleParticle;
	public UnityEngine.UI.Image blackHoleUIEffect;
	public GameObject blackHoleCamera;
	public GameObject blackHoleCameraUI;

	private List<ParticleSystem> particleList = new List<ParticleSystem> ();
	private Collider _collider;
	private bool blackHoleEnabled = false;

	private void Start () {
		// Start must have run before StartEffect or StopEffect, since both use _collider.
		_collider = GetComponent<Collider> ();
		particleList = Helper.GetAllChildComponent<ParticleSystem> (balckHoleParticle.transform, true);
	}

	public void StartEffect () {
		blackHoleUIEffect.gameObject.SetActive (true);
		blackHoleUIEffect.DOFade (0.7f, 1f);

		balckHoleParticle.SetActive(true);
		blackHoleCamera.SetActive (true);
		blackHoleCameraUI.SetActive (true);
		_collider.enabled = true;
		blackHoleEnabled = true;
	}

	private void Update () {
	}
		
	private void BlackHoleEffect () {
		if (!blackHoleEnabled) {
			return;
		}
	}

	public void StopEffect () {
			blackHoleEnabled = false;
			var fadeTween = blackHoleUIEffect.DOFade (0f, 0.5f);
			// The image is deactivated only when the 0.5 second fade-out completes, so it stays
			// visible while fading.
			fadeTween.OnComplete (() => {
				blackHoleUIEffect.gameObject.SetActive (false);
			});
		_collider.enabled = false;
	}

	public void ClostBlackHole () {
		balckHoleParticle.SetActive(false);
		blackHoleCamera.SetActive (false);
		blackHoleCameraUI.SetActive (false);
	}
		

	public void Pause (bool pause) {
		particleList.ForEach ((particle) => {
			particle.Pause(pause);
		});
	}

	public void Interrupt () {
		particleList.ForEach ((particle) => {
			particle.Pause(true);
		});
	}

	public void SetTimeScale (float timeScale) {

	}
}
