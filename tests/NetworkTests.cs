// Joining a match (issue 6): a topic's JointGame reaches the room server, which seats the player
// with bots and loads the room; no server on the topic's port; leaving; what they rest on.
using System;
using System.Linq;
using Unity;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class NetworkTests
{
	/// <summary>
	/// Shortcut to the static UI manager that every test reads.
	/// </summary>
	static UIManagerGamePlay Ui => UIManagerGamePlay.instance;

	/// <summary>Signed in and topic 1's page open.</summary>
	static GameRun SignedIn()
	{
		// Signs in as the first test user and opens topic 1, so that JointGame has a topic to
		// join.
		var run = GameRun.SignedIn("100000000000001");
		run.Do("icon1.OnClick");
		return run;
	}

	/// <summary>
	/// Creates an object with the given components and spawns it on the server; the callers start
	/// NetworkServer listening first.
	/// </summary>
	static GameObject Spawned(params Type[] components)
	{
		var go = new GameObject("net", components);
		NetworkServer.Spawn(go);
		return go;
	}

	[Fact]
	public void JoiningSeatsThePlayerWithBotsAndLoadsTheRoom()
	{
		using (var run = SignedIn()) {
			run.Do("UIManagerGamePlay.JointGame");
			// After two seconds the search panel is up and the join has reached the server's log.
			run.Wait(2);
			Assert.True(Ui.searchInGamePlay.activeInHierarchy);
			Assert.True(NetworkMasterClient.singleton.clickJoint);
			Assert.Contains("seats Player1", run.Log);

			// Five more seconds lets the room seat its bots and load its questions.
			run.Wait(5);
			SetUpProfile seats = Ui.countWaitingTime.GetComponent<SetUpProfile>();
			Assert.True(seats.gameObject.activeInHierarchy);
			// The local player takes seat 0, which shows a real picture, while the three other
			// seats show the default image.
			Assert.Equal("Somchai", seats.profile[0].playerName.text);
			Assert.Equal("Somchai", Ui.playerNameZone1.text);
			Assert.Equal("Quiz King", Ui.localPlayerObject.GetComponent<PlayerID>().PlayerNickName);
			Assert.NotNull(seats.profile[0].playerImage.sprite);
			Assert.NotEqual(Ui.defaultImageProfile, seats.profile[0].playerImage.sprite);
			foreach (SetPlayerProfile bot in seats.profile.Skip(1)) {
				Assert.NotEmpty(bot.playerName.text);
				Assert.Equal(Ui.defaultImageProfile, bot.playerImage.sprite);
			}
			// Four distinct names mean the bots' names differ from the player's name and from each
			// other.
			Assert.Equal(4, seats.profile.Select(s => s.playerName.text).Distinct().Count());

			PlayerGamePlay me = Ui.playerGamePlayerS;
			Assert.Equal(10, me.questionList.Count);
			// Each non-empty question image must have a loaded sprite of the same name, compared
			// as sorted lists so the order does not matter.
			Assert.Equal(me.questionList.Select(q => q.image).Where(i => i != "").OrderBy(i => i),
				me.imageList.Where(s => s != null).Select(s => s.name).OrderBy(i => i));
			GameRoomsNormal room = NetworkMasterServer.instance.rooms.Single();
			Assert.Equal(4, room.playerName.Count);
			// All four seated players, bots included, report their questions loaded.
			Assert.All(room.playerName, p => Assert.True(p.GetComponent<PlayerGamePlay>().isLoaded));
		}
	}

	[Fact]
	public void NoServerOnTheTopicsPortShowsThePopup()
	{
		using (var run = SignedIn()) {
			// Points the join at a port where no room server listens.
			run.Do("set UIManagerGamePlay.jointGamePort 7778");
			run.Do("UIManagerGamePlay.JointGame");
			run.Wait(3);
			Assert.True(Ui.errorPopUp.activeSelf);
			// The popup carries the fixed connect-failure text, and no room is made.
			Assert.Equal("ไม่สามารถติดต่อกับเซิร์ฟเวอร์ได้", Ui.errorPopUpText.text);
			Assert.Empty(NetworkMasterServer.instance.rooms);
			// The player's commands never reach a server either.
			Assert.True(string.IsNullOrEmpty(Ui.localPlayerObject.GetComponent<PlayerID>().PlayerNickName));
		}
	}

	[Fact]
	public void ARoomThatNeverLoadsFailsBackToTheMenu()
	{
		using (var run = SignedIn()) {
			run.Do("UIManagerGamePlay.JointGame");
			run.Wait(2);
			// The 35-second wait that follows gives the room time to give up after the backend is
			// stopped.
			Backend.BackendServer.Stop(); // the room's questions cannot load
			run.Wait(35);
			Assert.Equal("ขออภัยมีข้อผิดพลาด ในการค้นหาผู้เล่น โปรดลองใหม่อีกครั้ง", Ui.errorPopUpText.text);
			Assert.True(Ui.categoryIcon.activeSelf && !Ui.gamePanel.activeSelf);
			Assert.Empty(NetworkMasterServer.instance.rooms);
			// -1 is the seat position of a player left without a room.
			Assert.Equal(-1, Ui.localPlayerObject.GetComponent<PlayerRoom>().playerPosition);
		}
	}

	/// <summary>
	/// Each row gives the UI method, whether the menu shows after it, and whether a new client is
	/// connected 1.1 s later; only LogOut leaves no client at all.
	/// </summary>
	[Theory]
	[InlineData("PlayerExitWaitingRoom", true, true)]
	[InlineData("PlayerExitApp", true, true)]
	[InlineData("PlayerReConnect", false, true)]
	[InlineData("LogOut", false, false)]
	public void LeavingDropsTheClient(string method, bool menu, bool reconnects)
	{
		using (var run = SignedIn()) {
			run.Do("UIManagerGamePlay.JointGame");
			run.Wait(2);
			GameObject old = Ui.localPlayerObject;
			run.Do("UIManagerGamePlay." + method);
			// Every path first drops the client, destroys the old player object and closes all
			// server connections.
			Assert.Null(NetworkManager.singleton.client);
			Assert.True(old == null);
			Assert.Empty(NetworkServer.connections);
			Assert.Equal(menu, Ui.categoryIcon.activeSelf && !Ui.gamePanel.activeSelf);

			run.Wait(1.1f);
			Assert.Equal(reconnects, NetworkManager.singleton.client != null && NetworkManager.singleton.client.isConnected);
			Assert.Equal(reconnects, Ui.localPlayerObject != null);
			// Three more seconds lets the room server drop the emptied room.
			run.Wait(3);
			Assert.Empty(NetworkMasterServer.instance.rooms);
		}
	}

	[Fact]
	public void AnErrorAnswerTellsThePlayerAndStartsAFreshClient()
	{
		using (var run = SignedIn()) {
			run.Do("UIManagerGamePlay.JointGame");
			run.Wait(2);
			GameObject old = Ui.localPlayerObject;
			// A set with no value changes the join's game type, so the next join answers with an
			// error, as the text box check shows.
			run.Do("set UIManagerGamePlay.jointGameType");
			run.Do("UIManagerGamePlay.JointGame");
			Assert.Equal("เกิดข้อผิดพลาดในการเข้าร่วมเล่นเกม", Ui.TextBoxText.text);
			Assert.True(old == null);
			// The click flag is set again for the fresh client, which is connected 1.1 s later.
			Assert.True(NetworkMasterClient.singleton.clickJoint);
			run.Wait(1.1f);
			Assert.True(NetworkManager.singleton.client.isConnected);
		}
	}

	[Fact]
	public void JoinMessagesRoundTripThroughTheWriterAndReader()
	{
		var writer = new NetworkWriter();
		// Both messages go into one writer, so reading them back in order also checks that each
		// message reads exactly its own bytes.
		new MasterMsgTypes.RegisterHostMessage { gameTypeName = "3", playerName = "ผู้เล่น7", hostPort = 7777 }.Serialize(writer);
		new MasterMsgTypes.RegisteredHostMessage { resultCode = (int)MasterMsgTypes.NetworkMasterServerEvent.Error }.Serialize(writer);
		var reader = new NetworkReader(writer.ToArray());
		var join = reader.ReadMessage<MasterMsgTypes.RegisterHostMessage>();
		var answer = reader.ReadMessage<MasterMsgTypes.RegisteredHostMessage>();
		Assert.Equal(("3", "ผู้เล่น7", 7777), (join.gameTypeName, join.playerName, join.hostPort));
		Assert.Equal(MasterMsgTypes.NetworkMasterServerEvent.Error, (MasterMsgTypes.NetworkMasterServerEvent)answer.resultCode);
		// Equal positions show that the reader consumed all the bytes written, no more and no
		// fewer.
		Assert.Equal(writer.Position, reader.Position);
	}

	[Fact]
	public void RoomArrayRoundTripsAndANullArrayComesBackEmpty()
	{
		// connectionId 70000 is above 65535, so the round trip checks that the id keeps its full
		// value.
		var room = new MasterMsgTypes.Room { name = "Football", comment = "ห้อง", passwordProtected = true, playerLimit = 4,
			hostIp = "127.0.0.1", hostPort = 7777, connectionId = 70000 };
		var writer = new NetworkWriter();
		// The second element is a default Room, whose strings come back empty.
		GeneratedNetworkCode._WriteArrayRoom_None(writer, new[] { room, new MasterMsgTypes.Room() });
		// A null array written after the two-room array is expected to read back as an empty
		// array.
		GeneratedNetworkCode._WriteArrayRoom_None(writer, null);
		var reader = new NetworkReader(writer.ToArray());
		MasterMsgTypes.Room[] rooms = GeneratedNetworkCode._ReadArrayRoom_None(reader);
		Assert.Equal(2, rooms.Length);
		Assert.Equivalent(room, rooms[0]);
		Assert.Equal(("", "", false, 0), (rooms[1].name, rooms[1].hostIp, rooms[1].passwordProtected, rooms[1].connectionId));
		Assert.Empty(GeneratedNetworkCode._ReadArrayRoom_None(reader));
		Assert.Equal(writer.Position, reader.Position);
	}

	[Fact]
	public void PlayerRoomTakesItsSeatPosition()
	{
		using (var run = new GameRun(start: false)) {
			NetworkServer.Listen(7777);
			var room = new GameRoomsNormal { roomID = "r1", roomType = "2" };
			// Three spawned players in seat order; the third is the one checked.
			for (int i = 0; i < 3; i++) room.playerName.Add(Spawned(typeof(NetworkIdentity), typeof(PlayerRoom)));
			PlayerRoom seat = room.playerName[2].GetComponent<PlayerRoom>();
			seat.InitNewRoom(room);
			// Seat index 2 becomes the position, and the room's id, type and player count of 3 are
			// copied.
			Assert.Equal((2, "r1", "2", 3), (seat.playerPosition, seat.roomId, seat.roomType, seat.limitPlayer));
		}
	}

	[Fact]
	public void ProxCheckerAddsNoObserver()
	{
		using (var run = new GameRun(start: false)) {
			NetworkServer.Listen(7777);
			// With one connected client, the plain object gets exactly one observer.
			new NetworkClient().Connect("127.0.0.1", 7777);
			NetworkIdentity plain = Spawned(typeof(NetworkIdentity)).GetComponent<NetworkIdentity>();
			NetworkIdentity checkedOne = Spawned(typeof(NetworkIdentity), typeof(ProxChecker)).GetComponent<NetworkIdentity>();
			plain.RebuildObservers(true);
			checkedOne.RebuildObservers(true);
			Assert.Single(plain.observers);
			// ProxChecker leaves the observer set empty even with a client connected.
			Assert.Empty(checkedOne.observers);
		}
	}
}
