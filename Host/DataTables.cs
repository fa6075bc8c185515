// The game data tables: fills Data's lists from the CSV files of the data folder, as Data.SetData reads them.
using System.IO;

namespace Host
{
    public static class DataTables
    {
        // One call per table. The tables do not depend on one another; Data.Awake needs them all.
        public static void Load(Data data, string dataPath)
        {
            data.SetData(typeof(RoundInfoDictionary), Path.Combine(dataPath, "Rounds.csv"));
            data.SetData(typeof(RoundDetailingDictionary), Path.Combine(dataPath, "RoundDetails.csv"));
            data.SetData(typeof(EnemyInfoDictionary), Path.Combine(dataPath, "Enemies.csv"));
            data.SetData(typeof(Chest), Path.Combine(dataPath, "Chests.csv"));
            data.SetData(typeof(Prop), Path.Combine(dataPath, "Props.csv"));
            data.SetData(typeof(BallSkin), Path.Combine(dataPath, "BallSkins.csv"));
            data.SetData(typeof(AnimalSkin), Path.Combine(dataPath, "AnimalSkins.csv"));
            data.SetData(typeof(Shard), Path.Combine(dataPath, "Shards.csv"));
            data.SetData(typeof(Skill), Path.Combine(dataPath, "Skills.csv"));
            data.SetData(typeof(HeadIcon), Path.Combine(dataPath, "HeadIcons.csv"));
            data.SetData(typeof(Quests), Path.Combine(dataPath, "Quests.csv"));
        }
    }
}
