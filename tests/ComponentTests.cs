// The test scenes and the small components, tried as a developer does: `add`, `set` and typed calls.
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

/// <summary>
/// Each test opens its own GameRun and disposes it, which resets the engine host and stops the
/// backend; with start: false the game is not started, so only the components the test adds exist.
/// </summary>
public class ComponentTests
{
	[Fact]
	public void ServerLogsEachConnectionAndClientSendsNetInitOnceConnected()
	{
		using (var run = new GameRun(start: false)) {
			run.Do("add TestServertSide");
			Assert.DoesNotContain("SendNetInitMsg", run.Do("add TestClientSide")); // nothing listens on 4000
			// Port 8888 is where the server added above is reached, as the isConnected check below
			// shows.
			run.Do("set TestClientSide.iServerPort 8888");
			// Both calls' output is joined, so the counts below cover two connections: two "Client
			// connected" lines per call, and one unknown message 12 per NetInit the client sends.
			string log = run.Do("TestClientSide.InitialiseClient") + run.Do("TestClientSide.InitialiseClient");
			Assert.True(TestClientSide.Instance.client.isConnected);
			Assert.Equal(4, log.Split('\n').Count(l => l.Trim() == "Client connected")); // the server's and the client's
			// The server has no handler for 12: the message arrives and is reported unknown.
			Assert.Equal(2, Regex.Matches(log, "Unknown message ID 12").Count);
		}
	}

	/// <summary>
	/// Both messages go into one writer and come out of one reader in the same order, so each
	/// Deserialize must read exactly the bytes its Serialize wrote, or Result would read from the
	/// wrong place.
	/// </summary>
	[Fact]
	public void NetInitAndResultRoundTripWithNegatives()
	{
		var w = new NetworkWriter();
		// Negative shorts travel as ushort; for example -1 is written as 0xFF 0xFF and ReadInt16
		// casts it back to -1.
		new NetInit { sNetVersion = -1, sMajorVersion = short.MinValue, sMinorVersion = 300, sPatchVersion = 4 }.Serialize(w);
		new Result { iResult = int.MinValue }.Serialize(w);
		var r = new NetworkReader(w);
		var init = new NetInit();
		init.Deserialize(r);
		Assert.Equal(new short[] { -1, short.MinValue, 300, 4 }, new[] { init.sNetVersion, init.sMajorVersion, init.sMinorVersion, init.sPatchVersion });
		var result = new Result();
		result.Deserialize(r);
		Assert.Equal(int.MinValue, result.iResult);
	}

	[Fact]
	public void TestTextRanksStartsAClientAndQuitsAfter240s()
	{
		using (var run = new GameRun(start: false)) {
			// NetworkManager is added first because adding _TestTEXT is expected to leave
			// NetworkManager.singleton with a client.
			run.Do("add NetworkManager");
			run.Do("add _TestTEXT");
			Assert.NotNull(NetworkManager.singleton.client);
			var t = GameRun.Find<_TestTEXT>();
			t.scorePlayer.AddRange(new[] { new TestRank { score = 10 }, new TestRank { score = 5 } });
			run.Do("_TestTEXT.OnEnable");
			// With scores 10 and 5 in that order, OnEnable leaves ranks 1 and 0.
			Assert.Equal(new[] { 1, 0 }, t.scorePlayer.Select(s => s.rank));
			// The waits of 238 s and 2 s bracket the 240 s after which the component asks the host
			// to quit.
			run.Wait(238);
			Assert.False(EngineHost.QuitRequested);
			run.Wait(2);
			Assert.True(EngineHost.QuitRequested);
		}
	}

