/// <summary>One line of the ranking.</summary>
public class RankData
{
    public string UserName;
    public int Score;
    public int Head;
}
