using UnityEngine;

// Ranks the simulated opponent at PlayLevel after a match.
[System.Serializable]
public class Rank : MonoBehaviour
{
	public int PlayLevel;

	// A win adds the match's points to the opponent's experience in the game and the win's points
	// and the bonus to its ranking; a loss takes the win's points off the ranking, down to zero.
	public virtual void UpdateRank(bool Won, int Level, int Points, int PointsWin, int Bonus)
	{
		if (Won)
		{
			Gamer.GLi += Points;
			Gamer.GRa += PointsWin + Bonus;
		}
		else
		{
			Gamer.GRa = Mathf.Max(0, Gamer.GRa - PointsWin);
		}
	}
}

// The game's experience leaderboard on the Amazon storefront.
public static class GameCircleXP
{
	// The experience in the game from which points go to the leaderboard.
	public static int LimitOfXP() { return 100; }
	public static string XPLeaderboardID() { return "experience_points"; }
}
