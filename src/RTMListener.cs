using System.Text;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine;

// Receives the real-time room's messages ("Object|Function|Data", as GameCenterSend writes them) and
// delivers each to its object.
public class RTMListener : RealTimeMultiplayerListener
{
	public void OnRoomConnected(bool Success)
	{
		Menus.GameServicesInRoom = Success;
	}
	public void OnLeftRoom()
	{
		Menus.GameServicesInRoom = false;
	}
	public void OnRealTimeMessageReceived(bool IsReliable, string SenderId, byte[] Data)
	{
		string[] Parts = Encoding.UTF8.GetString(Data).Split(new char[] { '|' }, 3);
		GameObject.Find(Parts[0]).SendMessage(Parts[1], Parts[2]);
	}
}
