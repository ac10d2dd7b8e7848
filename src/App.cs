// The app's own settings.
public static class App
{
	public static string SystemName = "ExampleGame";
	public static string MultiplayerName = "ExampleGameMultiplayer";
	public static string Name = "Example Game";
	public static string BundleID = "com.example.game";
	public static string AppleID = "000000000";
	public static string WindowsStoreBundleID = string.Empty;
	/// <summary>
	/// Names serve as keys: InitializeAchievements reads "Achievement_" plus the name from Saver,
	/// and AddFriends finds "Friendly" by name.
	/// </summary>
	public static AchievementClass[] Achievements = new AchievementClass[]
	{
		new AchievementClass("First Match", "Play your first match", 0),
		new AchievementClass("Winner", "Win ten matches", 1),
		new AchievementClass("Friendly", "Add a friend", 2)
	};
}

[System.Serializable]
public class AchievementClass
{
	public string Name;
	public string Description;
	// Percent done, 0 to 100.
	public float Progress;
	public int TrophyImage;
	/// <summary>
	/// Progress is left at 0 here; InitializeAchievements loads it from the saved values.
	/// </summary>
	public AchievementClass(string Name, string Description, int TrophyImage)
	{
		this.Name = Name;
		this.Description = Description;
		this.TrophyImage = TrophyImage;
	}
}
