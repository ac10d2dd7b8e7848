// Stand-in for the publishing manager (the ad, billing, leaderboard and achievement services behind
// the object named EvbebexManager), which cannot be had here. Billing answers unpaid to the
// receiver it was given; ads are requested and logged, never paid for; scores and achievements are
// kept, and Show... logs them.
using System.Collections.Generic;
using UnityEngine;

public class PublishingManager : MonoBehaviour
{
	GameObject Receiver;
	// Only a test's own call may set it.
	public bool AnswersPaid;
	public List<string> Ads = new List<string>();
	public Dictionary<string, string> Scores = new Dictionary<string, string>();
	public Dictionary<string, string> Achievements = new Dictionary<string, string>();

	public void PurchaseReceiver(GameObject Receiver) { this.Receiver = Receiver; }
	public void Purchase(string ItemID) { Answer(ItemID); }
	public void Restore() { Answer("restore"); }
	void Answer(string ItemID)
	{
		Debug.Log("Billing: " + ItemID + (AnswersPaid ? " paid" : " not paid"));
		Receiver.SendMessage(AnswersPaid ? "PurchaseSucceeded" : "PurchaseFailed", ItemID);
	}

	public void CacheEndAds() { Ad("end"); }
	public void FirstAd() { Ad("first"); }
	public void MenuReturnAd() { Ad("menu return"); }
	void Ad(string Kind) { Ads.Add(Kind); Debug.Log("Ad requested: " + Kind); }

	// "Board,Score" and "Achievement,Percent".
	public void PublishingHighScore(string BoardAndScore) { Keep(Scores, BoardAndScore); }
	public void PublishingAchievement(string AchievementAndScore) { Keep(Achievements, AchievementAndScore); }
	void Keep(Dictionary<string, string> Kept, string NameAndValue)
	{
		string[] p = NameAndValue.Split(',');
		Kept[p[0]] = p.Length > 1 ? p[1] : string.Empty;
	}
	public void ShowLeaderboards() { foreach (var s in Scores) Debug.Log("Leaderboard " + s.Key + ": " + s.Value); }
	public void ShowAchievements() { foreach (var a in Achievements) Debug.Log("Achievement " + a.Key + ": " + a.Value); }
}