	[Fact]
	public void ScorePostsPrintRepliesAndNicknameIsSaved()
	{
		using (var run = new GameRun()) {
			// Twenty simulated seconds let the started game load scene 1 and its topics before any
			// component is added.
			run.Wait(20);
			// The nickname comes from the backend's data, so the reply check below does not depend
			// on the data file's contents.
			string nickname = Backend.BackendData.FindUser("100000000000001").nickname;
			run.Do("add TestAddScire");
			Assert.Contains("\"nickname\":\"" + nickname + "\"", run.Do("TestAddScire.AddScore 120.5"));
			run.Do("add TestLoadAddScore");
			string log = run.Do("TestLoadAddScore.AddScore");
			// Two consecutive lines must match: "_rank" with digits, then "_rank" followed by the
			// nickname.
			Assert.Matches("_rank\\d+\\r?\\n_rank" + Regex.Escape(nickname), log);
			run.Do("add NickNameSaver");
			// The typed value keeps backslash and n as two characters; box1 shows them that way,
			// box2 as a real line break, with \r removed for Windows line endings.
			run.Do("set NickNameSaver.test1 two\\nlines");
			run.Do("NickNameSaver.OnEnable");
			Assert.Contains("box1: \"two\\nlines\"", run.Screen);
			Assert.Contains("box2: \"two\nlines\"", run.Screen.Replace("\r", ""));
			run.Do("NickNameSaver.SaveNickName");
			// Saving writes the fixed eleven-F nickname to user 100000000000000, not to the user
			// whose score was posted above.
			Assert.Equal("FFFFFFFFFFF", Backend.BackendData.FindUser("100000000000000").nickname);
		}
	}

