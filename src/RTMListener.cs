using System.Text;
using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine;

// Receives the real-time room's messages ("Object|Function|Data", as GameCenterSend writes them) and
// delivers each to its object. A joined room hands its match to the game; a left room is followed by
// a new one, for the next opponent.
public class RTMListener : RealTimeMultiplayerListener
{
	public void OnRoomConnected(bool Success)
	{
		Menus.GameServicesInRoom = Success;
		if (Success) Menus.Menu.StartCoroutine(Menus.Menu.GameCenterMatchmakerFoundMatch(string.Empty));
	}
	public void OnLeftRoom()
	{
		Menus.GameServicesInRoom = false;
		PlayGamesPlatform.Instance.RealTime.CreateQuickGame(this);
	}
	public void OnRealTimeMessageReceived(bool IsReliable, string SenderId, byte[] Data)
	{
		string[] Parts = Encoding.UTF8.GetString(Data).Split(new char[] { '|' }, 3);
		GameObject.Find(Parts[0]).SendMessage(Parts[1], Parts[2]);
	}
}
