/*
 * Holds the game's data tables and manages skin asset bundles for as long as the game runs.
 * SetData fills one list per record type from a CSV file with a header row, and GetData returns a
 * list chosen by its element type. Awake first keeps the object across scene loads. It then builds
 * the bundle arrays, a shard-id-to-item index and the per-rarity shard buckets that read that
 * index, and finally checks each round's kill targets against the enemies it spawns. The shard,
 * skin, skill and round-detail lists must therefore be filled before Awake. The bundle coroutines
 * share per-skin state arrays whose slots go from NULL to LOADING to OK, or back to NULL when a
 * download fails.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LumenWorks.Framework.IO.Csv;
using System.IO;

public class Data : Singleton<Data>
{

    #region Dictionaries
    /// <summary>
    /// Enemy table rows, each keyed by the text of its first CSV column; SetData replaces the whole
    /// list.
    /// </summary>
    public List<EnemyInfoDictionary> enemyInfos;
    /// <summary>
    /// Round detail rows whose target and enemy strings CheckRoundInfoDetail validates during
    /// Awake.
    /// </summary>
    public List<RoundDetailingDictionary> roundDetailingInfos;
    public List<RoundInfoDictionary> roundInfos;
    #endregion 

    #region 
    public List<VIPLevelInfo> vipLevelInfo = new List<VIPLevelInfo>();

    #endregion 

    #region Local lists
    /// <summary>
    /// Ball skins, where each entry's shardId is used as an index into shardsIdToSkinIdList and its
    /// type decides whether its shard is bucketed by rarity.
    /// </summary>
    public List<BallSkin> ballSkinsList;
    public List<AnimalSkin> animalSkinsList;
    public List<Shard> shardsList;
    public List<Chest> chestsList;
    public List<Prop> propsList;
    public List<Skill> skillsList;
    public List<HeadIcon> headIcon;
    public List<Quests> quests;
    #endregion

    #region Local Main lists
    /// <summary>
    /// Maps a shard id to the index of its item in ballSkinsList, animalSkinsList or skillsList,
    /// and the shard's type says which list. It is sized to shardsList.Count, so every item's
    /// shardId must be below that count.
    /// </summary>
    public int[] shardsIdToSkinIdList;
    /// <summary>
    /// One bucket per RARITY value, holding the ids of the shards whose item has that quality.
    /// </summary>
    public IntList[] shardsRarityClassification;
    #endregion

    #region Skins revert
    public string bundleData;
    public string[] animalSkinsNameList;
    /// <summary>
    /// Cache version per animal skin, passed to LoadFromCacheOrDownload. A version that differs
    /// from the cached copy makes Unity fetch the bundle again.
    /// </summary>
    public int[] animalSkinsVersionsList;
    /// <summary>
    /// Indexed by (int)ANIMAL_SKINS; a slot holds a usable bundle only while its state is OK.
    /// </summary>
    public AssetBundle[] loadedAnimalSkinsBundles;
    public BUNDLE_STATE[] animalSkinsBundlesStates;
    /// <summary>
    /// Output slot of LoadAnimalSkinFromBundle. Every call overwrites it, so read it right after
    /// that coroutine has finished.
    /// </summary>
    public Object loadedAnimal;
    public string[] ballSkinsNameList;
    public int[] ballSkinsVersionsList;
    /// <summary>
    /// Indexed by (int)BALL_SKINS, with the same rules as the animal bundle array.
    /// </summary>
    public AssetBundle[] loadedBallSkinsBundles;
    public BUNDLE_STATE[] ballSkinsBundlesStates;
    /// <summary>
    /// Output slot of LoadBallSkinFromBundle, overwritten by every call.
    /// </summary>
    public Object loadedBall;
    #endregion

    /// <summary>
    /// Per-enemy tally for one round: how many kills the round target needs and how many its enemy
    /// list creates.
    /// </summary>
    public class CheckData
    {
        public int needKillNb;
        public int createNb;
    }

    public void Awake()
    {
        // Destroy only takes effect after the current frame, so the steps below still run on this
        // instance.
        if (FindObjectsOfType(typeof(Data)).Length > 1)
        {
            Destroy(this.gameObject);
        }
        DontDestroyOnLoad(this.gameObject);

        // Must run before any bundle coroutine, because those coroutines index the arrays created
        // here.
        InitBundleData();

        // ClassifyShards reads the index built here, so this call has to come first.
        CrossReferenceSkinsId();

        ClassifyShards();

        Localization.language = "Chinese";

        // Only logs problems and changes no data.
        CheckRoundInfoDetail();
    }

    /// <summary>
    /// Checks every round detail row. roundTarget is a ';'-separated list of 'enemyId,count' pairs.
    /// roundEnemyInfo is a ';'-separated list of three-field entries whose second field is a count.
    /// For each target enemy the counts of its entries are summed and compared with the target.
    /// Example: target "5,10" with enemy info "5,4,0;5,5,0" gives need 10 and create 9, so an error
    /// is logged for enemy 5.
    /// </summary>
    private void CheckRoundInfoDetail()
    {
        Dictionary<string, CheckData> checkData = new Dictionary<string, CheckData>();
        for (int i = 0; i < roundDetailingInfos.Count; i++)
        {
            // The tally belongs to one row, so it is emptied before each row.
            checkData.Clear();
            string[] roundTargetInfos = roundDetailingInfos[i].info.roundTarget.Split(';');
            for (int j = 0; j < roundTargetInfos.Length; j++)
            {
                string[] roundTargetData = roundTargetInfos[j].Split(',');
                // A malformed entry is logged with its row and entry index and then skipped. An
                // empty string also lands here, because it splits into one empty entry.
                if(roundTargetData.Length != 2)
                {
                    Debug.LogError(string.Format("第{0}组数据 Round Target,第{1}个数据", i, j));
                    continue;
                }
                CheckData data = new CheckData();
                // A non-numeric count makes int.Parse throw, which ends the whole check.
                data.needKillNb = int.Parse(roundTargetData[1]);
                // An enemy id listed twice in one target string makes Dictionary.Add throw.
                checkData.Add(roundTargetData[0], data);
            }

            string[] roundEnemyInfos = roundDetailingInfos[i].info.roundEnemyInfo.Split(';');
            for (int k = 0; k < roundEnemyInfos.Length; k++)
            {
                string[] roundEnemyData = roundEnemyInfos[k].Split(',');
                if (roundEnemyData.Length != 3)
                {
                    Debug.LogError(string.Format("第{0}组数据 Round Enemy Info,第{1}个数据", i, k));
                    continue;
                }
                // Spawned enemies that are not kill targets are ignored.
                if (checkData.ContainsKey(roundEnemyData[0]))
                {
                    checkData[roundEnemyData[0]].createNb += int.Parse(roundEnemyData[1]);
                }
            }

            foreach (KeyValuePair<string, CheckData> entry in checkData)
            {
                // Creating more enemies than the target is allowed; only a shortfall is reported.
                if (entry.Value.needKillNb > entry.Value.createNb)
                {
                    Debug.Log(entry.Value.needKillNb + " " + entry.Value.createNb);
                    Debug.LogError(string.Format("第{0}组数据,需要生成的怪物{1}数量不够", i, entry.Key));
                }
            }
        }
    }

    /// <summary>
    /// Unloads every non-null skin bundle. Unload(true) also unloads the objects loaded from it.
    /// The arrays are then recreated, so every slot is NULL and the next request loads again.
    /// </summary>
    public void ResetBundleData()
    {
        for (int i = 0; i < loadedAnimalSkinsBundles.Length; i++)
        {
            if (loadedAnimalSkinsBundles[i] != null)
                loadedAnimalSkinsBundles[i].Unload(true);
        }
        for (int i = 0; i < loadedBallSkinsBundles.Length; i++)
        {
            if (loadedBallSkinsBundles[i] != null)
                loadedBallSkinsBundles[i].Unload(true);
        }
        InitBundleData();
    }

    /// <summary>
    /// Sizes the bundle arrays by the number of ANIMAL_SKINS and BALL_SKINS values. Callers index
    /// them with (int)skin, which stays in range only while the enum values run from 0 without
    /// gaps.
    /// </summary>
    private void InitBundleData()
    {
        loadedAnimalSkinsBundles = new AssetBundle[System.Enum.GetValues(typeof(ANIMAL_SKINS)).Length];
        animalSkinsBundlesStates = new BUNDLE_STATE[System.Enum.GetValues(typeof(ANIMAL_SKINS)).Length];
        for (int i = 0; i < animalSkinsBundlesStates.Length; i++)
        {
            // Every slot is set to NULL explicitly rather than left at the array's default value.
            animalSkinsBundlesStates[i] = BUNDLE_STATE.NULL;
        }
        loadedBallSkinsBundles = new AssetBundle[System.Enum.GetValues(typeof(BALL_SKINS)).Length];
        ballSkinsBundlesStates = new BUNDLE_STATE[System.Enum.GetValues(typeof(BALL_SKINS)).Length];
        for (int i = 0; i < ballSkinsBundlesStates.Length; i++)
        {
            ballSkinsBundlesStates[i] = BUNDLE_STATE.NULL;
        }
    }

    #region Get and Loads
    /// <summary>
    /// Returns the list that matches the given element type, converted to T with
    /// Convert.ChangeType. List types are not IConvertible, so T must be the list's exact type, as
    /// in GetData&lt;List&lt;Chest&gt;&gt;(typeof(Chest)); any other T throws InvalidCastException.
    /// </summary>
    public T GetData<T>(System.Type type)
    {
        if (type == typeof(RoundInfoDictionary))
        {
            return (T)System.Convert.ChangeType(roundInfos, typeof(T));
        }
        else if (type == typeof(RoundDetailingDictionary))
        {
            return (T)System.Convert.ChangeType(roundDetailingInfos, typeof(T));
        }
        else if (type == typeof(EnemyInfoDictionary))
        {
            return (T)System.Convert.ChangeType(enemyInfos, typeof(T));
        }
        else if (type == typeof(Chest))
        {
            return (T)System.Convert.ChangeType(chestsList, typeof(T));
        }
        else if (type == typeof(Prop))
        {
            return (T)System.Convert.ChangeType(propsList, typeof(T));
        }
        else if (type == typeof(BallSkin))
        {
            return (T)System.Convert.ChangeType(ballSkinsList, typeof(T));
        }
        else if (type == typeof(AnimalSkin))
        {
            return (T)System.Convert.ChangeType(animalSkinsList, typeof(T));
        }
        else if (type == typeof(Shard))
        {
            return (T)System.Convert.ChangeType(shardsList, typeof(T));
        }
        else if (type == typeof(Skill))
        {
            return (T)System.Convert.ChangeType(skillsList, typeof(T));
        }
        else if (type == typeof(HeadIcon))
        {
            return (T)System.Convert.ChangeType(headIcon, typeof(T));
        }
        else if (type == typeof(Quests))
        {
            return (T)System.Convert.ChangeType(quests, typeof(T));
        }

        // For an unknown type, -1 is converted to T, which succeeds only when T is a type an int
        // can convert to.
        Debug.LogError("Problem over here");
        return (T)System.Convert.ChangeType(-1, typeof(T));
    }

    /// <summary>
    /// Replaces the list for the given element type with the rows of the CSV file at path. The
    /// reader treats the first row as headers, so data starts at the second row, and columns are
    /// read by position. Integer columns use int.Parse and throw on bad text. Float columns use the
    /// invariant culture, so '.' is the decimal separator on any device locale. An unknown type
    /// only logs an error.
    /// </summary>
    public void SetData(System.Type type, string path)
    {
        if (type == typeof(RoundInfoDictionary))
        {
            CsvReader reader = new CsvReader(new StreamReader(path), true);
            roundInfos = new List<RoundInfoDictionary>();
            while (reader.ReadNextRecord())
            {
                RoundInfoDictionary roundInfoDic = new RoundInfoDictionary();
                RoundInfo roundInfo = new RoundInfo();
                roundInfoDic.id = reader[0];
                // The first column is kept both as the string key and parsed as the round index,
                // so it must be numeric.
                roundInfo.roundIndex = int.Parse(reader[0]);
                roundInfo.difficulty = int.Parse(reader[1]);
                roundInfo.timeCoefficient = reader[2];
                roundInfo.hpCoefficient = float.Parse(reader[3], System.Globalization.CultureInfo.InvariantCulture);
                roundInfo.speedCoefficient = float.Parse(reader[4], System.Globalization.CultureInfo.InvariantCulture);
                roundInfoDic.info = roundInfo;
                roundInfos.Add(roundInfoDic);
            }
        }
        else if (type == typeof(EnemyInfoDictionary))
        {
            CsvReader reader = new CsvReader(new StreamReader(path), true);
            enemyInfos = new List<EnemyInfoDictionary>();
            while (reader.ReadNextRecord())
            {
                EnemyInfoDictionary enemyInfoDic = new EnemyInfoDictionary();
                EnemyInfo enemyInfo = new EnemyInfo();
                enemyInfoDic.id = reader[0];
                enemyInfo.id = reader[0];
                enemyInfo.name = reader[1];
                enemyInfo.maxiBlood = int.Parse(reader[2]);
                // Only the exact text "1" marks a boss; any other value, including "true", gives
                // false.
                enemyInfo.isBoss = reader[3].Equals("1");
                enemyInfo.moveSpeed = reader[4];
                enemyInfoDic.info = enemyInfo;
                enemyInfos.Add(enemyInfoDic);
            }
        }
        else if (type == typeof(Chest))
        {
            CsvReader reader = new CsvReader(new StreamReader(path), true);
            chestsList = new List<Chest>();
            while (reader.ReadNextRecord())
            {
                Chest chestInfo = new Chest();
                chestInfo.id = reader[0];
                // The id column is also cast to the chest type, so ids must be numeric CHEST_TYPES
                // values.
                chestInfo.chestType = (CHEST_TYPES)int.Parse(reader[0]);
                chestInfo.name = reader[1];
                chestInfo.introduce = reader[2];
                // These two chest types leave column 3 unread and get an empty probability array.
                if (chestInfo.chestType == CHEST_TYPES.WATERMELON_CHEST || chestInfo.chestType == CHEST_TYPES.PACMAN_CHEST)
                {
                    chestInfo.probabilities = new ShardProbability[0];
                }
                else
                {
                    // Column 3 holds ';'-separated entries. Each entry is passed to
                    // Helper.StringToIntArray with ','; its first value becomes the rarity and its
                    // second the probability.
                    string[] datas = reader[3].Split(';');
                    chestInfo.probabilities = new ShardProbability[datas.Length];
                    for (int i = 0; i < datas.Length; i++)
                    {
                        int[] probabilityArray = Helper.StringToIntArray(datas[i], ',');
                        ShardProbability probabilityinfo = new ShardProbability();
                        probabilityinfo.shardRarity = (RARITY)probabilityArray[0];
                        probabilityinfo.shardProbability = probabilityArray[1];
                        chestInfo.probabilities[i] = probabilityinfo;
                    }
                }
                chestInfo.obtainItemTimes = int.Parse(reader[4]);
                chestInfo.speciality = int.Parse(reader[5]);
                chestInfo.currency = (Currency)int.Parse(reader[6]);
                chestInfo.price = int.Parse(reader[7]);

                chestsList.Add(chestInfo);
            }
        }
        else if (type == typeof(RoundDetailingDictionary))
        {
            CsvReader reader = new CsvReader(new StreamReader(path), true);
            roundDetailingInfos = new List<RoundDetailingDictionary>();
            while (reader.ReadNextRecord())
            {
                RoundDetailingDictionary roundInfoDic = new RoundDetailingDictionary();
                RoundDetailing roundInfo = new RoundDetailing();
                roundInfoDic.id = reader[0];
                roundInfo.id = reader[0];
                roundInfo.difficulty = int.Parse(reader[1]);
                roundInfo.roundTime = int.Parse(reader[2]);
                roundInfo.roundTarget = reader[3];
                roundInfo.roundEnemyInfo = reader[4];
                roundInfoDic.info = roundInfo;
                roundDetailingInfos.Add(roundInfoDic);
            }
        }
        else if (type == typeof(Prop))
        {
            CsvReader reader = new CsvReader(new StreamReader(path), true);
            propsList = new List<Prop>();
            while (reader.ReadNextRecord())
            {
                Prop propInfo = new Prop();
                propInfo.id = reader[0];
                propInfo.name = reader[1];
                propInfo.tipInfo = reader[2];
                propInfo.price = int.Parse(reader[3]);
                propInfo.function = float.Parse(reader[4], System.Globalization.CultureInfo.InvariantCulture);
                propsList.Add(propInfo);
            }
        }
        else if (type == typeof(BallSkin))
        {
            CsvReader reader = new CsvReader(new StreamReader(path), true);
            ballSkinsList = new List<BallSkin>();
            while (reader.ReadNextRecord())
            {
                BallSkin skinInfo = new BallSkin();
                // Column 3 is the shard id that CrossReferenceSkinsId uses as an array index;
                // column 6 is the type that ClassifyShards filters on.
                skinInfo.id = int.Parse(reader[0]);
                skinInfo.name = reader[1];
                skinInfo.tipInfo = reader[2];
                skinInfo.shardId = int.Parse(reader[3]);
                skinInfo.shardNb = int.Parse(reader[4]);
                skinInfo.quality = (RARITY)int.Parse(reader[5]);
                skinInfo.type = int.Parse(reader[6]);
                ballSkinsList.Add(skinInfo);
            }
        }
        else if (type == typeof(AnimalSkin))
        {
            CsvReader reader = new CsvReader(new StreamReader(path), true);
            animalSkinsList = new List<AnimalSkin>();
            while (reader.ReadNextRecord())
            {
                AnimalSkin skinInfo = new AnimalSkin();
                skinInfo.id = int.Parse(reader[0]);
                skinInfo.name = reader[1];
                skinInfo.tipInfo = reader[2];
                skinInfo.shardId = int.Parse(reader[3]);
                skinInfo.shardNb = int.Parse(reader[4]);
                skinInfo.quality = (RARITY)int.Parse(reader[5]);
                animalSkinsList.Add(skinInfo);
            }
        }
        else if (type == typeof(Shard))
        {
            CsvReader reader = new CsvReader(new StreamReader(path), true);
            shardsList = new List<Shard>();
            while (reader.ReadNextRecord())
            {
                Shard shardInfo = new Shard();
                // The shard's id and type together decide which item list ClassifyShards looks in.
                shardInfo.id = int.Parse(reader[0]);
                shardInfo.type = (SHARD_TYPE)int.Parse(reader[1]);
                shardInfo.sellPrice = int.Parse(reader[2]);
                shardInfo.sellType = int.Parse(reader[3]);
                shardsList.Add(shardInfo);
            }
        }
        else if (type == typeof(Skill))
        {
            CsvReader reader = new CsvReader(new StreamReader(path), true);
            skillsList = new List<Skill>();
            while (reader.ReadNextRecord())
            {
                Skill skillInfo = new Skill();
                skillInfo.id = int.Parse(reader[0]);
                skillInfo.name = reader[1];
                skillInfo.tipInfo = reader[2];
                skillInfo.shardId = int.Parse(reader[3]);
                // Columns 4, 6 and 7 each hold several ','-separated values, stored as arrays.
                skillInfo.shardNbs = Helper.StringToIntArray(reader[4], ',');
                skillInfo.quality = (RARITY)int.Parse(reader[5]);
                skillInfo.damages = Helper.StringToIntArray(reader[6], ',');
                skillInfo.durations = Helper.StringToFloatArray(reader[7], ',');
                skillsList.Add(skillInfo);
            }

        }
        else if (type == typeof(HeadIcon))
        {
            CsvReader reader = new CsvReader(new StreamReader(path), true);
            headIcon = new List<HeadIcon>();
            while (reader.ReadNextRecord())
            {
                HeadIcon info = new HeadIcon();
                info.id = int.Parse(reader[0]);
                info.unlockMode = int.Parse(reader[1]);
                info.price = reader[2];
                headIcon.Add(info);
            }

        }
        else if (type == typeof(Quests))
        {
            CsvReader reader = new CsvReader(new StreamReader(path), true);
            quests = new List<Quests>();
            while (reader.ReadNextRecord())
            {
                Quests info = new Quests();
                info.id = int.Parse(reader[0]);
                info.name = reader[1];
                info.introduce = reader[2];
                info.type = int.Parse(reader[3]);
                // Unlike the other array columns, this column is split on ';'.
                info.sum = Helper.StringToIntArray(reader[4], ';');
                // Column 5 holds ';'-separated 'type,amount' pairs, read into two parallel arrays
                // of equal length: "1,100;2,5" gives rewardType {1,2} and reward {100,5}. An entry
                // without a comma throws IndexOutOfRangeException.
                string[] rewardInfos = reader[5].Split(';');
                int length = rewardInfos.Length;
                info.rewardType = new int[length];
                info.reward = new int[length];
                for (int i = 0; i < length; i++)
                {
                    info.rewardType[i] = int.Parse(rewardInfos[i].Split(',')[0]);
                    info.reward[i] = int.Parse(rewardInfos[i].Split(',')[1]);
                }
                quests.Add(info);
            }

        }
        else
        {
            Debug.LogError("Problem over here");
            return;
        }
    }

    // 是否在确定shardId生成的数据是否正确
    private void CrossReferenceSkinsId()
    {
        // 一一对应关系，sId--skinId
        shardsIdToSkinIdList = new int[shardsList.Count];
        // Each list writes its own indices under each item's shardId, so the three lists need
        // distinct shard ids, since a later list overwrites an earlier one with the same id.
        // Example: a skill at index 2 with shardId 9 sets shardsIdToSkinIdList[9] to 2.
        for (int i = 0; i < Data.main.ballSkinsList.Count; i++)
        {
            shardsIdToSkinIdList[Data.main.ballSkinsList[i].shardId] = i;
        }
        for (int i = 0; i < Data.main.animalSkinsList.Count; i++)
        {
            shardsIdToSkinIdList[Data.main.animalSkinsList[i].shardId] = i;
        }
        for (int i = 0; i < Data.main.skillsList.Count; i++)
        {
            shardsIdToSkinIdList[Data.main.skillsList[i].shardId] = i;
        }
    }

    /// <summary>
    /// Sorts shard ids into rarity buckets. For each shard, its type picks the ball, animal or
    /// skill list, shardsIdToSkinIdList gives the index in that list, and that item's quality picks
    /// the bucket. Example: an ANIMAL shard with id 7, where shardsIdToSkinIdList[7] is 2, goes
    /// into the bucket for animalSkinsList[2].quality. Shards of any other type are not bucketed.
    /// </summary>
    private void ClassifyShards()
    {
        shardsRarityClassification = new IntList[System.Enum.GetValues(typeof(RARITY)).Length];
        for (int i = 0; i < shardsRarityClassification.Length; i++)
        {
            shardsRarityClassification[i] = new IntList();
            shardsRarityClassification[i].list = new List<int>();
        }
        for (int i = 0; i < Data.main.shardsList.Count; i++)
        {
            if (Data.main.shardsList[i].type == SHARD_TYPE.BALL)
            {
                // Ball shards are bucketed only when their skin's type is 0.
                if (Data.main.ballSkinsList[shardsIdToSkinIdList[Data.main.shardsList[i].id]].type == 0)
                    shardsRarityClassification[(int)Data.main.ballSkinsList[shardsIdToSkinIdList[Data.main.shardsList[i].id]].quality].list.Add(Data.main.shardsList[i].id);
            }
            else if (Data.main.shardsList[i].type == SHARD_TYPE.ANIMAL)
            {
                shardsRarityClassification[(int)Data.main.animalSkinsList[shardsIdToSkinIdList[Data.main.shardsList[i].id]].quality].list.Add(Data.main.shardsList[i].id);
            }
            else if (Data.main.shardsList[i].type == SHARD_TYPE.SKILL)
            {
                shardsRarityClassification[(int)Data.main.skillsList[shardsIdToSkinIdList[Data.main.shardsList[i].id]].quality].list.Add(Data.main.shardsList[i].id);
            }
        }
    }

    /// <summary>
    /// Loads one animal skin bundle into its slot. The state is set to LOADING before the first
    /// yield, so another call for the same skin sees a non-NULL state and starts no second
    /// download. Such calls, and calls after success, just yield once. Download progress is copied
    /// to Downloader.progress1 every frame.
    /// </summary>
    public IEnumerator LoadAnimalSkinBundle(ANIMAL_SKINS s)
    {
        if (animalSkinsBundlesStates[(int)s] == BUNDLE_STATE.NULL)
        {
            animalSkinsBundlesStates[(int)s] = BUNDLE_STATE.LOADING;
            while (!Caching.ready)
                yield return null;

            // The version read from animalSkinsVersionsList decides whether Unity reuses its
            // cached copy. The using block disposes the WWW after the bundle has been taken from
            // it.
            using (WWW www = WWW.LoadFromCacheOrDownload(GameGrobal.GetAnimalSkinsBundlesURL((int)s), animalSkinsVersionsList[(int)s]))
            {
                while (!www.isDone)
                {
                    Downloader.progress1 = www.progress;
                    yield return null;
                }

                if (www.error != null)
                {
                    // On error the slot goes back to NULL, so a later call retries the download.
                    loadedAnimalSkinsBundles[(int)s] = null;
                    animalSkinsBundlesStates[(int)s] = BUNDLE_STATE.NULL;
                    Debug.LogError("WWW download had an error:" + www.error);
                }
                else
                {
                    loadedAnimalSkinsBundles[(int)s] = www.assetBundle;
                    animalSkinsBundlesStates[(int)s] = BUNDLE_STATE.OK;
                }
            }
        }
        else
        {
            yield return null;
        }
    }

    /// <summary>
    /// Makes sure the bundle is loaded, starting the load itself if the slot is NULL. If another
    /// coroutine is still loading the bundle, it polls every frame until the state leaves LOADING.
    /// On OK it loads the asset named from both enum values joined by '_', enemy type first, into
    /// loadedAnimal. On failure loadedAnimal is left as it was and an error is logged.
    /// </summary>
    public IEnumerator LoadAnimalSkinFromBundle(ANIMAL_SKINS s, EnemyType animal)
    {
        if (animalSkinsBundlesStates[(int)s] == BUNDLE_STATE.NULL)
        {
            yield return StartCoroutine(LoadAnimalSkinBundle(s));
        }
        while (animalSkinsBundlesStates[(int)s] == BUNDLE_STATE.LOADING)
        {
            yield return null;
        }

        if (animalSkinsBundlesStates[(int)s] == BUNDLE_STATE.OK)
        {
            loadedAnimal = loadedAnimalSkinsBundles[(int)s].LoadAsset(animal + "_" + s);
        }
        else
        {
            Debug.LogError("Bundle loading failed");
        }
    }

    /// <summary>
    /// Unloads only bundles in the OK state, together with their loaded objects, and marks them
    /// NULL so the next request loads them again. Slots still LOADING are left alone.
    /// </summary>
    public void UnloadAnimalSkinsBundles()
    {
        for (int i = 0; i < loadedAnimalSkinsBundles.Length; i++)
        {
            if (animalSkinsBundlesStates[i] == BUNDLE_STATE.OK)
            {
                loadedAnimalSkinsBundles[i].Unload(true);
                animalSkinsBundlesStates[i] = BUNDLE_STATE.NULL;
            }
        }
    }

    /// <summary>
    /// Same flow as LoadAnimalSkinBundle, for ball skins, using ballSkinsVersionsList as the cache
    /// version.
    /// </summary>
    public IEnumerator LoadBallSkinBundle(BALL_SKINS s)
    {
        if (ballSkinsBundlesStates[(int)s] == BUNDLE_STATE.NULL)
        {
            ballSkinsBundlesStates[(int)s] = BUNDLE_STATE.LOADING;

            while (!Caching.ready)
                yield return null;

            using (WWW www = WWW.LoadFromCacheOrDownload(GameGrobal.GetBallSkinsBundlesURL((int)s), ballSkinsVersionsList[(int)s]))
            {
                while (!www.isDone)
                {
                    Downloader.progress1 = www.progress;
                    yield return null;
                }

                if (www.error != null)
                {
                    loadedBallSkinsBundles[(int)s] = null;
                    ballSkinsBundlesStates[(int)s] = BUNDLE_STATE.NULL;
                    Debug.LogError("WWW download had an error:" + www.error);
                }
                else
                {
                    loadedBallSkinsBundles[(int)s] = www.assetBundle;
                    ballSkinsBundlesStates[(int)s] = BUNDLE_STATE.OK;
                }
            }
        }
        else
        {
            yield return null;
        }
    }

    /// <summary>
    /// Same flow as LoadAnimalSkinFromBundle, but the asset name is "Ball_" followed by the skin's
    /// enum name, and the result goes to loadedBall.
    /// </summary>
    public IEnumerator LoadBallSkinFromBundle(BALL_SKINS s)
    {
        if (ballSkinsBundlesStates[(int)s] == BUNDLE_STATE.NULL)
        {
            yield return StartCoroutine(LoadBallSkinBundle(s));
        }
        while (ballSkinsBundlesStates[(int)s] == BUNDLE_STATE.LOADING)
        {
            yield return null;
        }

        if (ballSkinsBundlesStates[(int)s] == BUNDLE_STATE.OK)
        {
            loadedBall = loadedBallSkinsBundles[(int)s].LoadAsset("Ball_" + s);
        }
        else
        {
            Debug.LogError("Bundle loading failed");
        }
    }

    /// <summary>
    /// Ball-skin counterpart of UnloadAnimalSkinsBundles, with the same state rules.
    /// </summary>
    public void UnloadBallSkinsBundles()
    {
        for (int i = 0; i < loadedBallSkinsBundles.Length; i++)
        {
            if (ballSkinsBundlesStates[i] == BUNDLE_STATE.OK)
            {
                loadedBallSkinsBundles[i].Unload(true);
                ballSkinsBundlesStates[i] = BUNDLE_STATE.NULL;
            }
        }
    }

    #endregion
}
