/*
 * The two teams' scores in the current battle. A kill gives the killer's team 100 points (the score
 * window shows points / 100, so it counts kills). Each change is announced with
 * EventId.TeamScoreChanged; the scores are read from the side of this client's team (friend) and
 * the other one (enemy).
 */
using RENRELOR;

public static class ScoreCounter
{
    public const int PointsPerKill = 100;

    private static readonly int[] scores = new int[2];

    public static int FriendTeamScore
    {
        get { return GetScore(MyTeam); }
    }

    public static int EnemyTeamScore
    {
        get { return GetScore(MyTeam == 1 ? 0 : 1); }
    }

    private static int MyTeam
    {
        get
        {
            int team = StaticContainer.GameManager.Team;
            return team == 1 ? 1 : 0;
        }
    }

    public static int GetScore(int team)
    {
        return team == 0 || team == 1 ? scores[team] : 0;
    }

    public static void AddKill(int team)
    {
        AddScore(team, PointsPerKill);
    }

    public static void AddScore(int team, int points)
    {
        if (team != 0 && team != 1)
        {
            return;
        }
        scores[team] += points;
        Dispatcher.Send(EventId.TeamScoreChanged, new EventInfo_II(scores[0], scores[1]));
    }

    public static void Reset()
    {
        scores[0] = 0;
        scores[1] = 0;
    }
}
