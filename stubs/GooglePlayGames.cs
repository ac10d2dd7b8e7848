// Stand-in for the Google Play Games plug-in, whose sign-in and real-time rooms cannot be had here.
// A quick game's room waits for its one peer, which the host makes join (PeerJoins). The peer mirrors
// each message sent to all: it is handed back to the room's listener as a peer running the same
// build would receive it. Messages sent while no peer is in the room go nowhere.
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
		bool PeerInRoom;
		public void CreateQuickGame(RealTimeMultiplayerListener Listener)
		{
			this.Listener = Listener;
			PeerInRoom = false;
		}
		// Not the plug-in's: the peer joins the waiting room, which connects; false when none waits.
		public bool PeerJoins()
		{
			if (Listener == null || PeerInRoom) return false;
			PeerInRoom = true;
			Listener.OnRoomConnected(true);
			return true;
		}
		public void SendMessageToAll(bool Reliable, byte[] Data)
		{
			if (PeerInRoom) Listener.OnRealTimeMessageReceived(Reliable, "mirror", Data);
		}
		public void LeaveRoom()
		{
			RealTimeMultiplayerListener Left = Listener;
			Listener = null;
			PeerInRoom = false;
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
