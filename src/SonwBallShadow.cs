using UnityEngine;

public class SonwBallShadow : MonoBehaviour {
	public Transform _snowBall;
	public Transform _tra;
	// Update is called once per frame
	void Update () {
		_tra.localPosition = _snowBall.localPosition + new Vector3(-0.5f,0.5f,-0.5f);
	}
}
