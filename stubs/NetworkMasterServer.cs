// Stand-in for the game's room server (its master server), a plain stand-in that lets the game run:
// it takes the join message (150), answers 160, seats up to four players of one topic in a
// GameRoomsNormal, fills the empty seats with bots and drives the match through the game's own
// server-side methods. Compiled with the game's scripts (src/Game.csproj) because it calls them.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class NetworkMasterServer : MonoBehaviour
{
    public static NetworkMasterServer instance;

    public int masterServerPort = 7777;
    public GameObject playerPrefab;                 // the bots' prefab; NetworkManager's player prefab when unset

    // Timing, in seconds, read from PlayerGamePlay: after RpcStartGamePlay the first question's timer
    // starts 4 s later (CountWaitinTime counts 5 down once a second) and runs 14 s (countDownQuestion =
    // 13 + 1); after RpcNextQuestion the next timer starts 2 s later (GoNextAnswer) and runs 14 s.
    // One spare second each, so the client shows every question to its end.
    public float waitForPlayers = 3f;
    public float loadTimeout = 30f;
    public float firstQuestionTime = 19f;
    public float questionTime = 17f;

    public List<GameObject> findPlayerOnServer = new List<GameObject>();
    public List<GameRoomsNormal> rooms = new List<GameRoomsNormal>();

    const int seats = 4;
    const int questions = 10;
    readonly List<GameRoomsNormal> openRooms = new List<GameRoomsNormal>();
    readonly List<GameObject> bots = new List<GameObject>();
    static readonly string[] botNames = { "Somchai", "Malee", "Niran", "Kanya", "Arthit", "Suda" };

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        NetworkServer.Listen(masterServerPort);
        NetworkServer.RegisterHandler(MasterMsgTypes.RegisterHostId, OnServerRegisterHost);
    }

    public void NewPlayerOnServer(GameObject player)
    {
        findPlayerOnServer.RemoveAll(p => p == null);
        if (!findPlayerOnServer.Contains(player)) findPlayerOnServer.Add(player);
    }

    void OnServerRegisterHost(NetworkMessage netMsg)
    {
        MasterMsgTypes.RegisterHostMessage msg = netMsg.ReadMessage<MasterMsgTypes.RegisterHostMessage>();
        GameObject player = netMsg.conn.playerControllers.Count > 0 ? netMsg.conn.playerControllers[0].gameObject : null;
        MasterMsgTypes.RegisteredHostMessage answer = new MasterMsgTypes.RegisteredHostMessage();
        if (player == null || string.IsNullOrEmpty(msg.gameTypeName))
        {
            answer.resultCode = (int)MasterMsgTypes.NetworkMasterServerEvent.Error;
            netMsg.conn.Send(MasterMsgTypes.RegisteredHostId, answer);
            return;
        }
        NewPlayerOnServer(player);
        RemovePlayerInRoom(player);
        GameRoomsNormal room = openRooms.Find(r => r.roomType == msg.gameTypeName && r.playerName.Count < seats);
        if (room == null)
        {
            room = new GameRoomsNormal();
            room.roomID = RandomRoomID();
            room.roomType = msg.gameTypeName;
            rooms.Add(room);
            openRooms.Add(room);
            StartCoroutine(RunRoom(room));
        }
        room.playerName.Add(player);
        Debug.Log("Room " + room.roomID + " (" + room.roomType + ") seats " + msg.playerName);
        answer.resultCode = (int)MasterMsgTypes.NetworkMasterServerEvent.RegistrationSucceeded;
        netMsg.conn.Send(MasterMsgTypes.RegisteredHostId, answer);
    }

    IEnumerator RunRoom(GameRoomsNormal room)
    {
        yield return new WaitForSeconds(waitForPlayers);
        openRooms.Remove(room);
        if (!HasPlayers(room)) { RemoveRoom(room.roomID); yield break; }

        room.playerName.RemoveAll(p => p == null);
        while (room.playerName.Count < seats) room.playerName.Add(SpawnBot(room));
        yield return null; // the bots' Start

        GameObject[] seated = room.playerName.ToArray();
        ForEachSeat(room, p => p.GetComponent<PlayerRoom>().InitNewRoom(room));
        Drive(room, g => g.ClientRpcLoadGamePlay(), b => b.RpcLoadGamePlay());

        for (float waited = 0; !AllLoaded(room); waited += 0.5f)
        {
            if (!rooms.Contains(room)) yield break;
            if (!HasPlayers(room)) { RemoveRoom(room.roomID); yield break; }
            if (waited >= loadTimeout)
            {
                Debug.Log("Room " + room.roomID + " failed to load");
                foreach (GameObject p in seated)
                {
                    if (p == null) continue;
                    NetworkServer.RunAsServer(() =>
                    {
                        p.GetComponent<PlayerGamePlay>().RpcWaitingRoomFailed();
                        p.GetComponent<PlayerRoom>().RoomFail();
                    });
                }
                RemoveRoom(room.roomID);
                yield break;
            }
            yield return new WaitForSeconds(0.5f);
        }

        Drive(room, g => g.ClientRpcStartGamePlay(), b => b.RpcStartGamePlay());
        yield return StartCoroutine(Hold(room, firstQuestionTime));
        for (int q = 1; q < questions && rooms.Contains(room); q++)
        {
            Drive(room, g => g.ClientNextQuestion(), b => b.ClientNextQuestion());
            yield return StartCoroutine(Hold(room, questionTime));
        }
        if (!rooms.Contains(room)) yield break;
        Drive(room, g => g.ClienStopGamePlay(), b => b.ClienStopGamePlay());
        rooms.Remove(room); // each bot destroys itself ten seconds later (PlayerGamePlay.DestroyBot)
        foreach (GameObject p in seated) bots.Remove(p);
    }

    // Waits, ending the room early when no player is left in it.
    IEnumerator Hold(GameRoomsNormal room, float seconds)
    {
        for (float t = 0; t < seconds; t += 0.5f)
        {
            if (!rooms.Contains(room)) yield break;
            if (!HasPlayers(room)) { RemoveRoom(room.roomID); yield break; }
            yield return new WaitForSeconds(seconds - t < 0.5f ? seconds - t : 0.5f);
        }
    }

    void ForEachSeat(GameRoomsNormal room, System.Action<GameObject> call)
    {
        foreach (GameObject p in room.playerName.ToArray())
        {
            if (p != null) NetworkServer.RunAsServer(() => call(p));
        }
    }

    // A player object whose script is PlayerGamePlayBot instead of PlayerGamePlay gets that script's calls.
    void Drive(GameRoomsNormal room, System.Action<PlayerGamePlay> call, System.Action<PlayerGamePlayBot> botScript)
    {
        ForEachSeat(room, p =>
        {
            if (p.GetComponent<PlayerGamePlay>() != null) call(p.GetComponent<PlayerGamePlay>());
            else botScript(p.GetComponent<PlayerGamePlayBot>());
        });
    }

    bool AllLoaded(GameRoomsNormal room)
    {
        foreach (GameObject p in room.playerName)
        {
            if (p != null && !(p.GetComponent<PlayerGamePlay>() != null ? p.GetComponent<PlayerGamePlay>().isLoaded : p.GetComponent<PlayerGamePlayBot>().isLoaded)) return false;
        }
        return true;
    }

    bool HasPlayers(GameRoomsNormal room)
    {
        foreach (GameObject p in room.playerName)
        {
            if (p != null && !bots.Contains(p)) return true;
        }
        return false;
    }

    GameObject SpawnBot(GameRoomsNormal room)
    {
        List<string> names = new List<string>(botNames);
        foreach (GameObject p in room.playerName) names.Remove(p.GetComponent<PlayerID>().playerRealName);
        GameObject prefab = playerPrefab != null ? playerPrefab : NetworkManager.singleton.playerPrefab;
        GameObject bot = Instantiate(prefab);
        bot.GetComponent<PlayerID>().isBot = true;
        bot.GetComponent<PlayerScore>().isBot = true;
        bot.GetComponent<PlayerGamePlay>().isBot = true;
        NetworkServer.RunAsServer(() =>
        {
            NetworkServer.Spawn(bot);
            bot.GetComponent<PlayerID>().NetworkplayerRealName = names[Random.Range(0, names.Count)];
            bot.GetComponent<PlayerID>().NetworkplayerFbID = "0";
        });
        bots.Add(bot);
        return bot;
    }

    string RandomRoomID()
    {
        const string characters = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";
        string id = string.Empty;
        for (int i = 0; i < 10; i++) id += characters[Random.Range(0, characters.Length)];
        return id;
    }

    GameRoomsNormal RoomOf(GameObject player)
    {
        return rooms.Find(r => r.playerName.Contains(player));
    }

    // Ends a room: it leaves the list and its bots are destroyed.
    public void RemoveRoom(string roomId)
    {
        GameRoomsNormal room = rooms.Find(r => r.roomID == roomId);
        if (room == null) return;
        rooms.Remove(room);
        openRooms.Remove(room);
        foreach (GameObject p in room.playerName)
        {
            if (bots.Remove(p) && p != null) NetworkServer.Destroy(p);
        }
    }

    // A player gave up during the match: out of its room; a room left with bots only ends.
    public void RemovePlayerGiveUp(GameObject player)
    {
        RemovePlayerInRoom(player);
    }

    // A player left its room (waiting or playing): out of its room; a room left with bots only ends.
    public void RemovePlayerInRoom(GameObject player)
    {
        GameRoomsNormal room = RoomOf(player);
        if (room == null) return;
        room.playerName.Remove(player);
        if (!HasPlayers(room) && !openRooms.Contains(room)) RemoveRoom(room.roomID);
    }
}
