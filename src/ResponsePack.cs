using System.Collections.Generic;

/// <summary>The ranking's answer (action 1019): one page of lines, best score first, and the asker's rank.</summary>
public class ResponsePack
{
    public List<RankData> Items;
    public int PlayerRank;
}
