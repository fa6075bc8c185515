/*
 * Plain serializable records that Data.SetData fills from CSV rows, one class per table.
 * DictionaryInfo<T> pairs a row's first column, kept as a string id, with the parsed record. The
 * round and enemy tables are stored as lists of these pairs, while the other tables keep their
 * records directly.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The id repeats the record's first column as text, even where the record also stores it parsed.
/// </summary>
public abstract class DictionaryInfo<T>
{
    public string id;
    public T info;
}

#region Enemy Info
[System.Serializable]
public class EnemyInfo
{
    public string id;
    public string name;
    /// <summary>
    /// Stored as raw text from the CSV, not parsed into a number.
    /// </summary>
    public string moveSpeed;
    public int maxiBlood;
    public bool isBoss;
    public EnemyInfo() { }
}

[System.Serializable]
public class EnemyInfoDictionary : DictionaryInfo<EnemyInfo>
{
    public EnemyInfoDictionary() { }
}
#endregion

#region Round Detailing
[System.Serializable]
public class RoundDetailing
{
    public string id;
    public int roundTime;
    public int difficulty;
    /// <summary>
    /// Raw ';'-separated 'enemyId,count' pairs, parsed by Data.CheckRoundInfoDetail to get the
    /// kills needed per enemy.
    /// </summary>
    public string roundTarget;
    /// <summary>
    /// Raw ';'-separated entries with three ',' fields; the second field of each is a count, summed
    /// per enemy against roundTarget.
    /// </summary>
    public string roundEnemyInfo;
}

[System.Serializable]
public class RoundDetailingDictionary : DictionaryInfo<RoundDetailing>
{
}
#endregion

#region Round Info
[System.Serializable]
public class RoundInfo
{
    public int roundIndex;
    public int difficulty;
    /// <summary>
    /// Kept as unparsed text, unlike the two float coefficients next to it.
    /// </summary>
    public string timeCoefficient;
    public float hpCoefficient;
    public float speedCoefficient;
}

[System.Serializable]
public class RoundInfoDictionary : DictionaryInfo<RoundInfo>
{
}
#endregion

#region Chest 
[System.Serializable]
public class ShardProbability
{
    public RARITY shardRarity;
    public int shardProbability;
}

[System.Serializable]
public class Chest
{
    public string id;
    public CHEST_TYPES chestType;
    public string name;
    public string introduce;
    /// <summary>
    /// Empty for the watermelon and pacman chest types; otherwise one entry per ';'-separated part
    /// of the CSV column.
    /// </summary>
    public ShardProbability[] probabilities;
    public int speciality;
    public int obtainItemTimes;
    public Currency currency;
    public int price;
}
#endregion

#region Bought Prop
[System.Serializable]
public class Prop
{
    public string id;
    public string name;
    public string tipInfo;
    public int price;
    public float function;
}
#endregion

#region Skill data
[System.Serializable]
public class Skill
{
    public int id;
    public string name;
    public string tipInfo;
    public int shardId;
    /// <summary>
    /// Read from one CSV column, holding every ','-separated value it contains.
    /// </summary>
    public int[] shardNbs;
    public RARITY quality;
    public int[] damages;
    public float[] durations;
}
#endregion

#region Ball Skin
[System.Serializable]
public class BallSkin
{
    public int id;
    public string name;
    public string tipInfo;
    public int shardId;
    public int shardNb;
    public RARITY quality;
    /// <summary>
    /// Only skins of type 0 put their shard into Data's rarity buckets.
    /// </summary>
    public int type;
}
#endregion

#region Animal Skin
[System.Serializable]
public class AnimalSkin
{
    public int id;
    public string name;
    public string tipInfo;
    public int shardId;
    public int shardNb;
    public RARITY quality;
}
#endregion

#region Shard
[System.Serializable]
public class Shard
{
    public int id;
    public SHARD_TYPE type;
    public int sellPrice;
    public int sellType;
}
#endregion

#region 主数据
[System.Serializable]
public class IntList
{

    /// <summary>
    /// Lets Data keep an array of int lists, one list per rarity value.
    /// </summary>
    public List<int> list;
}
#endregion

#region IconList
[System.Serializable]
public class HeadIcon
{
    public int id;
    public int unlockMode;
    public string price;
}
#endregion

#region Quests
[System.Serializable]
public class Quests
{
    public int id;
    public string name;
    public string introduce;
    public int type;
    public int[] sum;
    /// <summary>
    /// rewardType and reward are parallel arrays of the same length, with one slot per reward pair.
    /// </summary>
    public int[] rewardType;
    public int[] reward;
}
#endregion

#region 新的玩家功能
[System.Serializable]
public class VIPGivingShard
{
    public RARITY quality;
    public int givingNumber;

}

[System.Serializable]
public class VIPLevelInfo
{
    public int levelNeedDiamons;
    public float scoreChestDiscount;
    public float propDiscount;
    public float buyChestDiscount;
    public float reviveDiscount;
    public int givingCoin;

    public List<VIPGivingShard> givingShard = new List<VIPGivingShard>();
    public Color levelDisplayLabelColor;
}
#endregion
