// Stand-in for the game's own server: always reachable; it logs and keeps each message that it receives.
// The room's data and events are set on GlobalUtility by the host, as the server would.
using System.Collections.Generic;
using UnityEngine;

public static class GameServer
{
    public static readonly List<string> messages = new List<string>();

    public static bool Connect() => true;

    public static void Send(string json)
    {
        Debug.Log("Server received: " + json);
        messages.Add(json);
    }
}
