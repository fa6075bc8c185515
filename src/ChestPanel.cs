/*
 * Forwards its animation event to ChestManager.EndOfAnimation, moving the chest draw from opening
 * to shard reveal.
 */
using UnityEngine;

public class ChestPanel : MonoBehaviour {


	public void EndOfAnimation()
	{
		Singleton<ChestManager>.main.EndOfAnimation();
	}
}
