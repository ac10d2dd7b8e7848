using UnityEngine;
using System.Text;
using GooglePlayGames;

public partial class Menus : MonoBehaviour
{
	// ads
	bool AdsOn()
	{
		return (MadePurchase ? AdsEnabledPro : AdsEnabledFree) && !HoldAds;
	}
	public virtual void CachePauseAds()
	{
		if(AdsOn()) GetComponent<WrapperJS>().MenuReturnAd();
	}
	public virtual void CacheEndAds()
	{
		if(AdsOn()) GetComponent<WrapperJS>().CacheEndAds();
	}
	public virtual void ResumeAd()
	{
		if(AdsOn()) GetComponent<WrapperJS>().FirstAd();
	}

	// purchases
	public virtual void InitializeIAP()
	{
		MadePurchase = Saver.GetBoolean("MadePurchase");
	}
	public virtual void InitializePublishing()
	{
		// Purchase results come back to this object (the receiver WrapperJS hands on).
		PublishingPurchaseReceiver = gameObject;
	}
	public virtual void PurchaseSucceeded(string ItemID)
	{
		MadePurchase = true;
		Saver.Set("MadePurchase", 1);
		Saver.Save();
	}
	public virtual void PurchaseFailed(string ItemID)
	{
		Popup1(Loc.L("PurchaseFailed"), Loc.L("PurchaseNotPaid"), "Purchase");
	}

	// achievements and leaderboards
	public virtual void InitializeAchievements()
	{
		foreach(AchievementClass a in App.Achievements) float.TryParse(Saver.Get("Achievement_" + a.Name), out a.Progress);
	}
	public virtual void InitializeLeaderboards()
	{
		StartCoroutine(InitializeGameCenter(0));
	}
	// No job of the game uses push notifications, so there is nothing to set up.
	public virtual void InitializePush()
	{
	}

	// game services
	public static void GameServicesAuthenticationDone(bool Success)
	{
		GameServicesAuthenticated = Success;
		if(Success)
		{
			Menu.GameServicesMultiplayerListener = new RTMListener();
			PlayGamesPlatform.Instance.RealTime.CreateQuickGame(Menu.GameServicesMultiplayerListener);
		}
	}
	public virtual void GameCenterSend(string Object, string Function, string Data, bool Reliable)
	{
		if(!RealtimeMultiplayer()) return;
		PlayGamesPlatform.Instance.RealTime.SendMessageToAll(Reliable, Encoding.UTF8.GetBytes(Object + "|" + Function + "|" + Data));
	}
	public virtual void GameCenterYouDisconnected()
	{
		if(RealtimeMultiplayer()) PlayGamesPlatform.Instance.RealTime.LeaveRoom();
	}
	// The message StartMatch parses as a real match: mode, database id (none in a real-time match),
	// escaped name, seed, then the match prefix. StartMatch takes the larger seed as its negation,
	// so the seed goes negated and both players end with the same one.
	public virtual string GameCenterGenerateSyncData()
	{
		return NextMode + ",0," + WWW.EscapeURL(PlayerName) + "," + -RandomSeed + ",,,," + MatchPrefix;
	}
}
