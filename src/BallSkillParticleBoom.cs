/*
 * Adds a mini camera to the particle effect. Init stores the camera transform and schedules
 * DespawnCamera three seconds before the particle despawn. DespawnCamera hides the on-screen view,
 * resets the Xray state, unregisters the camera from GameCamera and returns it to the camera pool.
 * Pause and Interrupt also control this second scheduled call.
 */
using UnityEngine;

public class BallSkillParticleBoom : BallSkillParticle
{
    private Transform miniCamera;
    private DoInvoke despawnCameraInvoke;

    public void Init(GamePoolManager.PoolType poolType, float despawnParticleTime, Transform miniCamera)
    {
        base.Init(poolType, despawnParticleTime);
        this.miniCamera = miniCamera;
        // Example: with despawnParticleTime 8, the camera is released at 5 seconds and the
        // particles at 8.
        despawnCameraInvoke = new DoInvoke(this, "DespawnCamera", despawnParticleTime - 3, true);
    }

    private void DespawnCamera()
    {
        Singleton<GameSceneUI>.main.boomMiniCamera.SetActive(false);
        Xray xray = miniCamera.GetComponent<Xray>();
        xray.ResetNormalMaterial();
        xray.ball = null;
        Singleton<GameCamera>.main.RemoveRendererCamera(miniCamera.GetComponent<Camera>());
        Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.CameraPool).Despawn(miniCamera);
    }

    public override void Pause(bool pause)
    {
        base.Pause(pause);
        despawnCameraInvoke.Pause(pause);
    }

    public override void Interrupt()
    {
        base.Interrupt();
        despawnCameraInvoke.CancelInvoke(false);
    }
}
