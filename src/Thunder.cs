/*
 * Draws one lightning bolt between two transforms. Init starts the texture animation, stores the
 * endpoints, can spawn a ThunderCheckBall at the target and registers the bolt as a GameManager
 * time event. Each frame, Update stretches, moves and turns the bolt to span from thunderFrom to
 * thunderTarget. Meanwhile IChangeMaterial cycles the texture offset through four steps.
 * InterruptSkill undoes all of this: it stops the drawing and the animation, removes the bolt from
 * ThunderManager and GameManager, and despawns it to BallSkillEffectPool.
 */
using UnityEngine;
using System.Collections;

public class Thunder : MonoBehaviour, DoTimeEvent {
    public Transform thunderFrom;
    public Transform thunderTarget;
    public Transform thunder;
    private Quaternion addtiveQuaternion;
    private Vector3 thunderScale;
    private Transform tran;

    private int indexOffset;                        //用来偏移Material.SetTextureOffset()       
    private Material thunderMaterial;

    private float factor = 0.1f;
    private float timeScale = 1f;
    private bool isPause;
    private bool startThunder;
    private GameObject obj;

    public int thunderTimes;                                   //闪电蔓延次数

    void Awake()
    {
        // LookRotation points local Z from start to end. Adding a 90° turn about Y lays the local
        // X axis, which carries the distance scale, along that line.
        addtiveQuaternion = Quaternion.Euler(new Vector3(0f, 90f, 0f));
        thunderScale = new Vector3(1f, 1f, 0.25f);
        tran = transform;
        thunderMaterial = thunder.GetComponent<Renderer>().materials[0];
        obj = gameObject;
    }

    /// <summary>
    /// 闪电特效
    /// </summary>
    /// <param name="thunderFrom">起点</param>
    /// <param name="thunderTarget">终点</param>
    /// <param name="thunderTimes">闪电蔓延次数</param>
    /// <param name="needCheck">是否需要闪电检测器（闪电扩散球等）</param>
    public void Init(Transform thunderFrom, Transform thunderTarget, int thunderTimes, bool needCheck)
    {
        StartCoroutine("IChangeMaterial");
        // fbTimeScale is read once here and divides the frame delay. At a scale of 2, the texture
        // steps every 0.025 s instead of every 0.05 s.
        timeScale = Singleton<GameManager>.main.fbTimeScale;
        isPause = false;
        this.thunderFrom = thunderFrom;
        this.thunderTarget = thunderTarget;
        startThunder = true;
        this.thunderTimes = thunderTimes;
        // Passing false skips the check ball, so the bolt does not spread the chain any further.
        if (needCheck)      //射后不理（boss）
        {
            ThunderCheck();
        }
        Singleton<GameManager>.main.AddTimeEvent<Thunder>(this);
    }

    /// <summary>
    /// 技能打断
    /// </summary>
    public void InterruptSkill()
    {
        startThunder = false;
        StopCoroutine("IChangeMaterial");
        Singleton<ThunderManager>.main.RemoveThunder(this);
        Singleton<GameManager>.main.RemoveTimeEvent<Thunder>(this);
        Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.BallSkillEffectPool).Despawn(tran);
    }

    /// <summary>
    /// 闪电检测器，闪电扩散球
    /// </summary>
    private void ThunderCheck()
    {
        // The count is reduced before it is handed on, so each hop carries one fewer, e.g. a bolt
        // given 3 passes 2 to its check ball.
        thunderTimes--;
        Transform tempBall = Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.BallSkillEffectPool).Spawn("Thunder Check Ball", thunderTarget.position, Quaternion.identity);
        ThunderCheckBall tempScript = tempBall.GetComponent<ThunderCheckBall>();
        tempScript.Init(this, thunderFrom, thunderTarget, thunderTimes);
    }

    //Update检测Thunder位置和旋转是否正确
    void Update()
    {
        if (startThunder)
        {
            // While the object is inactive, the bolt keeps its last position, rotation and scale.
            if (!obj.activeSelf)        //小球隐藏时
            {
                return;
            }
            // The length scales with the distance, e.g. endpoints 20 units apart give an X scale
            // of 2. The bolt sits at Helper.PointCenter of the two endpoints.
            thunderScale.x = Vector3.Distance(thunderTarget.position, thunderFrom.position) * factor;
            tran.position = Helper.PointCenter(thunderFrom.position, thunderTarget.position);
            thunder.transform.rotation = Quaternion.LookRotation((thunderTarget.position - thunderFrom.position).normalized)
                * addtiveQuaternion;
            thunder.transform.localScale = thunderScale;
        }
    }

    IEnumerator IChangeMaterial()
    {
        while (true)
        {
            // The V offset steps through 0, 0.25, 0.5 and 0.75, then wraps back to 0.
            thunderMaterial.SetTextureOffset("_MainTex", new Vector2(0, indexOffset * 0.25f));
            if(++indexOffset >= 4)
            {
                indexOffset = 0;
            }
            yield return new WaitForSeconds(0.05f / timeScale);
        }
    }

    public void Pause(bool pause)
    {
    }

    public void Interrupt()
    {
    }

    public void SetTimeScale(float timeScale)
    {
    }
}
