/*
 * Picks which saved skills appear on the skill buttons, runs their cooldowns and carries out the
 * equipped ball skill. Start gathers every skill type with a nonzero saved level, and a delayed
 * Cooling call then puts random choices from that list onto the buttons. StartCooling, which skill
 * effects call when they finish, can schedule a new pick and then starts every button's cooldown
 * after the given wait. ActiveBallSkill dispatches on the equipped ball skin, and each Active
 * method triggers one effect through a skill manager or a pool spawn.
 */
using PathologicalGames;
using System.Collections.Generic;
using UnityEngine;

public class BallSkillManager : Singleton<BallSkillManager>
{
    public List<BallSkillButton> ballSkillsScript = new List<BallSkillButton>();
    public List<BallSkillInfo> ballSkillInfoList = new List<BallSkillInfo>(); // for save all skill info(sprite, event) in inspector

    /// <summary>
    /// Indices into skillsLevel whose saved level is nonzero, cast to SkillType; Cooling draws from
    /// this list.
    /// </summary>
    List<SkillType> activeSkills = new List<SkillType>();

    int[] randomSkills;
    DoInvoke coolingInvoke;
    DoInvoke buttonStartCooling;
    SpawnPool sp;

    /// <summary>
    /// Guard so that only one Cooling call is scheduled at a time; StartCooling(true) clears it
    /// before scheduling another.
    /// </summary>
    bool _isCreateTime = false;

    void Start()
    {
        sp = Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.BallSkillEffectPool);

