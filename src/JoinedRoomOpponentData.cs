using UnityEngine;

/// <summary>
/// One opponent in the online room, as the game server reports it. The country is the server's
/// one-based country id.
/// </summary>
[System.Serializable]
public class JoinedRoomOpponentData {
	public string id;
	public string name;
	public string country;
	public Sprite dp;
}
