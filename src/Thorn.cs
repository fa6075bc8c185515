/*
 * Spawns a ring of thorns around this object, then expands the ring while shrinking the thorns,
 * and finally returns this object to BallSkillEffectPool. AttackTime tops the thornPanel children
 * up to GameGrobal.thornCreateNb and spaces them evenly, starting from a random angle. It then
 * drives SortThorn frame by frame along the animation curve.
 */
using UnityEngine;

public class Thorn : MonoBehaviour {
    public Transform thornPanel;
    public AnimationCurve curve;
    public GameObject thornPre;

    private float thornGapAngel;

    private DoEnumerator thornToTargetEnumerator;
    private float randomAngle;
    private float startRadius = 1.6f;
    private float maxiRadius = 30f;
    private float originalScale = 6f;

    public void AttackTime()
    {
        // Children are reused on later attacks, so only the shortfall is instantiated. A panel
        // that already holds enough children gets none.
        int createNb = GameGrobal.thornCreateNb - thornPanel.childCount;
        if (createNb > 0)
        {
            for (int i = 0; i < createNb; i++)
            {
                GameObject newThorn = Instantiate(thornPre, thornPanel) as GameObject;
                newThorn.transform.position = Vector3.zero;
                newThorn.transform.localScale = Vector3.one * originalScale;
            }
        }

        // With 8 thorns the gap is 45°. The random start angle then falls between 0 and 45°, so
        // the whole ring turns by less than one gap.
        thornGapAngel = 360f / thornPanel.childCount;
        randomAngle = Random.Range(0f, thornGapAngel * 100f) / 100f;
        // Only this first placement turns each thorn to face outward from the centre. Later frames
        // move and scale the thorns but keep that rotation.
        SortThorn(true, startRadius, 0f);

        thornToTargetEnumerator = new DoEnumerator(this, Helper.LerpAnimationCurve(curve, (current, progress) =>
        {
            SortThorn(false, current, progress);
        }), () =>
        {
            Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.BallSkillEffectPool).Despawn(transform);
        });
    }

    private void SortThorn(bool needRotate, float radius, float progress)
    {
        Vector3 pos = Vector3.zero;
        for (int i = 0; i < thornPanel.childCount; i++)
        {
            pos = Helper.GetCircleFun(transform.position,
                radius, 0f, i * thornGapAngel + randomAngle);
            thornPanel.GetChild(i).position = pos;
            // The scale falls as progress grows. At progress 0.25, a thorn's scale is 6 × 0.75 =
            // 4.5, and it reaches 0 at the end.
            thornPanel.GetChild(i).localScale = Vector3.one * originalScale * Mathf.Clamp01(1 - progress);
            if (needRotate)
            {
                thornPanel.GetChild(i).rotation = Quaternion.LookRotation((pos - transform.position).normalized);
            }

        }
    }
}
