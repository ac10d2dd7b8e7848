/*
 * Connects the menu to online services. It pushes achievement progress to an Amazon hero widget
 * and keeps the player name and an experience curve in Saver. It also polls a backend for unlocks,
 * prizes and friend codes, and runs matchmaking, simulated-match reporting and the rematch
 * exchange. Server replies arrive as delimited strings, and handlers branch on the first field.
 * Level, Progress and TotalExperienceAtLevel all sum ExperienceForCompletingLevel, so changing
 * that curve moves every saved player's level. FindMatch, StartMatch and the rematch coroutines
 * share match state through fields (IsSim, NextMode, RandomSeed, RematchData, RematchResponse,
 * WaitingForRematch) and trade events through SendMessage.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Array = UnityScript.Lang.Array;

public partial class Menus : MonoBehaviour {
	// game services
	public static void AmazonHeroWidget() {
		// Returns at once unless the storefront is Amazon and the widget service reports itself
		// available; every call after that goes through the same service singleton.
		if(AndroidStorefront()!=AndroidStorefronts.Amazon) {return;}
		if(!HeroWidgetServiceWrapper.Instance().IsServiceAvailable()) {return;}

		GroupedListHeroWidget widget = HeroWidgetServiceWrapper.Instance().CreateGroupedListHeroWidget();
		if(widget!=null) {
			GroupedListHeroWidget.GroupList groupList = HeroWidgetServiceWrapper.Instance().CreateGroupedListGroupList();
			
			GroupedListHeroWidget.Group group = HeroWidgetServiceWrapper.Instance().CreateGroupedListGroup();
			if(group!=null)
			{
				group.SetGroupName(Loc.L("Achievements").ToUpper());

				GroupedListHeroWidget.ListEntryList listEntries = HeroWidgetServiceWrapper.Instance().CreateGroupedListListEntryList();
				
				// Builds one list entry per achievement, all inside a single group; an entry the
				// service fails to create comes back null and is skipped, so the loop carries on.
				for(int i=0;i<App.Achievements.Length;i++) {
					GroupedListHeroWidget.ListEntry listEntry1 = HeroWidgetServiceWrapper.Instance().CreateGroupedListListEntry();
						
					if(listEntry1!=null)
					{
						listEntry1.SetContentIntent("Group1Item1");
						listEntry1.SetVisualStyle(GroupedListHeroWidget.VisualStyle.VisualStyle_Default);
						// Shows progress as a whole percent, e.g. a Progress of 47.6 rounds to 48
						// and displays as "NAME - 48%".
						listEntry1.SetPrimaryText(App.Achievements[i].Name.ToUpper() + " - " + Mathf.Round(App.Achievements[i].Progress).ToString("F0") + "%");
						listEntry1.SetSecondaryText(App.Achievements[i].Description);
						// The icon number is TrophyImage+1, so a TrophyImage of 0 selects the file
						// T1.jpg.
						listEntry1.SetIcon(1, "http://games.example/System/Amazon/HeroWidgetIcons/T" + (App.Achievements[i].TrophyImage+1) + ".jpg");
						listEntries.Add(listEntry1);
					}
				}
				
				// The Java-side objects are nested from the inside out: entries into the group,
				// the group into the group list, the list into the widget, and only then is the
				// widget pushed.
				group.SetListEntries(listEntries.GetAndroidJavaObject());
				
				groupList.Add(group);
				
				widget.SetGroups(groupList.GetAndroidJavaObject());	
				HeroWidgetServiceWrapper.Instance().UpdateWidget(widget.GetAndroidJavaObject() );
			}
		}
	}
	/// <summary>
	/// Returns average achievement progress as an int. Each sum step truncates before integer
	/// division: progresses 50.7 and 20.5 give done 50, then 70, and 70/2 is 35. An empty list
	/// returns 0 and skips the division.
	/// </summary>
	public static int Completion() {
		int done=0;
		int all=0;
		foreach(AchievementClass a in App.Achievements) {done=(int)(done+a.Progress); all++;}
		return all==0?0:done/all;
	}
      
	// login
	public virtual void InitializeUser() {
		// Login treats an empty saved value as "no name yet" and generates one.
		PlayerName=Saver.Get("PlayerName");
	}
	public static void SetPlayerName(string Name) {
		Saver.Set("PlayerName",Name); PlayerName=Name; Saver.Save();
	}
	public virtual void Login() { 
		Sho("Login");
		// Random.Range with ints excludes its max, so default names run from PLAYER1 to PLAYER98;
		// at 7 or 8 characters they pass the 4-character check in LoginWasPressed.
		if(PlayerName==string.Empty) {
			SetPlayerName("PLAYER"+UnityEngine.Random.Range(1,99));
		}
		Get("LoginName").guiText.text=Menus.PlayerName;
		EnteringLogin();
	}
	/// <summary>
	/// Same panel setup as Login, but never generates a default name.
	/// </summary>
	public virtual void ChangeName() {
		Sho("Login");
		Get("LoginName").guiText.text=Menus.PlayerName;
		EnteringLogin();
	}
	public virtual void EnteringLogin() {
		// Keyboard input goes straight into the LoginName text, limited to PlayNameMaxLength and
		// the KeyboardLetNumUnd set; LoginSubmit later reads that same text.
		StartCoroutine(Menu.KeyboardEntry(Get("LoginName").guiText,PlayNameMaxLength,Menu.KeyboardLetNumUnd));
	}
	public virtual void LoginWasPressed(string Name) {
		if(Name=="LoginNameBox") {
			EnteringLogin();
		} else if(Name=="LoginSubmit") {
			string Txt=Get("LoginName").guiText.text;
			
			// A name under 4 characters keeps the panel open and shows the error. A longer one is
			// saved and LoginSubmitted is sent, with no error if nothing receives it.
			if(Txt.Length<4) {
				Get("LoginError").guiText.text=Loc.L("MinCharacters")+": 4";
			} else { 
				Hid("Login");
				Menus.SetPlayerName(Menu.Get("LoginName").guiText.text);
				SendMessage("LoginSubmitted",SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	public virtual int Experience() {
		return Saver.GetInt(kExperienceKey);
	}
	/// <summary>
	/// Reads the level before the new total is saved and compares after. GainedLevel therefore
	/// fires once, with the final level, even when one award crosses several levels.
	/// </summary>
	public virtual int AddExperience(int amount) {
		int Lvl=Level();
		int exp=Experience();
		exp+=amount;
		SetExperience(exp);
		if(Level()>Lvl) {Menu.gameObject.SendMessage("GainedLevel",Level());}
		return exp;
	}
	public virtual void SetExperience(int exp) {
		Saver.Set(kExperienceKey,exp);
	}
	
	/// <summary>
	/// Returns the experience needed to finish the given level. With ExperienceFunction 0, levels 1
	/// and 99 have fixed costs and the rest follow a cubic in lev = level*10/kMaxLevel. Lev 5 gives
	/// 150*25-9*125 = 2625, times kFactor. The cubic keeps rising up to lev 11.1, so costs grow
	/// across the 0–10 range.
	/// </summary>
	public virtual int ExperienceForCompletingLevel(int level) {
		int exp=0;
		if(ExperienceFunction==0) {
			if(level==1) {exp=5*Menu.kFactor;}
			else if(level==99) {exp=10000*Menu.kFactor;}
			else {
				float lev=level*1.0f/Menu.kMaxLevel*10.0f;
				exp=(int)((150.0f*lev*lev-9.0f*lev*lev*lev)*Menu.kFactor);
			}
		} else {
			// The other curve is a power law: level 1 costs 150 and level 2 costs
			// (int)(150*2^1.55) = 439. Level 0 or below costs nothing.
			exp=(level>0 ? (int)(150*Mathf.Pow(level,1.55f)) : 0 );
		}
		return exp;
	}
	/// <summary>
	/// Returns the experience at which the given level begins, summing the costs of levels 1 to
	/// level-1; level 1 or below gives 0.
	/// </summary>
	public virtual int TotalExperienceAtLevel(int level) {
		int exp=0;
		for(int i=1;i<level;i++) {
			exp+=ExperienceForCompletingLevel(i);
		} return exp;
	}
	public virtual float Progress() {
		int Lev=Level();
		// At the level cap the bar reads full, no matter how much experience is left over.
		if(Lev==Menu.kMaxLevel) {return 1;}
		int ExpForCompletingLevel=ExperienceForCompletingLevel(Lev);
		// Example with the power curve and 300 experience: the level is 2, level 2 begins at 150
		// and costs 439, so progress is (300-150)/439, about 0.34.
		return 1.0f*(Experience()-TotalExperienceAtLevel(Lev))/ExpForCompletingLevel;
	}
	public virtual int Level() {
		int Exp=Experience(),TotalExpReqForNextLevel=0;
		// Adds level costs into a running total and returns the first level whose total is above
		// the current experience. With the power curve, 300 experience passes 150 but not 589, so
		// the level is 2. Experience beyond every total returns kMaxLevel.
		for(int i=1;i<=Menu.kMaxLevel;i++) {
			TotalExpReqForNextLevel+=ExperienceForCompletingLevel(i);
			if(TotalExpReqForNextLevel>Exp) {return i;}
		}
		return Menu.kMaxLevel;
	}
    
	// prizes
	public virtual void InitializePrizes() {
		// Starts the unlock check and the prize countdown together. If no StorePrizeTimer object
		// exists, StorePrizeText stays null and the countdown only updates TimeSinceLastPrize.
		CheckUnlocks();
		StartCoroutine(PrizeCounter());
		
		// find prize timer gui text spot thingie
		GameObject ST=GameObject.Find("StorePrizeTimer");
		if(ST!=null) {StorePrizeText=ST.guiText;}
	}
	public virtual void CheckUnlocks() {
		// The reply's comma fields go to HandleUnlocks; no failure callback is given.
		StartCoroutine(Menu.CallScript(App.SystemName+"/checkUnlocks.php?tag="+Settings.DeviceID,HandleUnlocks,null));
	}
	
	/// <summary>
	/// Posts the device id, the last claim time and the prize interval. Comma fields of a good
	/// reply go to DataLoaded; a network error only hides the loading panel.
	/// </summary>
	public virtual IEnumerator ClaimPrizeHit(bool VersionCheckBeSureToHandlePrizesInPrizeClaimed) {
		Menu.Loading("Claiming Prize");
		WWWForm Form = new WWWForm();
		
		Form.AddField("DeviceID",Settings.DeviceID);
		Form.AddField("LastClaimed",Saver.Get("LastPrize"));
		Form.AddField("NextPrize",TimeBetweenPrizes);
		
		WWW Call = new WWW("http://games.example/System/"+App.SystemName+"/PrizeClaimed.php",Form);
		yield return Call;
		if(string.IsNullOrEmpty(Call.error)) {DataLoaded(Call.text.Split(','));} else {RequestFailed();}
    }
    
	public virtual void RequestFailed() {Menu.Hid("Loading");}
	public virtual void DataLoaded(string[] data) {
		Menu.Hid("Loading");
		int code=int.Parse(data[0]);
		// Only code 1 is acted on; any other code just leaves the loading panel hidden.
		if(code==1) {
			// success
			SendMessage("PrizeClaimed",FirstPrize);
			// Both times are saved as local DateTime strings. PrizeCounter measures from
			// LastPrize, so the countdown restarts from this moment.
			Saver.Set("NextPrize",System.DateTime.Now.AddSeconds(TimeBetweenPrizes).ToString());
			Saver.Set("LastPrize",System.DateTime.Now.ToString());
			Popup(Loc.L("PR_Claimed"),Loc.L("PR_ComeBack"));
			Saver.Save();
		}
	}
	
	/// <summary>
	/// Codes ±1 and ±2 need at least 3 fields; field 1 is saved as "code", which FriendEmailCode
	/// later mails out. Codes 6 and 7 grant currency or gems, and 8 grants nothing. After any of
	/// 6–8 the check runs again, repeating until a reply outside that range arrives.
	/// </summary>
	public static void HandleUnlocks(string[] data) {
		int Length=data.Length;
		if(Length<1) {return;}
		int Code=0;
		try {
			// A non-numeric first field ends handling without any message.
			Code=int.Parse(data[0]);
		} catch(Exception) { return; }
		
		if(Mathf.Abs(Code)==1 || Mathf.Abs(Code)==2) {
			if(Length>=3) {
				Saver.Set("code",data[1]);
				int TheExp=0;
				int.TryParse(data[2],out TheExp);
				
				int DataPos=0;
				if(Mathf.Abs(Code)==2 && Length>=4) {
					// With code 2, field 3 holds the referral count, so DataPos shifts the values
					// that follow one field to the right.
					DataPos=1;
					
					int Referred=int.Parse(data[3]);
					// Scales referrals so that 13 reach 100: 4 referrals give round(30.77) = 31,
					// and 20 give 154, clamped to 100.
					int Popularity=(int)Mathf.Clamp(Mathf.Round((Referred/13.0f)*100.0f),0,100);
					
					Saver.Set("Popularity",Popularity);
					Saver.Set("NumberOfFriendsWhoEnteredYourCode",Referred);
					Menus.Menu.gameObject.SendMessage("PopularityRetrieved",SendMessageOptions.DontRequireReceiver);
				}
				
				if(Length>=4+DataPos) {
					string AllData="";
					string sep="";
					// Each value defaults to 1, and non-numeric or non-positive fields also become
					// 1; values are joined with ':', so "2.5","x","-1" become "2.5:1:1".
					for(int d=(3+DataPos);d<Length;d++) {
						float Amount=1;
						float Num=-1;
						if(float.TryParse(data[d],out Num)) {if(0<Num) {Amount=Num;}}
						AllData+=sep+Amount;
						sep=":";
					}
					Menus.Menu.gameObject.SendMessage("Tune",AllData,SendMessageOptions.DontRequireReceiver);
				}
			}
		} else if(Code>=6 && Code<=8) {
			if(Length>1) {
				int Magnitude=int.Parse(data[1]);
				if(Code==6) {Menus.Menu.gameObject.SendMessage("AddCurrency",Magnitude);}
				else if(Code==7) {Menus.Menu.gameObject.SendMessage("AddGems",Magnitude);}
				
				// Asks the server again after a grant, which can return further codes in turn.
				Menus.Menu.CheckUnlocks();
			}
		}
	}
	public virtual IEnumerator PrizeCounter() {
		while(true) { // this counter acts as a earning elf that sits in the corner and says time until free xp and coins
			// it's a coroutine because we don't want it updating every frame for performance sake
			yield return new WaitForSeconds(1); // update every second
			
			// Recomputed each second from the saved LastPrize time rather than counted down, so
			// time spent outside the app is included.
			TimeSinceLastPrize=(float)System.DateTime.Now.Subtract(Saver.GetDate("LastPrize")).TotalSeconds;
			
			if(StorePrizeText!=null) {
				// Once the interval has passed, shows CLAIM at full opacity; before that, shows a
				// countdown at half opacity.
				if(TimeSinceLastPrize>TimeBetweenPrizes) { // otherwise countdown
					Color c=StorePrizeText.material.color;
					c.a=1;
					StorePrizeText.material.color=c;
					StorePrizeText.text=Loc.L("CLAIM");
				} else {
					TimeUntilNextPrize=TimeBetweenPrizes-TimeSinceLastPrize;
					// Example: 3725 seconds left gives Hours 1, Minutes 2, Seconds 5.
					int Hours=(int)Mathf.Floor(TimeUntilNextPrize/60/60);
					int Minutes=(int)Mathf.Floor((TimeUntilNextPrize/60)%60);
					int Seconds=(int)(TimeUntilNextPrize%60);
					Color c=StorePrizeText.material.color;
					c.a=0.5f;
					StorePrizeText.material.color=c;
					
					string ExtraZeroSec=string.Empty,ExtraZeroMin=string.Empty;
					
					if(Seconds<10){ExtraZeroSec="0";}
					if(Minutes<10){ExtraZeroMin="0";}
					
					// The format depends on the configured interval, not on the time left:
					// "1:02:05" when the interval is over an hour, otherwise "02:05" with hours
					// dropped.
					if(TimeBetweenPrizes>3600) {
						StorePrizeText.text=Hours.ToString()+":"+ExtraZeroMin+Minutes.ToString()+":"+ExtraZeroSec+Seconds.ToString();
					} else {
						StorePrizeText.text=ExtraZeroMin+Minutes.ToString()+":"+ExtraZeroSec+Seconds.ToString();
					}
				}
			}
		}
    }
	
	public virtual void EnteringFriendCode() {
		// Friend codes are 6 characters long, entered through the KeyboardLetNum character filter.
		StartCoroutine(Menu.KeyboardEntry(Get("FriendCodeText").guiText,6,this.KeyboardLetNum));
	}
	public virtual void AddFriend() {
		GUIText FHB=Get("FriendEnterBoxBody").guiText;
		string Code=Get("FriendCodeText").guiText.text.ToUpper();
		// The code is upper-cased before checking. The Add button stays disabled until
		// FriendCompleted or FriendError turns it back on.
		if(Code.Length!=6) {
			FHB.text=Loc.L("LengthWarning_1")+" 6 "+Loc.L("LengthWarning_2");
		} else {
			FHB.text=Loc.L("Adding")+"...";
			Get("FriendAdd").gameObject.SetActive(false);
			int CheckCode=0,c,vc;
			// Sums the character codes, e.g. "ABCDEF" gives 65+66+67+68+69+70 = 405.
			for(c=0;c<6;c++) {
				vc=Code[c];
				CheckCode+=vc;
			}
			// Combines the device id length and the character sum: a 10-character id with sum 405
			// gives 12*3 + 408*410 + 1 = 167317.
			int SecretHandshakeValue=((Settings.DeviceID.Length+2)*3)+((CheckCode+3)*(CheckCode+5))+1;
			StartCoroutine(CallScript(App.SystemName+"/friends.php?tag="+WWW.EscapeURL(Settings.DeviceID)+"&code="+Code+"&vcode="+SecretHandshakeValue,FriendCompleted,FriendError));
		}
	}
	public virtual void FriendCompleted(string[] Message) {
		GUIText FHB=Get("FriendEnterBoxBody").guiText;
		// Code 1 increments the "friends" score and sends the new count; 2 and 4 both show NoCode;
		// 3 shows AlreadyFriends. Any other reply leaves the "Adding..." text, but the button is
		// re-enabled in every case.
		string Code=Message[0];
		if(Code=="1") {
			FHB.text=Loc.L("Added");
			Score("friends");
			SendMessage("AddFriends",Saver.GetInt("friends"),SendMessageOptions.DontRequireReceiver);
			Saver.Save();
		} else if(Code=="2") {
			FHB.text=Loc.L("NoCode");//"That friend code is not correct. Try again.";
		} else if(Code=="3") {
			FHB.text=Loc.L("AlreadyFriends");//"That friend code is correct, but you are already friends with that player.";
		} else if(Code=="4") {
			FHB.text=Loc.L("NoCode");
		}
		Get("FriendAdd").gameObject.SetActive(true);
	}
	public virtual void FriendError() {
		GUIText FHB=Get("FriendEnterBoxBody").guiText;
		FHB.text=Loc.L("TryLater");
		Get("FriendAdd").gameObject.SetActive(true);
	}
	public virtual void FriendsWasPressed(string Name) { // a button in the button stack is pressed
		if(Name=="FriendCodeBox") {
			EnteringFriendCode();
		} else if(Name=="FriendAdd") {
			AddFriend();
		} else if(Name=="FriendEmailCode") {
			// The body carries the friend code saved by HandleUnlocks. Non-Amazon builds add iOS,
			// Google Play and, if configured, Windows Store links; the Amazon link is added on
			// every storefront.
			string Subject=Loc.L("FriendSubject");
			string Body=Loc.L("FriendBody_1")+" "+App.Name+": "+Saver.Get("code")+"\n\n"+Loc.L("FriendLast")+"\n";
			if(AndroidStorefront()!=AndroidStorefronts.Amazon) { // amazon won't let developers submit items with links to other app stores
				Body+="iPhone, iPad, and iPodTouch: https://itunes.apple.com/app/id"+App.AppleID;
				Body+="\nGoogle Play: "+GenerateGoogleLink(App.BundleID);
				// link to windows store
				if(App.WindowsStoreBundleID!=string.Empty) {Body+="\nWindows Store: http://apps.microsoft.com/windows/app/"+App.WindowsStoreBundleID;}
			}
			Body+="\nAmazon: http://www.amazon.com/gp/mas/dl/android?p="+App.BundleID+"&tag=YOUR_ASSOCIATE_TAG";
			
			// make body and subject safe
			Subject=WWW.EscapeURL(Subject);
			// EscapeURL encodes spaces as '+', which a mailto URL would show literally, so they
			// become %20; a real '+' in the text is already encoded as %2B and is not affected.
			Subject=Subject.Replace("+","%20");
			Body=WWW.EscapeURL(Body);
			Body=Body.Replace("+","%20");
			
			// send email
			Application.OpenURL("mailto:"+string.Empty+"?subject="+Subject+"&body="+Body);
		}
	}
	
	/// <summary>
	/// Clears friend-match and rematch state and draws a new random seed before asking GameRetrieve
	/// for an opponent, with an exit button on the loading panel.
	/// </summary>
	public virtual IEnumerator FindMatch(int Mode) {
        NextMode=Mode;
		IsFriendMatch=false;
		RematchData.Clear();
		GenerateRandom();
		
		LoadingExit(Loc.L("Finding match"));
		
		WWWForm Form = new WWWForm();
		Form.AddField("SystemName",App.MultiplayerName);
		Form.AddField("DeviceID",Settings.DeviceID);
		Form.AddField("GameMode",NextMode.ToString());
		Form.AddField("OpponentDatabaseID","0");
		Form.AddField("Advantage",Menus.Advantage);
		Form.AddField("Level",Level().ToString());
		Form.AddField("Wins",Saver.GetInt("totalWins"));
		Form.AddField("Losses",Saver.GetInt("totalLosses"));
		WWW Call = new WWW("http://games.example/System/"+App.SystemName+"/GameRetrieve.php",Form);
		
		// The search takes at least a random 0.5–5 s even if the server answers at once, and at
		// most 20 s waiting for the server. EXIT sets Counter to 999, which ends both conditions
		// on the next check.
		float RandomWait=UnityEngine.Random.Range(0.5f,5.0f);

		bool Bailed=false;
		float Counter=0;
		// Example: with a reply after 1 s and RandomWait 3, the loop ends at 3 s; with no reply at
		// all, it ends at 20 s.
		while((!Call.isDone && Counter<20) || Counter<RandomWait) {
			if(SelectedButton=="EXIT") {
				Bailed=true;
				Counter=999;
			}
			Counter+=Time.deltaTime;
			yield return null;
		}
		Hid("Loading");
		// A match starts only from a finished, error-free, non-empty reply when the player did not
		// bail; bailing out shows no failure popup.
		if(Call.isDone && string.IsNullOrEmpty(Call.error) && !Bailed && Call.text!=string.Empty) {
			StartMatch(Call.text);
		} else {
			if(!Bailed) {
				if(!string.IsNullOrEmpty(Call.error)) {Debug.Log(Call.error);}
				Popup(Loc.L("MatchmakingFailed"),Loc.L("TryLater"));
			}
		}
		Call.Dispose();
    }

	// simultaneous games
    public static void AppendMatchAction(string TheData) {MatchAction+=TheData;}
	/// <summary>
	/// Rounds to one decimal and drops a trailing ".0": 3.04 gives "3", and 3.46 gives "3.5".
	/// </summary>
	public static string RoundToTenths(float Value) {
		string Response=(Mathf.Round(Value*10)/10f).ToString("F1");
		if(Mathf.Round(Value*10)/10f==Mathf.Round(Value)) {Response=Mathf.Round(Value).ToString("F0");}
		return Response;
	}
	/// <summary>
	/// Runs only when MatchAction holds recorded actions. In GameMode 0 it picks a win or loss at
	/// even odds and updates Gamer's stats; in every mode it then posts the stats and actions to
	/// GameUpdateCloud.
	/// </summary>
	public virtual IEnumerator ReportYourSimData() { // for authenticity
		string Name=PlayerName.ToUpper(),LoserName="";
		int Ranking=0;
		int Points;
		int LongestWin;
		int Wins;
		int Losses;
		int DidQuit=0;
		int Place;
		int Level;
		WWWForm Form=new WWWForm();
		
		if(MatchAction!="") {
			LoserName=Gamer.GName;
			if(GameMode==0) {
				Ranking=Gamer.GRa;
				Points=Gamer.GPo;
				LongestWin=Gamer.GSt;
				Wins=Gamer.GTW;
				Losses=Gamer.GTL;
				Place=Gamer.GRaPl;
				
				// A win adds one win, 25 points, one to the streak (raising the best streak if
				// passed) and 20 experience.
				if(UnityEngine.Random.Range(0.0f,1.0f)>0.5f) { // the player won
					Gamer.GTW++;
					Gamer.GPo+=25;
					Gamer.GSt++;
					if(Gamer.GBS<Gamer.GSt) {Gamer.GBS=Gamer.GSt;}
					
					Gamer.GEx+=20;
					
					// adjust rank stuff (TWo?) ================================
					{
						// A throwaway GameObject hosts a Rank component so UpdateRank runs at
						// Gamer's level. PlayLevel is swapped in, then restored before the object
						// is destroyed.
						GameObject g=new GameObject();
						g.AddComponent<Rank>();
						Rank R=g.GetComponent<Rank>();
						Level=R.PlayLevel;
						R.PlayLevel=Gamer.GLe;
						
						// Example: GLe 10, GPo 1000 and GTL 4 give 500+400+10-20 = 890.
						Ranking=500+(40*Gamer.GLe)+(Gamer.GPo/100)-(Gamer.GTL*5); // Alternative Algorithm
						
						R.UpdateRank(true,R.PlayLevel+5,
							(R.PlayLevel+5)*(R.PlayLevel+5), // AASimPoints(LocalRank), NOT THE CORRECT FORMULA
							R.PlayLevel+5,  // AASimPointsWin(LocalRank), NOT THE CORRECT FORMULA
							0);
						
						R.PlayLevel=Level;
                        
						Destroy(g);
					}
					// ========================================================
					
					if(Gamer.GPo>0 && Gamer.GLi>=GameCircleXP.LimitOfXP()) {
						// submit the greater of either total points or your rank in hero audio coaster
						int Rank=0;
						// Submits only with positive points and GLi at or above LimitOfXP. The
						// callback reads the first player's rank; if it is positive and below the
						// points, the rank is submitted as a second score. Errors other than
						// INTERNAL_ERROR pass silently, and both callbacks run after this method
						// has moved on.
						AGSLeaderboardsClient.SubmitScore(GameCircleXP.XPLeaderboardID(),Gamer.GPo,
							(mResponse) => {
								if(mResponse.IsError()) {
									AGSLeaderboardScoresRequestError error = mResponse.GetError();
									if(error.GetReason().Equals(AGSLeaderboardScoresRequestError.ErrorReason.INTERNAL_ERROR)) {
										Debug.LogWarning("Cloud Save Error");
									}
								} else {
									var response = mResponse.GetResult();
									Rank=response.GetScoresForPlayers()[0].GetScore().GetRank();
									// if rank is better than points, submit the rank so in case they get a TON of points in one day
									// they can still continue to level up (Hero Audio Coaster)
									if(Rank>0 && Rank<Gamer.GPo) {
										AGSLeaderboardsClient.SubmitScore(
										GameCircleXP.XPLeaderboardID(), Rank,
										(mResponse) => {
											if(mResponse.IsError()) {
												AGSLeaderboardScoresRequestError error = mResponse.GetError();
												if(error.GetReason().Equals(AGSLeaderboardScoresRequestError.ErrorReason.INTERNAL_ERROR)) {
													Debug.LogWarning("Cloud Save Error");
												}
											}
										});
									}
								}
							});
					}
				} else { // the player lost
					// A loss takes 3 off the pre-match ranking. Random.Range(0,60-R) yields 0 to
					// 59-R, so when Ranking_AlternativeRank() is below 60, Place lands between R+1
					// and 60.
					Gamer.GTL++;
					Ranking=Ranking-3;
					Place=60-UnityEngine.Random.Range(0,60-Ranking_AlternativeRank());
					Gamer.GRaPl=Place;
					Gamer.GPo-=3;
					Gamer.GExPo-=3;
					
					Gamer.GEx-=3;
					
					Gamer.GGe=0;
					// GGe is 1 only when the opponent had already agreed to a rematch.
					if(RematchResponse==1) {Gamer.GGe=1;}
					
					GameObject g=new GameObject();
					g.AddComponent<Rank>();
					Rank R=g.GetComponent<Rank>();
					Level=R.PlayLevel;
					R.PlayLevel=Gamer.GLe;
					
					R.UpdateRank(false,0,0,Gamer.GLe,0);
					
					R.PlayLevel=Level;
                        
					Destroy(g);
				}
			}
			
			Form.AddField("SystemName",App.MultiplayerName);
			Form.AddField("DeviceID",Settings.DeviceID);
			Form.AddField("PlayerName",PlayerName);
			Form.AddField("LevelInGame",Gamer.GLe);
			Form.AddField("LevelInGameExp",Gamer.GLi);
			Form.AddField("GameMode",Menus.NextMode);
			Form.AddField("PlayerData",MatchAction);
			// Stats are joined with '~': wins, losses, best streak, ranking, points, then a fixed
			// 0. Outside GameMode 0, ranking stays 0.
			Form.AddField("PlayerStats",Gamer.GTW.ToString()+"~"+Gamer.GTL.ToString()+"~"+Gamer.GBS.ToString()+"~"+Ranking.ToString()+"~"+Gamer.GPo.ToString()+"~0");
			Form.AddField("Quitter",DidQuit);
            
			WWW Call = new WWW("http://games.example/System/"+App.SystemName+"/GameUpdateCloud.php",Form);
			
			yield return Call;
		}   
	}
	
	/// <summary>
	/// Sections are separated by ",,,,". Section 0 holds comma fields: mode, opponent database id,
	/// escaped name and seed. Section 1 holds opponent priming data split by ",,,". A third section
	/// marks a simulated match and carries the opponent's recorded actions.
	/// </summary>
	public virtual void StartMatch(string Message) {
		Array DataSplit=Regex.Split(Message,",,,,");
		Array MatchInfo=((string)DataSplit[0]).Split(','); // this is to prime the first 25 cards in another players deck
		
		int TheNextMode=int.Parse((string)MatchInfo[0]);
		OpponentDatabaseID=int.Parse((string)MatchInfo[1]);
		if(GameMode==0) {
			OpponentName=WWW.UnEscapeURL(MatchInfo[2].ToString());
		}
		int OpponentSeed=int.Parse((string)MatchInfo[3]);
		
		if(DataSplit.length>2) {
			// this period is in simulation
			IsSim=true; 
            MatchActionOpp=(string)DataSplit[2];
            NextMode=TheNextMode;
			// A simulated match takes the server's mode and the negated opponent seed as they are.
			RandomSeed=OpponentSeed*-1;
		} else {
			// this is a real match
			IsSim=false; 
			
			// In a real match the mode is clamped to at least MinimumModeForMultiplayerSync and
			// the higher of the two is kept: ours 3, theirs 5, minimum 4 gives 5. The seed with
			// the larger magnitude wins, negated, so 120 against 450 gives -450.
			NextMode=Mathf.Clamp(NextMode,MinimumModeForMultiplayerSync,999);
			if(Mathf.Clamp(TheNextMode,MinimumModeForMultiplayerSync,999)>NextMode) {NextMode=Mathf.Clamp(TheNextMode,MinimumModeForMultiplayerSync,999);}
			if(Mathf.Abs(OpponentSeed)>Mathf.Abs(RandomSeed)) {RandomSeed=OpponentSeed*-1;}
			
			// Restarts by name so RetainingRandomSeed stays true for a fresh 10 seconds;
			// StopCoroutine with a string only stops coroutines started with the string overload.
			StopCoroutine("RetainRandomSeed");
			StartCoroutine("RetainRandomSeed");
		}
		
		Array DataSplit2=Regex.Split((string)DataSplit[1],",,,"); // for priming opponent cards
		// Plain SendMessage requires a receiver, so Unity logs an error if no component handles
		// MatchPrefixOpponent or BeginGame.
		SendMessage("MatchPrefixOpponent",DataSplit2);
		SendMessage("BeginGame",NextMode);
		FoundOpponent=true;
	}
    
	public virtual IEnumerator RetainRandomSeed() {
		RetainingRandomSeed=true;
		yield return new WaitForSeconds(10); //10 seconds
		RetainingRandomSeed=false;
	}
	
	public virtual void OnApplicationPause(bool pause) {}
	/// <summary>
	/// Losing focus during an unfinished match counts as a disconnect loss; regaining focus only
	/// resumes the ad.
	/// </summary>
	public virtual void OnApplicationFocus(bool GainedFocus) {
		if(GainedFocus==false) { //focus is lost - should be paused
			if(FoundOpponent && !GameEnded) {
				MultiplayerYouDisconnectedMidMatch();
			}
		} else { //focus has been gained back
			ResumeAd();
		}
	}
	public virtual void MultiplayerYouDisconnectedMidMatch() {
		// Records the loss before stopping the Game component's coroutines and loading game 0.
		Saver.Set("totalLosses",Saver.GetInt("totalLosses")+1);
		Popup(Loc.L("Disconnected"),Loc.L("YouDisconnected"));
		SendMessage("YouDisconnected",SendMessageOptions.DontRequireReceiver);
		if(!IsSim) {Menu.GameCenterYouDisconnected();}
		gameObject.GetComponent<Game>().StopAllCoroutines();
		StartCoroutine_Auto(Menu.LoadGame(0));
	}
	
	/// <summary>
	/// Rounds to the given number of places and strips a leading '0': 0.456 with 2 places gives
	/// ".46". If rounding to twice as many places gives the same value, one place is dropped, so
	/// 0.5 with 2 gives ".5". Zero places returns plain rounding.
	/// </summary>
	public virtual string MultiplayerTrimValue(float Variable,int SpotsAfterDecimal) { // for inputting into post strings
		float Mult=Mathf.Pow(10.0f,SpotsAfterDecimal);
		float MultSquared=Mathf.Pow(100.0f,SpotsAfterDecimal);
		string Rounded=(Mathf.Round(Variable*Mult)/Mult).ToString("F"+SpotsAfterDecimal);
		if(SpotsAfterDecimal!=0) {
			if(Mathf.Round(Variable*Mult)/Mult==Mathf.Round(Variable*MultSquared)/MultSquared) {Rounded=Variable.ToString("F"+(SpotsAfterDecimal-1));}
			if(Rounded.Substring(0,1)=="0") {Rounded=Rounded.Substring(1,Rounded.Length-1);}
		}
		return Rounded;
	}
	
	/// <summary>
	/// For a simulated match with nothing cached, it fetches rematch data from GameRetrieve for the
	/// current opponent. In a real match, after the field resets nothing else runs here, and
	/// rematch messages arrive through GameCenterSend.
	/// </summary>
	public virtual IEnumerator RematchProcessBegan() {
		WWW Call = null;
		bool UsingWWWRematch=true;
		RematchResponse=0; // 0=no response, 1=yes, -1=no
		WaitingForRematch=false;
		if(IsSim==UsingWWWRematch && RematchData.length==0) { // try to load rematch data from the server
			WWWForm Form = new WWWForm();
			Form.AddField("SystemName",App.MultiplayerName);
			Form.AddField("DeviceID",Settings.DeviceID);
			Form.AddField("GameMode",NextMode.ToString());
			Form.AddField("OpponentDatabaseID",OpponentDatabaseID);
			Form.AddField("Advantage",Menus.Advantage);
			Form.AddField("Level",Level().ToString());
			Form.AddField("Wins",Saver.GetInt("totalWins"));
			Form.AddField("Losses",Saver.GetInt("totalLosses"));
			Call = new WWW("http://games.example/System/"+App.SystemName+"/GameRetrieve.php",Form);
		}
		float Counter=0;
		float RandomWait=UnityEngine.Random.Range(0.5f,10.0f);
		float RandomQuitWait=UnityEngine.Random.Range(6.0f,25.0f);
		float WillRematch=UnityEngine.Random.Range(0.0f,1.0f);
		if(IsSim==UsingWWWRematch) { // simulation
			// The simulated opponent answers after a random 0.5–10 s and turns the rematch down
			// one time in five.
			while(Counter<RandomWait) {Counter+=Time.deltaTime; yield return null;}
			
			if(WillRematch<0.2f) {
				SendMessage("RematchDeniedByOpponent",SendMessageOptions.DontRequireReceiver);
				yield break;
			}
			// Cached entries are used one per rematch, from the front; FindMatch clears the cache.
			if(RematchData.length>0) {
				string CurrentData=(string)RematchData[0]; // in this case, take parts of the message and break up into gameover message and then the data for the next match
				RematchData.RemoveAt(0);
				StartCoroutine_Auto(RematchRequestedByOpponent(CurrentData)); // because this rematch is a sim, we never get the data back, because we told the match to restart already
			} else {
				while(!Call.isDone) {yield return null;} // wait a split second so that the server has a chance to save the data
				if(string.IsNullOrEmpty(Call.error)) {
					if(Call.text==string.Empty) { // server didn't have match data for us
						SendMessage("RematchDeniedByOpponent",SendMessageOptions.DontRequireReceiver);
					} else {
						RematchData=new Array(); // clear data
						// A reply is split on eight commas into a queue: the first entry starts
						// this rematch and the rest wait for later ones.
						RematchData=Regex.Split(Call.text,",,,,,,,,");
						string CurrentData=(string)RematchData[0]; // in this case, take parts of the message and break up into gameover message and then the data for the next match
						RematchData.RemoveAt(0);
					StartCoroutine_Auto(RematchRequestedByOpponent(CurrentData));
					}
				} else {
					SendMessage("RematchDeniedByOpponent",SendMessageOptions.DontRequireReceiver);
				}
			}
			Counter=0;
			// If the match is still simulated after a further 6–25 s, a denial is sent. It sets
			// RematchResponse to -1, so a pending RematchRequestedByOpponent will not start once
			// the player presses.
			while(Counter<RandomQuitWait) {Counter+=Time.deltaTime; yield return null;}
			if(IsSim==UsingWWWRematch) { // still
				SendMessage("RematchDeniedByOpponent",SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	public virtual IEnumerator RematchRequestedByOpponent(string Message) {
		// Waits until the player presses rematch, then starts only if no denial has changed the
		// response in the meantime.
		RematchResponse=1; // YES. aka, already wait for response
		Get("GameOverSpeech").guiText.text=Loc.L("GO_PlayAgain");
		
		while(!WaitingForRematch) {yield return null;}
		
		if(RematchResponse==1) { // YES
			RematchStart(Message);
		}
	}
	public virtual void RematchDeniedByOpponent() {
		IsRematch=false;
		RematchResponse=-1; // NO. aka, never wait for respone
		Get("GameOverSpeech").guiText.text=Loc.L("GO_GiveUp");
		Get("GameOverRematch").guiTexture.color=new Color(0.25f,0.25f,0.25f,0.5f); // hide button
		if(Get("GameOverRematchText")!=null) {Get("GameOverRematchText").guiText.material.color=new Color(0.25f,0.25f,0.25f,0.5f);}
	}
	/// <summary>
	/// A simulated rematch with data goes straight to StartMatch; otherwise
	/// GameCenterMatchmakerFoundMatch sends fresh sync data.
	/// </summary>
	public virtual void RematchStart(string Message) { // permitted to use other game object
		bool UsingWWWRematch=true; // local vs wwwrequest (cloud) sim
		
		HidRec("GameOver");
		IsRematch=true;
		
		if(IsSim==UsingWWWRematch && Message!=string.Empty) {
			StartMatch(Message);
		} else {
			StartCoroutine_Auto(GameCenterMatchmakerFoundMatch(string.Empty)); // doesn't need extra data
		}
	}
	public virtual IEnumerator RematchHideButton() {
		// Waits one frame so this frame's other hide and show calls finish first and don't undo
		// the greying.
		yield return null; // wait one frame so the rest of the hiding and rehiding is processed
		Get("GameOverRematch").guiTexture.color=new Color(0.25f,0.25f,0.25f,0.5f); // hide button
		if(Get("GameOverRematchText")!=null) {Get("GameOverRematchText").guiText.material.color=new Color(0.25f,0.25f,0.25f,0.5f);}
	}
	
	public virtual void RematchWasPressed(string Name) {
	    // WaitForRematchCue blocks the press, and WaitingForRematch makes repeat presses do
	    // nothing. In a real match the peer's Camera object is told to run
	    // RematchRequestedByOpponent.
	    if(Name=="GameOverRematch" && !WaitForRematchCue) {
			if(!WaitingForRematch) {
				WaitingForRematch=true;
				if(!IsSim){GameCenterSend("Camera","RematchRequestedByOpponent",string.Empty,true);}
				StartCoroutine_Auto(RematchHideButton());
			}
		} else if(Name=="GameOverQuit") {
			// A real match first tells the opponent no and disconnects; both kinds of match then
			// return to game 0.
			if(!IsSim) {
				GameCenterSend("Camera","RematchDeniedByOpponent",string.Empty,true);
				GameCenterYouDisconnected();
			}
			HidRec("GameOver");
			StartCoroutine_Auto(LoadGame(0));
		}
	}

	// server/backend stuff that doesn't really fit anywhere else
    public static IEnumerator InitializeGameCenter(int GameCenterWaitTime) { // pause to let the user see an opening ad
		// Google Play Games is activated before Authenticate, which reports to
		// GameServicesAuthenticationDone. Outside the editor, Amazon gets a persistent
		// GameCircleManager object and a client initialised for leaderboards only.
		yield return null; // just a safety
		if(AndroidStorefront()==AndroidStorefronts.Google) {
			GooglePlayGames.PlayGamesPlatform.DebugLogEnabled=true;
			// Activate the Google Play Games platform has to happen first thing
			GooglePlayGames.PlayGamesPlatform.Activate();
			
			Social.localUser.Authenticate(GameServicesAuthenticationDone);
		} else if(AndroidStorefront()==AndroidStorefronts.Amazon && !Application.isEditor) {
			GameObject GCManager = new GameObject ();
			GCManager.AddComponent(typeof(GameCircleManager));
			UnityEngine.Object.DontDestroyOnLoad(GCManager);
			
			bool usesLeaderboards=true;//<boolean> True if your derived GameObject uses leaderboards
			bool usesAchievements=false;//<boolean> True if your derived GameObject uses achievements
			bool usesWhispersync=false;//<boolean> True if your derived GameObject uses whispersync
			
			AGSClient.Init(usesLeaderboards,usesAchievements,usesWhispersync);
		}
    }
	
	public static bool GameCenterAuthenticated() {
		// Other storefronts always report false.
		return ((AndroidStorefront()==AndroidStorefronts.Google && GameServicesAuthenticated) || (AndroidStorefront()==AndroidStorefronts.Amazon && AGSClient.IsServiceReady()));
    }
	public static bool RealtimeMultiplayer() { // Google and iOS use Real time multiplayer, Amazon uses Turn based Multiplayer
		return (AndroidStorefront()!=AndroidStorefronts.Amazon && GameCenterAuthenticated());
    }
	
	public virtual IEnumerator GameCenterMatchmakerFoundMatch(string Message) { // in RealtimeMultiplayer games, this receives Match
		// GameCenterFoundMatchRecently blocks further sends for 4 seconds, so repeated calls in
		// that window send the StartMatch sync data only once.
		if(!GameCenterFoundMatchRecently) { // on Android it signals for opponents that have joined as well
			GameCenterSend("Camera","StartMatch",GameCenterGenerateSyncData(),true);
			GameCenterFoundMatchRecently=true;
			yield return new WaitForSeconds(4);
			GameCenterFoundMatchRecently=false;
		}
	}
}
