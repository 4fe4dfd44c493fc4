// Stand-in for the platform sign-in and leaderboard service (Game Center style) behind LeaderboardManager.
// No player is ever signed in, so a submitted score is not sent anywhere; LeaderboardManager keeps each board's best itself.
public static class LeaderboardService
{
    public static void SubmitScore(string leaderboardID, int score)
    {
    }
}
