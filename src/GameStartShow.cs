/*
 * Plays a camera intro before a match and then hands control to gameplay. Start applies skins and
 * UI, then AroundTarget orbits the camera around a randomly chosen target while cancelRotate leads
 * to StopAround, which starts a transition effect. ChangeCameraPosition mounts the camera on
 * another target's move path, and StartDoPath plays both DOTween paths while a coroutine turns the
 * path toward its look-at path. DoPathComplete sets canPlay and aims at a fixed transform, after
 * which CheckCanPlay starts the animated scene. ShowOver, reached from the animation or from Skip,
 * stops the camera coroutines, swaps the canvases and starts the game.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
/// <summary>
/// Per-target intro settings edited in the inspector: the orbit centre and aim, an elevation range
/// for the starting camera point, and the DOTween paths used when this entry becomes the path
/// target; cameraPosition is filled at runtime by CameraPosition.
/// </summary>
[System.Serializable]
public class AroundTargetInfo {
    public Transform cameraParentPosition;
    public Transform lookAtTarget;
    public Vector3 cameraPosition;
    public float moveDistance;
    public float lookAtNeedTime;
    public float radius;
    public float angelMax;
    public float angelMini;
    public TweenPath tweenPath;
}
[System.Serializable]
public class TweenPath {
    public DOTweenPath lookAtPath;
    public DOTweenPath movePath;
}
public static class AroundTargetInfoExtension {
    public static void CameraPosition(this AroundTargetInfo info) {
        // The elevation is a float between angelMini and angelMax inclusive; the start angle is an
        // integer from 0 to 359, because the int overload of Random.Range excludes its maximum.
        var angel = Random.Range(info.angelMini, info.angelMax);
        var initAngel = Random.Range(0, 360);
        info.cameraPosition = Helper.GetCircleFun(info.cameraParentPosition.position, info.radius, angel, initAngel);
    }
}
public class GameStartShow : Singleton<GameStartShow>, DoTimeEvent {
    public AroundTargetInfo[] aroundTargets;
    public Xray xray;
    public float lookAtSpeed = 1;
    public GameObject startShow;
    public GameObject showCanvas;
    public GameObject gameCanvas;
    public Transform doPathOverCameraLookAtTransform;
    public GameObject[] invisibleObj;
    public Renderer[] penguin;
    public Renderer[] chicken;
    public Material[] penguinMaterial;
    public Material[] chickenMaterial;
    [HideInInspector]
    public GameObject startShowBall;
    public GameObject skipButton;
    public Transform startShowBallPosition;
    public GameObject ballShadow;
    Transform cameraLookAtPath;
    Transform cameraParent;
    Transform cameraPivot;
    /// <summary>
    /// Set through Pause; while it is true the coroutines keep looping but leave the camera where
    /// it is.
    /// </summary>
    bool isPause = false;
    AroundTargetInfo aroundTarget;
    AroundTargetInfo pathTarget;
    DoInvoke cancelRotate;
    Animator startShowAnimator;
    /// <summary>
    /// Index of the orbit target, passed to Helper.GetRandoms when the path target is picked.
    /// </summary>
    int randomTarget;
    Vector3 lookAtDirection;
    Transform movePathTransform;
    bool canPlay = false;
    /// <summary>
    /// Read only by CameraRotate, where it scales the rotation axis vector.
    /// </summary>
    float timeScale = 1;

    void Start() {
        // The first game ever played shows no skip button during the intro.
        skipButton.SetActive(!GameManager.main.isFirstTimePlayGame);
        GameManager.main.startShowOver = false;
        canPlay = false;
        cameraParent = GameCamera.main.cameraParent;
        cameraPivot = GameCamera.main.CameraPivot();
        // Calls StopAround by name; AroundTarget restarts it at each orbit and Skip cancels it.
        cancelRotate = new DoInvoke(this, "StopAround", 2.5f, false, 1f);
        startShowAnimator = startShow.GetComponent<Animator>();
        showCanvas.SetActive(true);
        gameCanvas.SetActive(false);
        ballShadow.SetActive(false);
        // Each penguin and chicken renderer gets the material at the equipped skin index, so both
        // material arrays need an entry for every skin index.
        penguin.ToList().ForEach(value => {
            value.material = penguinMaterial[GameSave.main.animalSkinEquipped];
        });
        chicken.ToList().ForEach(value => {
            value.material = chickenMaterial[GameSave.main.animalSkinEquipped];
        });
        AroundTarget();
    }
    public void AroundTarget() {
        startShow.SetActive(false);
        invisibleObj.ToList().ForEach(value => {
            value.SetActive(false);
        });
        xray.enabled = false;
        isPause = false;
        timeScale = 1;
        // Gives 0 to Length-1; aroundTargets must not be empty, or the next line indexes past its
        // end.
        randomTarget = Random.Range(0, aroundTargets.Length);
        aroundTarget = aroundTargets[randomTarget];
        AroundTargetInfoExtension.CameraPosition(aroundTarget);
        cameraParent.position = aroundTarget.cameraParentPosition.position;
        cameraPivot.position = aroundTarget.cameraPosition;
        // Coroutines here are started and stopped by name string, so the strings must match the
        // method names exactly.
        StartCoroutine("CameraRotate");
        cancelRotate.RestartInvoke();
    }
    public void StopAround() {
        StartShowChangeCameraPosition.main.PlayChangeEffect();
    }
    //攝影機結束，觀看球繞目標物180度效果結束後，開啟讓它到達定點的攝影機
    public void ChangeCameraPosition() {
        startShow.SetActive(true);
        StopCoroutine("CameraRotate");
        // Re-centres the pivot on cameraParent, undoing the orbit offset, before cameraParent
        // moves onto the new path.
        cameraPivot.localPosition = Vector3.zero;
        cameraPivot.localEulerAngles = Vector3.zero;
        // Asks Helper.GetRandoms for Length-1 indices in 0 to Length with randomTarget passed in,
        // then picks one of them as the path target.
        var otherTargets = Helper.GetRandoms(aroundTargets.Length - 1, 0, aroundTargets.Length, randomTarget);
        pathTarget = aroundTargets[otherTargets[Random.Range(0, otherTargets.Length)]];
        movePathTransform = pathTarget.tweenPath.movePath.transform;
        cameraLookAtPath = pathTarget.tweenPath.lookAtPath.transform;
        // Zeroing the local position and rotation after reparenting puts the camera exactly on the
        // moving path transform, so it rides the tween.
        cameraParent.SetParent(movePathTransform);
        cameraParent.localPosition = Vector3.zero;
        cameraParent.localEulerAngles = Vector3.zero;
    }

    //觀察看
    public void StartDoPath() {
        StartCoroutine("CameraLookAtTarget");
        pathTarget.tweenPath.lookAtPath.DOPlay();
        pathTarget.tweenPath.movePath.DOPlay();
    }

    public void DoPathComplete() {
        // Until this runs, calls to CheckCanPlay from the animation do nothing.
        canPlay = true;
        StopCoroutine("CameraLookAtTarget");
        // From here the camera parent itself, not the path transform, is turned toward
        // doPathOverCameraLookAtTransform.
        StartCoroutine("CameraLookAtDoPathOverTarget");
    }
    public void CheckCanPlay() {
        if(canPlay) {
            SoundManager.main.SoundVolumeLerp(AudioSourceVolumeChangeType.GameStartShowChaos, StartShowAudio.main.chaosSound, 1, 0.01f);
            startShowAnimator.SetTrigger("Play");
            startShowBall.SetActive(true);
            ballShadow.SetActive(true);
            invisibleObj.ToList().ForEach(value => {
                value.SetActive(true);
            });
        }
    }

    private IEnumerator CameraLookAtTarget() {
        while(true) {
            if(!isPause) {
                lookAtDirection = (cameraLookAtPath.position - movePathTransform.position).normalized;
                // Quaternion.Lerp clamps t to 1: at 60 fps t is about 0.5, closing half the
                // remaining angle each frame, while at 30 fps or slower the rotation snaps
                // straight to the target.
                movePathTransform.rotation = Quaternion.Lerp(movePathTransform.rotation, Quaternion.LookRotation(lookAtDirection), Time.deltaTime * 30);
            }
            yield return new WaitForEndOfFrame();
        }
    }


    private IEnumerator CameraRotate() {
        while(true) {
            if(!isPause) {
                // Each step turns the pivot 1.2 degrees about a vertical axis through
                // cameraParent, then LookAt re-aims it at the target; steps are spaced
                // GameGrobal.deltaTime seconds apart instead of once per frame.
                cameraPivot.RotateAround(cameraParent.position, -Vector3.up * 1.2f * Time.deltaTime * timeScale, 1.2f);
                cameraPivot.LookAt(aroundTarget.lookAtTarget);
            }
            yield return new WaitForSeconds(GameGrobal.deltaTime);
        }
    }
    IEnumerator CameraLookAtDoPathOverTarget() {
        while(true) {
            if(!isPause) {
                lookAtDirection = (doPathOverCameraLookAtTransform.position - cameraParent.position).normalized;
                cameraParent.rotation = Quaternion.Lerp(cameraParent.rotation, Quaternion.LookRotation(lookAtDirection), Time.deltaTime * 30);
            }
            yield return new WaitForEndOfFrame();
        }
    }
    public void Pause(bool pause) {
        isPause = pause;
    }
    public void Interrupt() {
        Skip();
    }

    public void SetTimeScale(float timeScale) {
        this.timeScale = timeScale;
    }

    public void ShowOver() {
        SoundManager.main.SoundVolumeLerp(AudioSourceVolumeChangeType.GameStartShowBGM, StartShowAudio.main.showBGM, 0, 0.3f);
        SoundManager.main.SoundVolumeLerp(AudioSourceVolumeChangeType.GameStartShowChaos, StartShowAudio.main.chaosSound, 0, 0.3f);
        StopCoroutine("CameraLookAtDoPathOverTarget");
        StopCoroutine("CameraRotate");
        // The camera rig goes under FollowBall's parent with zero local offset before
        // GameCamera.CameraFollowBall takes over.
        cameraParent.SetParent(FollowBall.main.transform.parent);
        cameraParent.localPosition = Vector3.zero;
        cameraParent.localEulerAngles = Vector3.zero;
        showCanvas.SetActive(false);
        gameCanvas.SetActive(true);
        xray.enabled = true;
        startShow.SetActive(false);
        SoundManager.main.ChangeBGM(BGMType.BATTLE, 2);
        GameManager.main.ballInformation.gameObject.SetActive(true);
        GameManager.main.ballProjector.gameObject.SetActive(true);
        GameManager.main.ballInformation.TailingVisible();
        GameCamera.main.CameraFollowBall();
        GameManager.main.StartLoadGameResource();
        GameEnemy.main.Create();
        // Set last; the settings click sound and StartShowAudio's focus pausing both check this
        // flag.
        GameManager.main.startShowOver = true;
    }

    //跳過影片
    public void Skip() {
        // pathTarget stays null if Skip happens during the orbit, before ChangeCameraPosition has
        // run; killing the tweens stops them from moving the camera after the handover.
        if(pathTarget != null) {
            pathTarget.tweenPath.movePath.DOKill();
            pathTarget.tweenPath.lookAtPath.DOKill();
        }
        // Cancelling here keeps StopAround from starting the transition effect once the show is
        // already over.
        cancelRotate.CancelInvoke(false);
        ShowOver();
    }
}
