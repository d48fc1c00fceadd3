/// <summary>
/// One row of the top-10 table kept by Prefs (ResetTop10 / GetTop).
/// </summary>
public class ScorePlayer
{
    public int Position;
    public string Name;
    public float Score;

    public ScorePlayer(int position, string name, float score)
    {
        Position = position;
        Name = name;
        Score = score;
    }
}
