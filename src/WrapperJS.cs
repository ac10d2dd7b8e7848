/*
 * Forwards store, ad, leaderboard and achievement requests to a scene object named EvbebexManager
 * through Unity SendMessage, so neither side needs the other's types. Each request method first
 * finds and caches that object through VerifyEvbebexManager, then sends one message named after
 * itself, passing its string argument where it has one. Purchase and Restore first register this
 * GameObject as the receiver, so that results can be sent back to it. Awake sets the language and
 * sends it to the other scripts on this same GameObject.
 */
using UnityEngine;

[System.Serializable]
public class WrapperJS : MonoBehaviour
{
    GameObject EvbebexManager;
    // Use this for initialization
    public virtual void Awake()
    {
        Settings.SetLanguage();
        // The message reaches every script on this GameObject, and DontRequireReceiver keeps it
        // silent when none has SetLanguage. It must come after Settings.SetLanguage so that
        // Settings.Language is read after that call has run.
        SendMessage("SetLanguage",Settings.Language,SendMessageOptions.DontRequireReceiver);
    }
   
    public virtual void Purchase(string ItemID)
    {
        // The receiver is registered before the Purchase message. That registration omits
        // DontRequireReceiver, so Unity reports an error if the manager has no PurchaseReceiver
        // method.
        VerifyEvbebexManager();
        //设置监听，当购买完成等收到消息
        EvbebexManager.SendMessage("PurchaseReceiver", gameObject);
        //购买
        EvbebexManager.SendMessage("Purchase",ItemID, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// 恢复购买
    /// </summary>
    public virtual void Restore()
    {
        VerifyEvbebexManager();
        //设置监听，当购买完成等收到消息
        EvbebexManager.SendMessage("PurchaseReceiver",gameObject);
        // Unlike Purchase, this message carries no argument.
        EvbebexManager.SendMessage("Restore", SendMessageOptions.DontRequireReceiver);
    }

    public virtual void CacheEndAds() { 
        VerifyEvbebexManager();
        EvbebexManager.SendMessage("CacheEndAds",SendMessageOptions.DontRequireReceiver);
    }

    public virtual void FirstAd()
    {
        VerifyEvbebexManager();
        EvbebexManager.SendMessage("FirstAd",SendMessageOptions.DontRequireReceiver);
    }

    public virtual void MenuReturnAd()
    {
        VerifyEvbebexManager();
        EvbebexManager.SendMessage("MenuReturnAd", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// 公布得分
    /// </summary>
    public virtual void PublishingHighScore(string BoardAndScore) {
        VerifyEvbebexManager();
        // BoardAndScore travels as a single string, and only the receiving method splits it.
        EvbebexManager.SendMessage("PublishingHighScore", BoardAndScore, SendMessageOptions.DontRequireReceiver);
    }
    /// <summary>
    /// 展示得分榜
    /// </summary>
    public virtual void ShowLeaderboards() {
        VerifyEvbebexManager();
        EvbebexManager.SendMessage("ShowLeaderboards", SendMessageOptions.DontRequireReceiver);
    }
    public virtual void PublishingAchievement(string AchievementAndScore) {
        VerifyEvbebexManager();
        EvbebexManager.SendMessage("PublishingAchievement", AchievementAndScore, SendMessageOptions.DontRequireReceiver);
    }
    public virtual void ShowAchievements() {
        VerifyEvbebexManager();
        EvbebexManager.SendMessage("ShowAchievements", SendMessageOptions.DontRequireReceiver);
    }
    public virtual void VerifyEvbebexManager() {
        // Find runs only while the cached reference is null. If no object named EvbebexManager
        // exists, the field stays null and the SendMessage after this call throws.
        if(EvbebexManager==null) EvbebexManager=GameObject.Find("EvbebexManager");
    }
    /// <summary>
    /// Empty body.
    /// </summary>
    public virtual void Main()
    { }
}
[System.Serializable]
public enum AndroidStorefronts {
  Google = 0,
  Amazon = 1,
}

[System.Serializable]
public enum Controller {
  Down = 0,
  Began = 1,
  Ended = 2,
  Up = 3,
}

[System.Serializable]
public enum StickSelect {
  Up = 0,
  Down = 1,
  Left = 2,
  Right = 3,
}
