/// <summary>
/// Daily quest ids, as QuestsManager.UpdateQuest takes them (rows of the quests table).
/// 0 animals killed, 1 bosses killed, 2 waves cleared, 3 gold spent, 4 chests opened,
/// 5 skills used, 6 revives.
/// </summary>
public static class QUEST_TYPE
{
    public const int USE_MONEY = 3;
    public const int OPENED_CHEST = 4;
}
