/// <summary>
/// The gameplay's results that the UI reads; the gameplay sets them.
/// </summary>
public class GamePlayManager
{
    public static bool isTopScore;
}