	[Fact]
	public void ScoresKeepTheirDottedDecimalsOnACommaCulture()
	{
		// CurrentCulture is process-wide, so it is saved and restored in the finally block, which
		// runs before the run is disposed.
		CultureInfo culture = CultureInfo.CurrentCulture;
		using (var run = new GameRun()) try {
			run.Wait(20);
			// de-DE uses a comma as its decimal separator, so the checks below fail if "1300.5" or
			// "120.5" is parsed with the current culture.
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			UIManagerGamePlay.instance.SetPlayerScoreInTopic("1300.5");
			Assert.Equal(1300.5f, UIManagerGamePlay.instance.playerScoreFloatinSubject);
			// Topic_004 is added so the score posted below has a topic to be stored under.
			Backend.BackendData.Topics.Add(new Backend.Topic { id = "Topic_004" });
			run.Do("add TestAddScire");
			run.Do("TestAddScire.AddScore 120.5");
			// The posted 120.5 is kept by the backend as the whole number 120.
			Assert.Equal(120, Backend.BackendData.Score(Backend.BackendData.FindUser("100000000000001"), "Topic_004"));
		} finally {
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void TestLoadPngSizesSpritesAsTheDownloadedPngs()
	{
		using (var run = new GameRun()) {
			run.Wait(20);
			run.Do("add TestLoadPng");
			run.Do("set TestLoadPng.url1 https://cdn.quiz.example/a.png?width=64&height=32");
			run.Do("set TestLoadPng.url2 https://cdn.quiz.example/b.png?width=5");
			run.Do("TestLoadPng.Start");
			var png = GameRun.Find<TestLoadPng>();
			// The first URL gives both width and height, so the sprite is 64 by 32; the second
			// gives only a width, and its sprite comes out 5 by 5.
			Assert.Equal((64f, 32f), (png.bigImageSprite1.sprite.rect.width, png.bigImageSprite1.sprite.rect.height));
			Assert.Equal((5f, 5f), (png.bigImageSprite2.sprite.rect.width, png.bigImageSprite2.sprite.rect.height));
			// url3 is never set, so the third image keeps no sprite.
			Assert.Null(png.bigImageSprite3.sprite);
		}
	}

	[Fact]
	public void PlayerListGameShufflesMakesIdsAndReachesTheBackendOnlyThroughTheHostSetting()
	{
		using (var run = new GameRun()) {
			run.Wait(20);
			run.Do("add PlayerListGame");
			var list = GameRun.Find<PlayerListGame>();
			// Sorting finishedList4 checks that the shuffle holds each of 0 to 5 exactly once.
			Assert.Equal(Enumerable.Range(0, 6), list.finishedList4.OrderBy(n => n));
			string id = list.randomRoomID();
			// The pattern allows digits and the letters a to x in either case, so an id with y or
			// z fails.
			Assert.Matches("^[0-9a-xA-Z]{10}$", id);
			// For topic 1 the room setup prints ten lines starting with " question ".
			Assert.Equal(10, run.Do("PlayerListGame.SetUpRoomOnline 1 " + id).Split('\n').Count(l => l.StartsWith(" question ")));
			// With WWW_HOST cleared, the same call cannot reach the backend and logs the host
			// resolution error instead.
			System.Environment.SetEnvironmentVariable("WWW_HOST", null);
			Assert.Contains("SetUpRoomOnline Cannot resolve destination host", run.Do("PlayerListGame.SetUpRoomOnline 1 " + id));
		}
	}

	[Fact]
	public void SortOrderFindPlayersNewObjectAndScoreDigits()
	{
		using (var run = new GameRun(start: false)) {
			run.Do("add ssdsdsd");
			var s = GameRun.Find<ssdsdsd>();
			Assert.Equal(new[] { 3, 11, 12, 23, 26, 50 }, s.objListOrder);
			// The tagged object must exist before TestNumber is added; afterwards
			// findPlayerOnServer lists only this object.
			new GameObject("p").tag = "Player";
			run.Do("add TestNumber");
			Assert.Equal(["p"], s.findPlayerOnServer.Select(g => g.name));
			// The player field is set to the object named TestNumber, so NewObject creates a copy
			// named TestNumber(Clone).
			run.Do("set ssdsdsd.player TestNumber");
			run.Do("ssdsdsd.NewObject");
			Assert.NotNull(GameObject.Find("TestNumber(Clone)"));
			// The invariant culture uses commas for grouping; 1234567.8 is shown as 1,234,567, so
			// the fraction is dropped, not rounded up.
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			run.Do("add ssssss");
			run.Do("ssssss.FormGamePlay 1234567.8");
			Assert.Equal("1,234,567", GameRun.Find<ssssss>().playerScoreText.text);
		}
	}

	[Fact]
	public void GetDataCopiesScoresToItsClones()
	{
		using (var run = new GameRun(start: false)) {
			GameObject go = Scenes.Root("GetData", typeof(GetData));
			var data = go.GetComponent<GetData>();
			for (int i = 0; i < 2; i++) {
				data.scorePlayer.Add(Scenes.Root("score" + i, typeof(PlayerFBProfile)));
				data.scorePlayer[i].GetComponent<PlayerFBProfile>().playerScoreFloat = 10 + i;
				data.cloneScorePlayer.Add(Scenes.Root("clone" + i, typeof(PlayerFBProfile)).GetComponent<PlayerFBProfile>());
			}
			data.DDDD = 7;
			// The root is activated only after both lists are filled, so the copy made on enable
			// sees two scores and two clones.
			go.SetActive(true);
			Assert.Equal(new[] { 10f, 11f }, data.cloneScorePlayer.Select(c => c.playerScoreFloat));
			run.Wait(0.1f);
			// After 0.1 s the first score is still 10 and DDDD has gone from 7 to 10.
			Assert.Equal((10f, 10), (data.scorePlayer[0].GetComponent<PlayerFBProfile>().playerScoreFloat, data.DDDD));
		}
	}

	[Fact]
	public void ShowDebugToggleAndUIManagerChoiceSwap()
	{
		using (var run = new GameRun(start: false)) {
			run.Do("add ShowDebug");
			GameObject edit = GameRun.Find<ShowDebug>().showEdit;
			run.Do("mouse 1");
			Assert.True(edit.activeSelf);
			run.Do("key L");
			Assert.False(edit.activeSelf);
			// After L is pressed again directly on the host, a right click no longer shows the
			// edit panel.
			EngineHost.PressKey(KeyCode.L);
			run.Do("mouse 1");
			Assert.False(edit.activeSelf);

			run.Do("add UIManager");
			UIManager ui = GameRun.Find<UIManager>();
			ui.buttonsChoice[0].transform.position = new Vector3(1, 2, 0);
			ui.buttonsChoice[5].GetComponent<UnityEngine.UI.Image>().sprite = ui.choiceWrong;
			// Button 5 takes button 0's position, button 0 goes to the origin, and every button,
			// including the one set to choiceWrong, returns to choiceNormal.
			run.Do("UIManager.NewPositionButton 0 5");
			Assert.Equal(new Vector3(1, 2, 0), ui.buttonsChoice[5].transform.position);
			Assert.Equal(Vector3.zero, ui.buttonsChoice[0].transform.position);
			Assert.All(ui.buttonsChoice, b => Assert.Same(ui.choiceNormal, b.GetComponent<UnityEngine.UI.Image>().sprite));
		}
	}

	[Fact]
	public void ProfileAndNicknamePopUpShowWhatTheyAreGiven()
	{
		using (var run = new GameRun()) {
			run.Wait(20);
			run.Do("add TopPlayerProfile");
			var top = GameObject.Find("TopPlayerProfile").GetComponent<TopPlayerProfile>();
			run.Do("TopPlayerProfile.SetUpProfile 100000000000003");
			Assert.Equal(128f, top.playerImage.sprite.rect.width);
			// Without an id: the default picture and no name (GetTopic's rows take the id path).
			run.Do("set TopPlayerProfile.fbId");
			run.Do("TopPlayerProfile.SetUpProfileByFbId");
			run.Wait(1);
			Assert.Equal(("imageDefaults", ""), (top.playerImage.sprite.name, top.playerName.text));

			// A seat that loads its own picture loads it again on each enable after a disable cleared it.
			run.Do("add PlayerFBProfile");
			var seat = GameObject.Find("PlayerFBProfile").GetComponent<PlayerFBProfile>();
			run.Do("set PlayerFBProfile.fbId 100000000000003");
			run.Do("set PlayerFBProfile.isLoadNet true");
			// The loop runs twice so that a second enable after a disable is shown to reload the
			// picture too.
			for (int i = 0; i < 2; i++) {
				seat.gameObject.SetActive(false);
				Assert.Null(seat.playerImage.sprite);
				seat.gameObject.SetActive(true);
				run.Wait(1);
				Assert.NotNull(seat.playerImage.sprite);
			}

			run.Do("add SetUpNickNamePopUp");
			var popUp = GameObject.Find("SetUpNickNamePopUp");
			// The score is passed and shown as text, so "1,200" appears unchanged.
			run.Do("SetUpNickNamePopUp.SetUpData Bob Football 1,200");
			Assert.Contains("nickName: \"Bob\"\n  msg_topic: \"Football\"\n  msg_score: \"1,200\"", run.Screen.Replace("\r", ""));
			// With this nickname the pop-up is hidden instead of filled.
			run.Do("SetUpNickNamePopUp.SetUpData มือใหม่ Football 0");
			Assert.False(popUp.activeSelf);
		}
	}

	[Fact]
	public void PlayerLogsTheProfileAsXml()
	{
		using (var run = new GameRun()) {
			run.Wait(20);
			run.Do("set FacebookManager.faceBookId 42");
			// The angle brackets in the name check that XML escaping survives the round trip.
			run.Do("set FacebookManager.faceBookName Ann <Lee>");
			run.Do("add _TestTEXT");
			// Singleline lets the pattern span lines, cutting the XML document out of the rest of
			// the log.
			string xml = Regex.Match(run.Do("PlayerGamePlay.CreateXML"), "<\\?xml.*</GameDataProfile>", RegexOptions.Singleline).Value;
			var back = (GameDataProfile)new XmlSerializer(typeof(GameDataProfile)).Deserialize(new StringReader(xml));
			// The first name is never set, so it comes back null.
			Assert.Equal(("42", "Ann <Lee>", null), (back.faceBookId, back.faceBookName, back.faceBookFirstName));
		}
	}
}
