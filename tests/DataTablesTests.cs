using System;
using System.IO;
using UnityEngine;
using Xunit;

// The skills table that ships in Data/, read by the game's own Data.SetData.
public class DataTablesTests
{
    [Fact]
    public void SkillsTableHasOneRowPerSkillTypeWithFiveLevels()
    {
        EngineHost.Reset();
        GameObject go = new GameObject("Data");
        go.SetActive(false); // no Awake: only the table is read here
        Data data = go.AddComponent<Data>();

        data.SetData(typeof(Skill), Path.Combine(Host.Program.FindDataFolder(), "Skills.csv"));

        Assert.Equal(Enum.GetValues(typeof(SkillType)).Length, data.skillsList.Count);
        Skill freeze = data.skillsList[(int)SkillType.Skill_Freeze];
        Assert.Equal((int)SkillType.Skill_Freeze, freeze.id);
        Assert.Equal(RARITY.RARE, freeze.quality);
        Assert.Equal(new[] { 3f, 3.5f, 4f, 4.5f, 5f }, freeze.durations);
        Assert.Equal(5, freeze.shardNbs.Length);
        Assert.Equal(5, freeze.damages.Length);
        EngineHost.Reset();
    }
}