        for (int i = 0; i < Singleton<GameSave>.main.skillsLevel.Length; i++)
        {
            // Example: saved levels {0, 2, 0, 1} give activeSkills {(SkillType)1, (SkillType)3}.
            if (!Singleton<GameSave>.main.skillsLevel[i].Equals(0))
            {
                activeSkills.Add((SkillType)i);
            }
        }
        CreateSkill(0f);
    }

    void CreateSkill(float waitTime)
    {
        if (_isCreateTime)
            return;
        _isCreateTime = true;

        coolingInvoke = new DoInvoke(this, "Cooling", waitTime, true);
    }

    void Cooling()
    {
        // Draws indices below activeSkills.Count, and button i gets the skill at the i-th drawn
        // index, so ballSkillsScript needs at least as many entries as values returned.
        randomSkills = Helper.GetRandoms(2, 0, activeSkills.Count);

        for (int i = 0; i < randomSkills.Length; i++)
        {
            // A type with no inspector entry yields an empty BallSkillInfo, so the button gets a
            // null sprite and event; OnClick skips a null event.
            BallSkillInfo skillInfo = GetBallSkillInfoByType(activeSkills[randomSkills[i]]);
            ballSkillsScript[i].Init(skillInfo.ballSkillSprite, skillInfo.activeBallSkillCall);
        }
    }

    public void StartCooling(bool needCreate, float waitTime = 0)
    {
        // Nothing is rescheduled once the quest is complete; BallSkillButton.StartCooling checks
        // the same condition.
        if (Singleton<GameManager>.main.IsQuestComplete())
            return;

        if (needCreate)
        {
            _isCreateTime = false;
            CreateSkill(waitTime);
        }

        // Button cooldowns start after the same wait as the new pick; for example, FreezeItem
        // passes freezeTime, which delays both.
        buttonStartCooling = new DoInvoke(this, "ButtonStartCooling", waitTime, true);
    }

    void ButtonStartCooling()
    {
        for (int i = 0; i < ballSkillsScript.Count; i++)
        {
            ballSkillsScript[i].StartCooling();
        }
    }

	public void ResetCooling()
	{
		for(int i = 0; i < ballSkillsScript.Count; i ++)
		{
			// BallSkillButton.ResetCooling also clears this flag.
			ballSkillsScript[i].buttonUseable = false;
			ballSkillsScript[i].ResetCooling();
		}
	}

    public void ActiveBallSkill()
    {
		// The equipped skin index is cast to BallSkillType. Normal, Missile, Sword, Whirlwind,
		// MultipleTornado and BlackHole do nothing here, while MultipleBallTornado goes to
		// ActiveMultipleTornado and Gravitation goes to ActiveBlackHole.
		switch ((BallSkillType)Singleton<GameSave>.main.ballSkinEquipped)
		{
			case BallSkillType.Normal:
				break;
			case BallSkillType.Freeze:
				ActiveFreeze();
				break;
			case BallSkillType.Missile:
				break;
			case BallSkillType.Sword:
				break;
			case BallSkillType.Whirlwind:
				break;
            case BallSkillType.MultipleTornado:
                break;
			case BallSkillType.Thorns:
                ActiveThorn();
				break;
			case BallSkillType.Executioner:
                ActiveRandomKill();
                break;
			case BallSkillType.Avoidance:
                ActiveRejection();
				break;
            case BallSkillType.Ice:
                ActiveIceBullet();
                break;
            case BallSkillType.BlackHole:
                break;
            case BallSkillType.Venom:
                ActiveVirus();
                break;
            case BallSkillType.Trail:
                ActiveTrail();
                break;
            case BallSkillType.Tornado:
                ActiveTornado();
                break;
            case BallSkillType.Dizziness:
                ActiveDizziness();
                break;
            case BallSkillType.Thunderbolt:
                ActiveThunder();
                break;
            case BallSkillType.Police:
                ActivePolice();
                break;
            case BallSkillType.Liveness:
                ActiveHealth();
                break;
            case BallSkillType.Aggression:
                ActiveRudeDash();
                break;
            case BallSkillType.MultipleBallTornado:
                ActiveMultipleTornado();
                break;
            case BallSkillType.Gravitation:
                ActiveBlackHole();
                break;
            default:
                break;
        }
    }

    public void ActiveBoom()
    {
        // Spawned on the ground under the ball, turned 180 degrees about the vertical axis.
        sp.Spawn ("Boom", Singleton<GameManager>.main.ballInformation.GetGroundPosition(), 
            Quaternion.Euler (new Vector3(0,180,0)));
    }

    public void ActiveFreeze()
    {
        // The prefab name is the enum member name plus a suffix, giving "FreezeItem".
        sp.Spawn(TreasureType.Freeze + "Item",
            Singleton<GameManager>.main.ballInformation.GetGroundPosition(), Quaternion.identity);
    }

    public void ActiveIceRain()
    {
        Singleton<IceRainManager>.main.Create ();
    }

	public void ActiveInvincible()
	{
		Singleton<GameManager>.main.ballInformation.ballEffect.Invincible();
	}

    public void ActiveMissle()
    {
        Singleton<MissileManager>.main.LaunchMissile ();
    }
    
    public void ActiveSword()
    {
        Singleton<SwordManager>.main.NewSword ();
    }

    public void ActiveTornado()
    {
        Singleton<TornadoManager>.main.LaunchTornado ();
    }

    public void ActiveMultipleTornado()
    {
        Singleton<MultipleTornadoManager>.main.LaunchTornado();
    }

    public void ActiveBlackHole()
    {
        Singleton<BlackHoleManager>.main.LaunchBlackHole();
    }

    public void ActiveTrail()
    {
        Singleton<TrailManager>.main.LaunchTrail();
    }

    public void ActiveDizziness()
    {
        Singleton<DizzinessManager>.main.LaunchDizziness();
    }

    public void ActiveThunder()
    {
        Singleton<ThunderManager>.main.LaunchThunder();
    }

    public void ActiveRejection()
    {
        Singleton<RejectionManager>.main.LaunchRejection();
    }

    public void ActiveHealth()
    {
        Singleton<HealthManager>.main.LaunchHealth();
    }

    public void ActiveVirus()
    {
        Singleton<VirusManager>.main.LaunchVirus();
    }

    public void ActiveRandomKill()
    {
        Singleton<RandomkillManager>.main.LaunchRandomKill();
    }

    public void ActiveThorn()
    {
        // The thorn spawns at the ball itself rather than at its ground point, and its attack
        // starts at once.
        Transform newThorn = sp.Spawn ("Thorn", Singleton<GameManager>.main.ballInformation.GetPosition(), Quaternion.identity);
        Thorn thorn = newThorn.GetComponent<Thorn> ();
        thorn.AttackTime ();
    }

    public void ActiveIceBullet()
    {
        Singleton<IceBulletManager>.main.LaunchIceBullet();
    }

    public void ActivePolice()
    {
        Singleton<PoliceManager>.main.LaunchPolice();
    }

    public void ActiveRudeDash()
    {
        Singleton<RudeDashManager>.main.LaunchRudeDash();
    }

    public void ActiveFrozon()
    {
        BallInformation ball = Singleton<GameManager>.main.ballInformation;
        // Faces the direction the ball is moving.
        sp.Spawn("Forzen Item", ball.GetPosition(), Quaternion.LookRotation(ball.ballMove.GetFaceDirection()));
    }

    /// <summary>
    /// Linear search that returns the first entry whose type matches, or a fresh BallSkillInfo with
    /// default fields when none does.
    /// </summary>
    public BallSkillInfo GetBallSkillInfoByType(SkillType type)
    {
        BallSkillInfo skillInfo = new BallSkillInfo();
        for(int i = 0; i < ballSkillInfoList.Count; i++)
        {
            if(ballSkillInfoList[i].skillType.Equals(type))
            {
                skillInfo = ballSkillInfoList[i];
                break;
            }
        }
        return skillInfo;
    }

    public void Pause(bool pause)
    {
        // Both scheduled calls are paused together, so the pick and the button start keep their
        // relative timing.
        coolingInvoke.Pause(pause);
        buttonStartCooling.Pause(pause);
    }

    public void Interrupt()
    {
        // Cancels any pending pick and button start; button tips are stopped separately by
        // CancelCoolingOverEffect.
        coolingInvoke.CancelInvoke(false);
        buttonStartCooling.CancelInvoke(false);
    }

    public void CancelCoolingOverEffect()
    {
        foreach (BallSkillButton button in ballSkillsScript)
            button.CancelCoolingOverEffect();
    }
}
