// Stand-in for the Google Play Games plug-in, whose sign-in and real-time rooms cannot be had here.
// Its one room has a mirror peer: each message sent to all is handed back to the room's listener as
// a peer running the same build would receive it.
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static bool DebugLogEnabled;
		public static readonly PlayGamesPlatform Instance = new PlayGamesPlatform();
		public readonly RealTimeRoom RealTime = new RealTimeRoom();
		public static PlayGamesPlatform Activate() { Debug.Log("Play Games platform activated"); return Instance; }
	}

	public class RealTimeRoom
	{
		RealTimeMultiplayerListener Listener;
		public void CreateQuickGame(RealTimeMultiplayerListener Listener)
		{
			this.Listener = Listener;
			Listener.OnRoomConnected(true);
		}
		public void SendMessageToAll(bool Reliable, byte[] Data)
		{
			if (Listener != null) Listener.OnRealTimeMessageReceived(Reliable, "mirror", Data);
		}
		public void LeaveRoom()
		{
			RealTimeMultiplayerListener Left = Listener;
			Listener = null;
			if (Left != null) Left.OnLeftRoom();
		}
	}
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
	public interface RealTimeMultiplayerListener
	{
		void OnRoomConnected(bool Success);
		void OnLeftRoom();
		void OnRealTimeMessageReceived(bool IsReliable, string SenderId, byte[] Data);
	}
}
