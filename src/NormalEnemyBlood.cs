/*
 * Health handling for a normal enemy. SetBlood clamps health between zero and the maximum. When
 * damage brings health to zero, it either plays a death effect chosen by death type and despawns
 * the enemy, or hands the enemy to the effect script to fly toward a point. Dead enemies and
 * enemies caught in a black hole ignore all changes.
 */
using UnityEngine;
using UnityEngine.Events;

public class NormalEnemyBlood : EnemyBlood
{
    /// <summary>
    /// Each list has one entry; PlaySound picks a random entry, so each list always plays its
    /// single sound.
    /// </summary>
    private string[] diedNormalSound = new string[] { "normal enemy normal died" };
    private string[] diedFreezeSound = new string[] { "freezeOver" };
    private string[] diedSwordSound = new string[] { "normal enemy sword died" };

    public override void Died()
    {

    }

    public override void SetBlood(int value)
    {
        SetBlood(value, NormalEnemyDiedType.None, 1);
    }

    public void SetBlood(int value, NormalEnemyDiedType type, int times = 1)
    {
        if (info.IsDied() || info.ContainsState(NormalEnemyState.BlackHoleFly) || info.ContainsState(NormalEnemyState.BlackHoleInset))
        {
            return;
        }
        // For example, 30 health with a value of -50 clamps to 0 and triggers death, while 30 with
        // -10 leaves 20.
        currentBlood = Mathf.Clamp(currentBlood + value, 0, maxiBlood);
        // Mathf.Sign returns 1 for zero, so a zero change takes the logging branch and cannot
        // kill; death needs a negative value.
        if (Mathf.Sign(value) >= 0)
        {
            Debug.Log("加血");
        }
        else if (currentBlood <= 0)
        {
            EnemyDied(type, times);
        }
    }

    public void SetBlood(int value, Vector3 diedFlyTargetPosition)
    {
        if (info.IsDied() || info.ContainsState(NormalEnemyState.BlackHoleFly) || info.ContainsState(NormalEnemyState.BlackHoleInset))
        {
            return;
        }
        currentBlood = Mathf.Clamp(currentBlood + value, 0, maxiBlood);
        if (Mathf.Sign(value) >= 0)
        {
            Debug.Log("加血");
        }
        else if (currentBlood <= 0)
        {
            // This overload does not despawn here; the effect script's Fly takes over the death.
            EnemyDied(diedFlyTargetPosition);
        }
    }

    public void EnemyDied(NormalEnemyDiedType diedType, int times = 1)
    {
        // Type None skips the particle and the sound and only despawns the enemy.
        if (!diedType.Equals(NormalEnemyDiedType.None))
        {
            // The particle name is built from the enum name, so each non-None type needs a pooled
            // prefab with the matching name.
            string particleName = string.Format("NormalEnemy Died {0} Paritcle", diedType.ToString());
            Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.ParticlePool).Despawn(Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.ParticlePool).Spawn(particleName, transform.position, Quaternion.identity), 3);
            switch (diedType)
            {
                case NormalEnemyDiedType.Normal:
                    PlaySound(diedNormalSound, 0.06f);
                    break;
                case NormalEnemyDiedType.Boom:
                    PlaySound(diedNormalSound, 0.06f);
                    break;
                case NormalEnemyDiedType.Freeze:
                    PlaySound(diedFreezeSound, 0.06f);
                    break;
                case NormalEnemyDiedType.IceRain:
                    PlaySound(diedNormalSound, 0.03f);
                    break;
                case NormalEnemyDiedType.Sword:
                    PlaySound(diedSwordSound, 0.03f);
                    break;
                case NormalEnemyDiedType.Virus:
                    PlaySound(diedNormalSound, 0.06f);
                    break;
                case NormalEnemyDiedType.Rejection:
                    PlaySound(diedNormalSound, 0.06f);
                    break;
                default:
                    break;
            }
        }
        // times is passed to DespawnSelf unchanged; the freeze kill in NormalEnemyBody passes 2.
        info.DespawnSelf(times);
    }

    public void EnemyDied(Vector3 targetPosition)
    {
        ((NormalEnemyEffect)info.EffectScript()).Fly(targetPosition);
    }

    private void PlaySound(string[] list, float intervale)
    {
        Singleton<SoundManager>.main.PlaySound(list[Random.Range(0, list.Length)], intervale);
    }
}
