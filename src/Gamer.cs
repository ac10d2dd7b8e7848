// The stats of the simulated opponent whose match is reported.
public static class Gamer
{
	public static string GName = string.Empty;
	public static int GRa; // ranking
	public static int GRaPl; // place in the ranking
	public static int GPo; // points
	public static int GExPo; // points of experience
	public static int GSt; // current winning streak
	public static int GBS; // best streak
	public static int GTW; // total wins
	public static int GTL; // total losses
	public static int GEx; // experience
	public static int GLe; // level in the game
	public static int GLi; // experience in the game
	public static int GGe; // 1 when the opponent took the rematch
}
