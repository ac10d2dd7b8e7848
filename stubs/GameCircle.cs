// Stand-in for the Amazon GameCircle plug-in and its hero widget, which cannot be had here. The
// leaderboard keeps the scores it is sent and answers each with its rank among them; the widget
// service keeps the widget it is last given.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameCircleManager : MonoBehaviour { }

public static class AGSClient
{
	static bool Ready;
	/// <summary>
	/// Ignores its three flags and is ready at once, where the plug-in starts its service in the
	/// background and becomes ready only later.
	/// </summary>
	public static void Init(bool UsesLeaderboards, bool UsesAchievements, bool UsesWhispersync) { Ready = true; }
	public static bool IsServiceReady() { return Ready; }
}

public class AGSLeaderboardScoresRequestError
{
	public enum ErrorReason { INTERNAL_ERROR, SERVICE_NOT_READY }
	public ErrorReason Reason;
	public ErrorReason GetReason() { return Reason; }
}

public class AGSScore
{
	public int Rank;
	public int GetRank() { return Rank; }
}

public class AGSPlayerScore
{
	public AGSScore Score;
	public AGSScore GetScore() { return Score; }
}

public class AGSSubmitScoreResult
{
	public AGSPlayerScore[] Scores;
	public AGSPlayerScore[] GetScoresForPlayers() { return Scores; }
}

public class AGSSubmitScoreResponse
{
	public AGSLeaderboardScoresRequestError Error;
	public AGSSubmitScoreResult Result;
	public bool IsError() { return Error != null; }
	public AGSLeaderboardScoresRequestError GetError() { return Error; }
	public AGSSubmitScoreResult GetResult() { return Result; }
}

public static class AGSLeaderboardsClient
{
	public static Dictionary<string, List<long>> Boards = new Dictionary<string, List<long>>();
	public static void SubmitScore(string LeaderboardID, long Score, Action<AGSSubmitScoreResponse> Callback)
	{
		if (!AGSClient.IsServiceReady())
		{
			Callback(new AGSSubmitScoreResponse { Error = new AGSLeaderboardScoresRequestError { Reason = AGSLeaderboardScoresRequestError.ErrorReason.SERVICE_NOT_READY } });
			return;
		}
		if (!Boards.ContainsKey(LeaderboardID)) Boards[LeaderboardID] = new List<long>();
		Boards[LeaderboardID].Add(Score);
		// Keeps every score sent, repeats from the same player included, ranks each only among the
		// scores sent in this run, and calls back at once, where a leaderboard service ranks each
		// player's best score among all players and answers after a network round trip.
		int Rank = 1 + Boards[LeaderboardID].Count(s => s > Score);
		Callback(new AGSSubmitScoreResponse { Result = new AGSSubmitScoreResult { Scores = new[] { new AGSPlayerScore { Score = new AGSScore { Rank = Rank } } } } });
	}
}

public class HeroWidgetServiceWrapper
{
	static readonly HeroWidgetServiceWrapper Service = new HeroWidgetServiceWrapper();
	public GroupedListHeroWidget Shown;
	public static HeroWidgetServiceWrapper Instance() { return Service; }
	public bool IsServiceAvailable() { return true; }
	public GroupedListHeroWidget CreateGroupedListHeroWidget() { return new GroupedListHeroWidget(); }
	public GroupedListHeroWidget.GroupList CreateGroupedListGroupList() { return new GroupedListHeroWidget.GroupList(); }
	public GroupedListHeroWidget.Group CreateGroupedListGroup() { return new GroupedListHeroWidget.Group(); }
	public GroupedListHeroWidget.ListEntryList CreateGroupedListListEntryList() { return new GroupedListHeroWidget.ListEntryList(); }
	public GroupedListHeroWidget.ListEntry CreateGroupedListListEntry() { return new GroupedListHeroWidget.ListEntry(); }
	public void UpdateWidget(GroupedListHeroWidget Widget) { Shown = Widget; }
}

public class GroupedListHeroWidget
{
	public enum VisualStyle { VisualStyle_Default }
	public GroupList Groups;
	public void SetGroups(GroupList Groups) { this.Groups = Groups; }
	public GroupedListHeroWidget GetAndroidJavaObject() { return this; }

	public class GroupList : List<Group>
	{
		public GroupList GetAndroidJavaObject() { return this; }
	}
	public class Group
	{
		public string Name;
		public ListEntryList Entries;
		public void SetGroupName(string Name) { this.Name = Name; }
		public void SetListEntries(ListEntryList Entries) { this.Entries = Entries; }
	}
	public class ListEntryList : List<ListEntry>
	{
		public ListEntryList GetAndroidJavaObject() { return this; }
	}
	public class ListEntry
	{
		public string ContentIntent, PrimaryText, SecondaryText, Icon;
		public VisualStyle Style;
		public void SetContentIntent(string Intent) { ContentIntent = Intent; }
		public void SetVisualStyle(VisualStyle Style) { this.Style = Style; }
		public void SetPrimaryText(string Text) { PrimaryText = Text; }
		public void SetSecondaryText(string Text) { SecondaryText = Text; }
		public void SetIcon(int Index, string URL) { Icon = URL; }
	}
}
