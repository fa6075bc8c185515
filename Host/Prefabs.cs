// The prefabs the battle asks for by name: ball skins and enemies (Resources and bundles), the pools' prefabs, and the
// sprites, sounds and materials loaded by name. Each carries the components its scripts need and the clip events its
// animations would send.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Gives the partial declared in Program.cs its body; Scenes.RegisterAll calls it before
        /// the login, main and battle registrations, and Program.Start calls RegisterAll before
        /// loading "Login", so every name below exists before any scene asks for it.
        /// </summary>
        static partial void RegisterPrefabs()
        {
            RegisterAssets();
            RegisterBalls();
            RegisterEnemies();
            RegisterEffects();
            RegisterItems();
            RegisterSkills();
            RegisterUIEffects();
        }

        // A prefab that a pool spawns by name.
        private static GameObject Pooled(string name, Action<GameObject> build, params Type[] components)
        {
            // A RectTransform among the components sends the whole list and the build step to
            // Kit.UiPrefab. Otherwise the lambda adds each listed component first and runs build
            // after, so a build step can fetch them with GetComponent, as "Gold" does with
            // SceneTreasure. With no components, as for "Fox Hole Tip", IndexOf gives -1 and the
            // prefab gets nothing added.
            GameObject prefab = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? Kit.UiPrefab(name, build, components) : Kit.Prefab(name, go =>
            {
                foreach (Type c in components)
                {
                    go.AddComponent(c);
                }
                build?.Invoke(go);
            });
            // The pool finds the prefab by the string it was built under, so a spawner's name must
            // match the first argument exactly, spelling and spaces included.
            SpawnPool.RegisterPrefab(name, prefab.transform);
            return prefab;
        }

        /// <summary>
        /// Adds a collider of the given kind and makes it a trigger or a solid one. Returning it
        /// lets a caller set a size in the same statement, as in Collider&lt;SphereCollider&gt;(go,
        /// true).radius = 8f.
        /// </summary>
        private static T Collider<T>(GameObject go, bool trigger) where T : Collider
        {
            T c = go.AddComponent<T>();
            c.isTrigger = trigger;
            return c;
        }

        /// <summary>
        /// Kinematic bodies are moved by scripts or agents, not by forces. The non-kinematic ones
        /// below (the ball, the bullets, IceRainItem) are moved by physics, and gravity pulls only
        /// those built with gravity true.
        /// </summary>
        private static Rigidbody Body(GameObject go, bool kinematic, bool gravity)
        {
            Rigidbody rb = go.AddComponent<Rigidbody>();
            rb.isKinematic = kinematic;
            rb.useGravity = gravity;
            return rb;
        }

        // ---------------------------------------------------------------- sprites, sounds, materials

        private static void RegisterAssets()
        {
            // Helper.SpriteLoader loads textures by these names.
            for (int i = 0; i < Enum.GetValues(typeof(BALL_SKINS)).Length; i++)
            {
                // Names come from the index, not the member name: with three BALL_SKINS members
                // this registers UI_BALL_0, UI_BALL_1 and UI_BALL_2.
                Texture("Ball/UI_BALL_" + i);
            }
            for (int i = 0; i < Enum.GetValues(typeof(ANIMAL_SKINS)).Length; i++)
            {
                Texture("Animal/UI_ANIMAL_" + i);
            }
            for (int i = 0; i < Enum.GetValues(typeof(SkillType)).Length; i++)
            {
                Texture("Skill/UI_SKILL_" + i);
            }
            foreach (string e in Enum.GetNames(typeof(EnemyType)))
            {
                // Here the member names are used, so EnemyType.Pig gives
                // "AnimalHead/UI_ANIMALHEAD_Pig".
                Texture("AnimalHead/UI_ANIMALHEAD_" + e);
            }
            // One more head, outside the EnemyType set.
            Texture("AnimalHead/UI_ANIMALHEAD_DefaultICON");
            // A fixed count, UI_PROP_0 to UI_PROP_15, tied to no enum.
            for (int i = 0; i < 16; i++)
            {
                Texture("Prop/UI_PROP_" + i);
            }
            foreach (int q in Enum.GetValues(typeof(RARITY)))
            {
                // Each RARITY member's numeric value forms the name, not its position or its name:
                // a member with value 2 gives "UI_IM_Card2". The foreach unboxes each value to
                // int.
                Texture("UI_IM_Card" + q);
            }
            // Materials are registered under a bare name, with no folder.
            EngineHost.RegisterAsset("banana", Kit.BlankMaterial("banana"));
            EngineHost.RegisterAsset("snow", Kit.BlankMaterial("snow"));

            string[] sounds =
            {
                "ball get blood", "ball get coin", "big missile disapear", "big missile hit ground", "big missile launch",
                "big missile start fire", "boom explosion", "combo display score", "freezeOver", "freezePre", "freezeStart",
                "game quest complete", "monkey died", "monkey jump on ground", "normal enemy normal died", "normal enemy sword died",
                "normal enemy fly died 1", "normal enemy fly died 2", "normal enemy fly died 3", "normal enemy fly died 4",
                "normal enemy fly died 5", "get high score1", "get high score2", "get high score3", "get high score4", "get high score5",
            };
            // Each listed sound becomes a one-second clip registered under its exact text, spaces
            // included, so a lookup must use the same spelling.
            foreach (string s in sounds)
            {
                EngineHost.RegisterAsset(s, Kit.BlankClip(s, 1f));
            }
            // Every PlaySoundType member name gets a 0.3-second clip, registered after the list
            // above.
            foreach (string s in Enum.GetNames(typeof(PlaySoundType)))
            {
                EngineHost.RegisterAsset(s, Kit.BlankClip(s, 0.3f));
            }
        }

        /// <summary>
        /// Builds a 4×4 texture, names it after the last path segment and registers it under the
        /// full path. "Ball/UI_BALL_0" is named "UI_BALL_0". For "UI_IM_Card1", which has no slash,
        /// LastIndexOf gives -1, so Substring(0) keeps the whole string.
        /// </summary>
        private static void Texture(string path)
        {
            Texture2D t = new Texture2D(4, 4);
            t.name = path.Substring(path.LastIndexOf('/') + 1);
            EngineHost.RegisterAsset(path, t);
        }

        // ---------------------------------------------------------------- the ball

        private static void RegisterBalls()
        {
            // One prefab per ball skin, reachable under both "Skin/Ball/Ball_<skin>" and
            // "Ball_<skin>".
            foreach (BALL_SKINS skin in Enum.GetValues(typeof(BALL_SKINS)))
            {
                string name = "Ball_" + skin;
                GameObject ball = Kit.Prefab(name, go =>
                {
                    go.tag = "Snow Ball";
                    // A dynamic body with gravity and a solid sphere of radius 1, so the ball
                    // moves and collides under physics.
                    Rigidbody rb = Body(go, false, true);
                    rb.mass = 1f;
                    SphereCollider sc = Collider<SphereCollider>(go, false);
                    sc.radius = 1f;
                    // These must go on before AddBallParts, which adds a type only when none is
                    // found. Added afterwards, the hedgehog would carry a plain BallMove as well
                    // as its own.
                    if (skin == BALL_SKINS.HEDGEHOG)
                    {
                        // The hedgehog's skill dashes: its ball moves with the dashing kind of BallMove, and RudeDash ends the dash.
                        go.AddComponent<BallMoveHedgehog>();
                        go.AddComponent<RudeDash>();
                    }
                    AddBallParts(go);
                    // The magnet's trigger sphere has radius 3, three times the ball's radius of
                    // 1, so it reaches 2 units past the ball's surface.
                    GameObject magnet = Kit.Make("Magnet", go.transform, typeof(SphereCollider));
                    magnet.tag = "Ball Magnet";
                    SphereCollider mc = magnet.GetComponent<SphereCollider>();
                    mc.isTrigger = true;
                    mc.radius = 3f;
                });
                EngineHost.RegisterAsset("Skin/Ball/" + name, ball);
                EngineHost.RegisterAsset(name, ball);
            }
        }

        // The ball's scripts: BallInformation and the parts it reaches (a skin's own kind of BallMove stays).
        private static void AddBallParts(GameObject go)
        {
            // GetComponent(t) also matches components of types derived from t, so one of a derived
            // kind counts as present and nothing is doubled.
            foreach (Type t in new[] { typeof(BallInformation), typeof(BallMove), typeof(BallEffect) })
            {
                if (go.GetComponent(t) == null)
                {
                    go.AddComponent(t);
                }
            }
        }

        // ---------------------------------------------------------------- enemies

        private static void RegisterEnemies()
        {
            // Every skin and type pair gets a prefab. A Pig in a skin S is "Pig_S", registered
            // also under "Skin/Enemy/S/Pig_S".
            foreach (ANIMAL_SKINS skin in Enum.GetValues(typeof(ANIMAL_SKINS)))
            {
                foreach (EnemyType type in Enum.GetValues(typeof(EnemyType)))
                {
                    string name = type + "_" + skin;
                    // The foreach variable is fresh on each pass, so each lambda keeps its own
                    // type.
                    GameObject enemy = Kit.Prefab(name, go => Enemy(go, type));
                    EngineHost.RegisterAsset("Skin/Enemy/" + skin + "/" + name, enemy);
                    EngineHost.RegisterAsset(name, enemy);
                }
            }
        }

        private static void Enemy(GameObject go, EnemyType type)
        {
            // Only these two types are bosses; every other type takes the normal path below.
            bool boss = type == EnemyType.Elephant || type == EnemyType.Monkey;
            go.tag = boss ? "Boss" : "Normal_Enemy";
            go.AddComponent<Animator>();
            // This speed of 5 is the walk that the elephant's dashSpeed of 15 is set against.
            NavMeshAgent agent = go.AddComponent<NavMeshAgent>();
            agent.speed = 5f;
            // Kinematic and without gravity, so the agent moves it, not physics.
            Body(go, true, false);
            // The body is a trigger: touching the ball is handled by the body's OnTriggerStay rules (a boss's hurts the ball,
            // a normal enemy's kills it); a boss's is narrow enough that its melee reach (3) meets the ball first.
            CapsuleCollider cc = Collider<CapsuleCollider>(go, true);
            cc.radius = boss ? 1.5f : 0.8f;
            cc.height = boss ? 5f : 2f;
            // The centre sits at half the height so the capsule stands on the origin. A boss's
            // spans 0 to 5 with its centre at 2.5; a normal enemy's spans 0 to 2 with its centre
            // at 1.
            cc.center = new Vector3(0f, cc.height / 2f, 0f);
            // Made before the branch because both paths look this child up by the name "Body";
            // renaming it here breaks those Find calls.
            Kit.Make("Body", go.transform, typeof(SkinnedMeshRenderer));

            if (boss)
            {
                Boss(go, type);
                return;
            }

            // Defaults for every normal enemy; the switch swaps only the slots a type changes. A
            // Pig ends with NormalEnemyInformation, PigMove, PigBody and NormalEnemyLocation,
            // while a Deer changes only its move. A type missing from the switch keeps all four
            // defaults.
            Type info = typeof(NormalEnemyInformation), move = typeof(NormalEnemyMove), body = typeof(NormalEnemyBody), location = typeof(NormalEnemyLocation);
            switch (type)
            {
                case EnemyType.Chicken: move = typeof(ChickenMove); break;
                case EnemyType.Penguin: move = typeof(PenguinMove); break;
                case EnemyType.fox: info = typeof(FoxInformation); move = typeof(FoxMove); break;
                case EnemyType.Pig: move = typeof(PigMove); body = typeof(PigBody); break;
                case EnemyType.Deer: move = typeof(DeerMove); break;
                case EnemyType.Bigbear: info = typeof(BigBearInformation); move = typeof(BigBearMove); break;
                case EnemyType.bear: info = typeof(BearInformation); move = typeof(BearMove); body = typeof(BearBody); location = typeof(BearLocation); break;
                case EnemyType.LittleChicken: move = typeof(LittleChickenMove); break;
            }
            // Three scripts are the same for every normal enemy; the other four come from the
            // choices above.
            go.AddComponent(info);
            go.AddComponent<NormalEnemyAnimation>();
            go.AddComponent<NormalEnemyBlood>();
            go.AddComponent(body);
            go.AddComponent<NormalEnemyEffect>();
            go.AddComponent(location);
            go.AddComponent(move);
            // Looked up by the shared type EnemyBody, so it finds whichever body class went into
            // the body slot; GetComponent returns the first match.
            go.GetComponent<EnemyBody>().bodyMesh = go.transform.Find("Body").GetComponent<SkinnedMeshRenderer>();
            if (type == EnemyType.bear || type == EnemyType.Bigbear)
            {
                // The bears hide their body while inside their ice cube.
                go.transform.Find("Body").gameObject.AddComponent<HideRenderer>();
            }
            NormalEnemyEffect effect = go.GetComponent<NormalEnemyEffect>();
            // A bump rising from 0 to 1 at the half-way point and back to 0 at the end.
            effect.dizziCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));

            // Runs after the components exist, because each case reads the move script its type
            // was given above; ChickenMove, for one, is present only on chickens.
            switch (type)
            {
                case EnemyType.Chicken:
                    go.GetComponent<ChickenMove>().layEggsInterval = 6f;
                    break;
                case EnemyType.Penguin:
                    go.GetComponent<PenguinMove>().roundRange = 8f;
                    break;
                case EnemyType.bear:
                    // The throw: the ball is hit half-way, the clip ends a second later.
                    Animator.RegisterEvents(go, "AttackTrigger", (0.5f, "AttackBall"), (1f, "AttackOver"));
                    break;
                case EnemyType.fox:
                    Animator.RegisterEvents(go, "Dig Hole", (0.6f, "DigHole"));
                    break;
            }
        }

        private static void Boss(GameObject go, EnemyType type)
        {
            // Both lists hold nine scripts with the same roles in the same order (information,
            // animation, blood, body, effect, location, move, attack, skill); only the animal
            // differs.
            bool elephant = type == EnemyType.Elephant;
            foreach (Type t in elephant
                ? new[] { typeof(ElephantInformation), typeof(ElephantAnimation), typeof(ElephantBlood), typeof(ElephantBody), typeof(ElephantEffect), typeof(ElephantLocation), typeof(ElephantMove), typeof(ElephantAttack), typeof(ElephantSkill) }
                : new[] { typeof(MonkeyInformation), typeof(MonkeyAnimation), typeof(MonkeyBlood), typeof(MonkeyBody), typeof(MonkeyEffect), typeof(MonkeyLocation), typeof(MonkeyMove), typeof(MonkeyAttack), typeof(MonkeySkill) })
            {
                go.AddComponent(t);
            }
            // The same lookup as for normal enemies; here the EnemyBody it finds is the
            // ElephantBody or the MonkeyBody added above.
            go.GetComponent<EnemyBody>().bodyMesh = go.transform.Find("Body").GetComponent<SkinnedMeshRenderer>();
            // First show: the name comes up at its end.
            Animator.RegisterEvents(go, "Show", (1.5f, "BossShowOver"));
            // Melee: the swing starts, lands (costs the ball blood) and ends.
            Animator.RegisterEvents(go, "Attack", (0.1f, "OnAttackAnimationStart"), (0.3f, "OnAttackAnimationAwake"), (0.6f, "OnAttackCostBloodAnimationOver"), (1f, "OnAttackAnimationOver"));
            // Each pair gives a time into the named clip and the event sent there. The fall ends
            // at 2; the death clip sends its particle event at 1 and ends at 2.
            Animator.RegisterEvents(go, "Falldown", (2f, "FalldownAnimationOver"));
            Animator.RegisterEvents(go, "DiedTrigger", (1f, "DiedParticleEffect"), (2f, "DiedAnimationOver"));
            if (elephant)
            {
                // The trunk shot fires at 0.5 and the clip ends at 2.
                Animator.RegisterEvents(go, "Fire", (0.5f, "Fire"), (2f, "FireOver"));
                // The show: the mammoth breaks out of its snowball, which bursts into the spawn particles.
                Animator.RegisterEvents(go, "Show", (1f, "SetShowballParticle"));
                // The show ball hangs under the elephant with a Snowball child 2 units up and
                // starts inactive, so nothing of it shows until it is turned on.
                ElephantInformation info = go.GetComponent<ElephantInformation>();
                info.bossShowBall = Kit.Make("Boss Show Ball", go.transform);
                Kit.Make("Snowball", info.bossShowBall.transform).transform.localPosition = new Vector3(0f, 2f, 0f);
                info.bossShowBall.SetActive(false);
                // The trunk fires ahead of the elephant; the dash runs at three times the walk.
                ElephantSkill_Fire fire = Kit.Add<ElephantSkill_Fire>("Trunk", go.transform);
                // From the fire position at (0, 2, 2) to the direction target at (0, 2, 6) runs 4
                // units straight along the trunk's forward axis at one height, so the aim is level
                // and ahead.
                fire.firePosition = Kit.Make("Fire Position", fire.transform).transform;
                fire.firePosition.localPosition = new Vector3(0f, 2f, 2f);
                fire.directionTarget = Kit.Make("Fire Direction", fire.transform).transform;
                fire.directionTarget.localPosition = new Vector3(0f, 2f, 6f);
                fire.force = 20f;
                go.GetComponent<ElephantSkill>().fireScript = fire;
                // 15 against the agent speed of 5 set in Enemy.
                info.dashSpeed = 15f;
            }
            else
            {
                // Two banana throws at 0.4 and 0.8, then the clip ends at 1.2.
                Animator.RegisterEvents(go, "Fire Banana", (0.4f, "FireBanana1"), (0.8f, "FireBanana2"), (1.2f, "FireBananaAnimationOver"));
                MonkeySkill skill = go.GetComponent<MonkeySkill>();
                // The two hands mirror each other at x = 1 and x = -1, both 2 units up and 1
                // ahead.
                skill.rightHandFireBananaPosition = Kit.Make("Right Hand", go.transform).transform;
                skill.rightHandFireBananaPosition.localPosition = new Vector3(1f, 2f, 1f);
                skill.leftHandFireBananaPosition = Kit.Make("Left Hand", go.transform).transform;
                skill.leftHandFireBananaPosition.localPosition = new Vector3(-1f, 2f, 1f);
                // The death jump: a leap onto the ball's place, then a ring of bananas from where it lands.
                MonkeySkill_DeathJump jump = Kit.Add<MonkeySkill_DeathJump>("Death Jump", go.transform);
                // Jump height 8 and a wait of 0.5, with a straight-line curve from (0, 0) to (1,
                // 1).
                jump.jumpHeight = 8f;
                jump.jumpWaitTime = 0.5f;
                jump.jumpCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
                // The ring is a child of the jump object, so it moves with it.
                BulletScreen ring = Kit.Add<BulletScreen>("Banana Ring", jump.transform);
                ring.fireMaxiAngle = 360f;
                ring.fireNumb = 8;
                ring.force = 300f;
                ring.distanceForCenter = 1f;
                // Must match the pooled name registered in RegisterSkills, where that prefab
                // carries MonkeySkill_DeathJumpBanana.
                ring.bulletName = "MonkeySkill_DeathJump_Banana";
                // Above the floor, so the bananas fly out over it at the ball's height.
                ring.transform.localPosition = new Vector3(0f, 1f, 0f);
                skill.deathJump = jump;
            }
            // The boss's melee swing, the place its death particles rise from.
            go.GetComponent<BossAttackNormal>().normalAttackParticle = Kit.Make("Attack Particle", go.transform, typeof(ParticleSystem)).transform;
            go.GetComponent<BossAnimation>().deathParticlePosition = Kit.Make("Death Particle Position", go.transform).transform;
        }

        // ---------------------------------------------------------------- effects (EffectPool, ParticlePool, CameraPool)

        private static void RegisterEffects()
        {
            // A kinematic trigger body: it notices overlaps, but physics does not push it.
            Pooled("Bear Ice Cube", go =>
            {
                Body(go, true, false);
                Collider<SphereCollider>(go, true);
            }, typeof(BearIceCube));
            Pooled("Projector Tip", null, typeof(ProjectorTip));
            Pooled("Egg", go =>
            {
                go.tag = "ChickenEgg";
                Collider<SphereCollider>(go, true);
                // Animator is in the component list, so it exists before this build step registers
                // the LayEgg event.
                Animator.RegisterEvents(go, "LayEgg", (1f, "LayEgg"));
            }, typeof(Animator), typeof(Egg));
            // No components and no build step: an empty object the pool can place by name.
            Pooled("Fox Hole Tip", null);
            // Its trails: Init shows one of them at random.
            Pooled("Fly Tailing", go => go.GetComponent<Tailing_EnemyFly>().particle = new[] { Kit.Make("Fly Trail", go.transform, typeof(ParticleSystem)).transform }, typeof(Tailing_EnemyFly));
            Pooled("TimeToScore", go => go.GetComponent<TimeToScoreEffect>().moveNeedTime = 0.5f, typeof(TimeToScoreEffect));
            Pooled("Score Board Front", null, typeof(RectTransform), typeof(ScoreBoardFront));
            Pooled("MiniCamera", null, typeof(Camera), typeof(Xray));

            foreach (string n in Enum.GetNames(typeof(NormalEnemyDiedType)))
            {
                // One particle prefab per NormalEnemyDiedType member, named with the spelling
                // "Paritcle"; a spawner must ask for exactly that name.
                Pooled("NormalEnemy Died " + n + " Paritcle", null, typeof(ParticleSystem));
            }
            foreach (string n in Enum.GetNames(typeof(ItemType)))
            {
                // One per ItemType member, such as "Get Snowflake Particle".
                Pooled("Get " + n + " Particle", null, typeof(ParticleSystem));
            }
            foreach (string n in new[] { "blackholes", "Monkey_Jump", "Virus", "Virus_xiao", "ElephantSpawnFX", "poisomboom" })
            {
                Pooled(n, null, typeof(ParticleSystem));
            }
            // A particle system on the root plus a "Money" child with its own.
            Pooled("Boss Death Money", go => Kit.Make("Money", go.transform, typeof(ParticleSystem)), typeof(ParticleSystem));
            // The root gets no listed components; its only particle system is on the "Particle"
            // child.
            Pooled("Boss Death", go => Kit.Make("Particle", go.transform, typeof(ParticleSystem)));
        }

        // ---------------------------------------------------------------- items (ItemPool)

        private static void RegisterItems()
        {
            // A coin is worth 10 gold; the snowflake heals.
            Pooled("Gold", go =>
            {
                // SceneTreasure is already on the object, because Pooled adds it before this build
                // step runs.
                Collider<SphereCollider>(go, true);
                go.GetComponent<SceneTreasure>().addCoinValue = 10;
            }, typeof(SceneTreasure));
            Pooled("Snowflake", go =>
            {
                Collider<SphereCollider>(go, true);
                go.GetComponent<SceneTreasure>().itemType = ItemType.Snowflake;
            }, typeof(SceneTreasure));
            // GameItemPoint asks for "Treasure 7" … "Treasure 12": one a treasure skill, in TreasureType order.
            foreach (TreasureType type in Enum.GetValues(typeof(TreasureType)))
            {
                // (int)type + 7 maps each TreasureType value to its pooled name: value 0 gives
                // "Treasure 7", value 5 gives "Treasure 12".
                Pooled("Treasure " + ((int)type + 7), go =>
                {
                    Collider<SphereCollider>(go, true);
                    go.GetComponent<SceneTreasure>().itemType = ItemType.Treasure;
                    // type is the foreach variable, fresh on each pass, so each prefab's build
                    // step sets its own treasure kind.
                    go.GetComponent<SceneTreasure>().treasureType = type;
                }, typeof(SceneTreasure), typeof(SceneTreasureMove));
            }
        }

        // ---------------------------------------------------------------- skills (BallSkillEffectPool, BossSkillEffectPool)

        private static void RegisterSkills()
        {
            Pooled("FreezeItem", go =>
            {
                Body(go, true, false);
                Collider<SphereCollider>(go, true).radius = 1f;
                FreezeItem item = go.GetComponent<FreezeItem>();
                // poolType names the ball skills' pool. Its growth is 16 over 1 second, against 12
                // over 0.5 for BoomItem and 15 over 0.5 for Dizziness.
                item.poolType = GamePoolManager.PoolType.BallSkillEffectPool;
                item.sizeUp = 16f;
                item.sizeUpTime = 1f;
            }, typeof(FreezeItem));
            Pooled("Boom", go =>
            {
                // Animator is added here, not through the component list; Boom is already on the
                // object from Pooled.
                go.AddComponent<Animator>();
                Body(go, true, false);
            }, typeof(Boom));
            // The blast: a sphere that grows over the arena after a moment, hurting what it meets, then despawns.
            Pooled("BoomItem", go =>
            {
                Body(go, true, false);
                Collider<SphereCollider>(go, true).radius = 1f;
                BoomItem item = go.GetComponent<BoomItem>();
                item.poolType = GamePoolManager.PoolType.BallSkillEffectPool;
                // A 0.1 wait, then growth of 12 over 0.5.
                item.waitTimeSizeUp = 0.1f;
                item.sizeUp = 12f;
                item.sizeUpTime = 0.5f;
            }, typeof(BoomItem));
            // "Tressure Boom" keeps this spelling as its pooled name; its trigger radius of 8
            // matches the thunder ball's and BigMissile's.
            Pooled("Tressure Boom", go => { Body(go, true, false); Collider<SphereCollider>(go, true).radius = 8f; }, typeof(BallSkillParticleBoom));
            Pooled("BoomTimeTip", null, typeof(RectTransform), typeof(BoomTimeTip));
            // No script: the tag and a trigger sphere of radius 4 are all it carries, so whatever
            // meets it can tell it only by the tag.
            Pooled("Forzen Item", go =>
            {
                go.tag = "Ball Skill Forzon";
                Body(go, true, false);
                Collider<SphereCollider>(go, true).radius = 4f;
            });
            Pooled("Thorn", go =>
            {
                Thorn thorn = go.GetComponent<Thorn>();
                thorn.thornPanel = Kit.Make("Thorn Panel", go.transform).transform;
                // The curve runs from 1.6 at its start to 30 at its end.
                thorn.curve = new AnimationCurve(new Keyframe(0f, 1.6f), new Keyframe(1f, 30f));
                // One spike: flying out, it hurts what it touches.
                GameObject spike = Kit.Prefab("Thorn Spike", one =>
                {
                    one.tag = "Ball Skill Thorn";
                    Body(one, true, false);
                    Collider<SphereCollider>(one, true);
                });
                thorn.thornPre = spike;
            }, typeof(Thorn));
            Pooled("Ice Bullet", go =>
            {
                go.tag = "Ball Skill Ice Bullet";
                // Non-kinematic without gravity: physics moves it, but it does not fall.
                Body(go, false, false);
                Collider<SphereCollider>(go, true);
            }, typeof(IceBullet));
            Pooled("Thunder Check Ball", go =>
            {
                go.tag = "Ball Skill Thunder";
                Body(go, true, false);
                Collider<SphereCollider>(go, true).radius = 8f;
                // The inspector's bolt (Init puts the bolt that reached this ball in its place).
                GameObject bolt = Kit.Make("Thunder", go.transform, typeof(Thunder));
                // Bolt needs the Thunder component, which Kit.Make put on the child. The "Thunder"
                // prefab below keeps the same order, because Pooled adds Thunder before Bolt runs
                // as its build step.
                Bolt(bolt);
                go.GetComponent<ThunderCheckBall>().thunderScript = bolt.GetComponent<Thunder>();
            }, typeof(ThunderCheckBall));
            Pooled("Thunder", Bolt, typeof(Thunder));
            Pooled("Trail", go =>
            {
                go.tag = "Ball Skill Trail";
                Body(go, true, false);
                // A capsule here, where every other skill effect uses a sphere.
                Collider<CapsuleCollider>(go, true).radius = 1f;
            }, typeof(Trail));
            Pooled("Virus Check Ball", go =>
            {
                go.tag = "Ball Skill Virus";
                Body(go, true, false);
                Collider<SphereCollider>(go, true).radius = 1f;
                Virus v = go.GetComponent<Virus>();
                v.poolType = GamePoolManager.PoolType.BallSkillEffectPool;
                // Grows by 6 over 0.5.
                v.sizeUp = 6f;
                v.sizeUpTime = 0.5f;
            }, typeof(Virus));
            foreach (string n in new[] { "Larger", "Frozen", "Snowstorm_boom", "MissileImpact", "Police Fire" })
            {
                // Five particle-only prefabs that share the BallSkillParticle script.
                Pooled(n, null, typeof(BallSkillParticle));
            }
            Pooled("SwordItem", go =>
            {
                Body(go, true, false);
                Collider<SphereCollider>(go, true).radius = 6f;
                SwordItem item = go.GetComponent<SwordItem>();
                item.swordPanel = Kit.Make("Sword Panel", go.transform).transform;
                item.swordPositionPanel = Kit.Make("Sword Position Panel", go.transform).transform;
                item.swordUpPoint = Kit.Make("Sword Up Point", go.transform).transform;
                item.swordUpPoint.localPosition = new Vector3(0f, 2f, 0f);
                // Four slots: each i gets a position under the position panel and a blade under
                // the sword panel, and each blade has its own trigger box and Sword script.
                for (int i = 0; i < 4; i++)
                {
                    Kit.Make("Sword Position " + i, item.swordPositionPanel);
                    GameObject blade = Kit.Make("Sword " + i, item.swordPanel);
                    Collider<BoxCollider>(blade, true);
                    blade.AddComponent<Sword>();
                }
            }, typeof(SwordItem));
            // Dynamic with gravity, so it falls, and its trigger collider lets it pass through
            // what it meets.
            Pooled("IceRainItem", go => { Body(go, false, true); Collider<SphereCollider>(go, true); }, typeof(IceRainItem));
            Pooled("BigMissile", go =>
            {
                Body(go, true, false);
                Collider<SphereCollider>(go, true).radius = 8f;
                go.AddComponent<NavMeshObstacle>();
                go.AddComponent<Missile>();
                // The panel is assigned before the two fire positions are made under it, because
                // both Kit.Make calls read it back.
                go.GetComponent<BigMissile>().firePositionPanel = Kit.Make("Fire Positions", go.transform).transform;
                Kit.Make("Fire Position 0", go.GetComponent<BigMissile>().firePositionPanel);
                Kit.Make("Fire Position 1", go.GetComponent<BigMissile>().firePositionPanel);
                MeshRenderer shell = Kit.Add<MeshRenderer>("Shell", go.transform);
                shell.material = Kit.BlankMaterial("missile");
                // rens holds only the shell's renderer.
                go.GetComponent<BigMissile>().rens = new[] { shell };
                // Standing up, it starts firing.
                Animator.RegisterEvents(go, "Fire", (0.5f, "StartFire"));
            }, typeof(Animator), typeof(BallSkillParticle), typeof(BigMissile));
            // No listed components: the body, the trigger and Missile all come from the build
            // step.
            Pooled("Missile_Bullet", go =>
            {
                Body(go, false, false);
                Collider<SphereCollider>(go, true);
                go.AddComponent<Missile>();
            });
            Pooled("Dizziness", go =>
            {
                go.tag = "Ball Skill Dizziness";
                Body(go, true, false);
                Collider<SphereCollider>(go, true).radius = 1f;
                Dizziness d = go.GetComponent<Dizziness>();
                d.poolType = GamePoolManager.PoolType.BallSkillEffectPool;
                d.sizeUp = 15f;
                d.sizeUpTime = 0.5f;
            }, typeof(Dizziness));
            Pooled("Multiple Tornado", go =>
            {
                go.tag = "Ball Skill MultiTorando";
                Body(go, true, false);
                Collider<SphereCollider>(go, true).radius = 3f;
                // The agent moves the kinematic tornado on the navmesh.
                go.AddComponent<NavMeshAgent>();
            }, typeof(MultipleTornado));
            Pooled("ElephantSkill_FireBullet", go => { Body(go, false, false); Collider<SphereCollider>(go, true); }, typeof(ElephantSkill_FireBullet));
            // A thrown banana curves out over 20 units in 1.5 seconds.
            Pooled("MonkeySkill_Jump_BananaBullet", go =>
            {
                Body(go, false, false);
                Collider<SphereCollider>(go, true);
                MonkeySkill_Attack_BananaBullet banana = go.GetComponent<MonkeySkill_Attack_BananaBullet>();
                // 20 units in 1.5 seconds is about 13.3 units per second on average. The pooled
                // name differs from the script's type name, so a spawner uses the string given
                // here.
                banana.distance = 20f;
                banana.needTime = 1.5f;
            }, typeof(MonkeySkill_Attack_BananaBullet));
            // The name the banana ring's bulletName asks for.
            Pooled("MonkeySkill_DeathJump_Banana", go => { Body(go, false, false); Collider<SphereCollider>(go, true); }, typeof(MonkeySkill_DeathJumpBanana));
            // The landing's shock ring: grows over the ground around the monkey, hurting the ball it meets, then goes back.
            Pooled("MonkeySkill_Jump_RangeDamage", go =>
            {
                Body(go, true, false);
                Collider<SphereCollider>(go, true);
                MonkeySkill_DeathJumpRangeDamage ring = go.GetComponent<MonkeySkill_DeathJumpRangeDamage>();
                // The only prefab here tied to the boss skills' pool; the other growing effects
                // use the ball skills' pool.
                ring.poolType = GamePoolManager.PoolType.BossSkillEffectPool;
                ring.sizeUp = 8f;
                ring.sizeUpTime = 0.5f;
            }, typeof(MonkeySkill_DeathJumpRangeDamage));
        }

        // The bolt: a stretched strip whose material scrolls.
        private static void Bolt(GameObject go)
        {
            // Needs a Thunder component already on go, which both callers ensure. The strip is a
            // child named "Bolt" with a material from Kit.BlankMaterial, and Thunder.thunder
            // points at its transform.
            MeshRenderer strip = Kit.Add<MeshRenderer>("Bolt", go.transform);
            strip.material = Kit.BlankMaterial("thunder");
            go.GetComponent<Thunder>().thunder = strip.transform;
        }

        // ---------------------------------------------------------------- UI effects (UIEffectPool)

        private static void RegisterUIEffects()
        {
            // i starts at 1, giving "Timer Tip_1" to "Timer Tip_5": five UI prefabs with only a
            // RectTransform.
            for (int i = 1; i <= 5; i++)
            {
                Pooled("Timer Tip_" + i, null, typeof(RectTransform));
            }
            Pooled("RoundNumber", go =>
            {
                // moveValue 100 with moveSpeed 400.
                RoundNumber r = go.GetComponent<RoundNumber>();
                r.moveValue = 100f;
                r.moveSpeed = 400f;
            }, typeof(RectTransform), typeof(RoundNumber));
            // Both number prefabs carry only an Image beside the RectTransform.
            Pooled("Combo Get Socre Number", null, typeof(RectTransform), typeof(Image));
            Pooled("ScoreNumber", null, typeof(RectTransform), typeof(Image));
            foreach (string n in new[] { "Coin", "Blood", "Coin2" })
            {
                // Three tips, such as "Game Item Tip Coin2", each with a moveSpeed of 1.
                Pooled("Game Item Tip " + n, go => go.GetComponent<GameGetItemTip>().moveSpeed = 1f, typeof(RectTransform), typeof(GameGetItemTip));
            }
        }
    }
}
