// Issue 9: the more-games popup, the server notice and the anti-cheat path, through the start.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using Backend;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class MoreGamesTests
{
	/// <summary>
	/// The signed-in user's id; the hack tests expect it to be the single id in the backend's hack
	/// reports.
	/// </summary>
	const string User = "100000000000001";

	/// <summary>A copy of the backend's data file with one list replaced.</summary>
	static string Data(string key, string json) => GameRun.DataFile(d => d[key] = JsonNode.Parse(json));

	/// <summary>
	/// Builds one game entry of the popup list as JSON. A null platform or image leaves that key
	/// out. image_android is written empty unless android is given, and link_android is always
	/// empty. For example, Game("Any", null, "any", link) has no platform key and an image_default
	/// ending in "any.png".
	/// </summary>
	static string Game(string name, string platform, string image, string link, string android = "")
	{
		return "{\"name\":\"" + name + "\"," + (platform == null ? "" : "\"platform\":\"" + platform + "\",")
			+ (image == null ? "" : "\"image_default\":\"https://img.example/" + image + ".png\",")
			+ "\"image_android\":\"" + (android == "" ? "" : "https://img.example/" + android + ".png") + "\","
			+ "\"link_default\":\"" + link + "\",\"link_android\":\"\"}";
	}

	/// <summary>
	/// Reads the popup grid's children in order as "sprite-name link" strings, so a test can
	/// compare both what each button shows and where it leads. Every child must carry a
	/// ButtonGameLink.
	/// </summary>
	static string[] Games(UIPopUp popUp)
	{
		Transform grid = popUp.popUpGrid.transform;
		return Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i).GetComponent<ButtonGameLink>())
			.Select(b => b.gameImage.sprite.name + " " + b.link).ToArray();
	}

	/// <summary>
	/// Opens topic 1, joins its match, waits for the room and returns the PlayerScore of the local
	/// player.
	/// </summary>
	static PlayerScore Join(GameRun run)
	{
		run.Do("icon1.OnClick");
		run.Wait(5);
		run.Do("UIManagerGamePlay.JointGame");
		run.Wait(5);
		// First throws if no local PlayerScore was spawned, so a failed join fails the test here.
		return EngineHost.Objects.Select(o => o.GetComponent<PlayerScore>()).First(p => p != null && p.isLocalPlayer);
	}

	[Fact]
	public void MoreGamesPanelShowsTheOtherGamesAndAClickOpensItsLink()
	{
		using (var run = new GameRun()) {
			// Twenty seconds lets the start and its loads finish before the panel is opened.
			run.Wait(20);
			run.Do("UIManagerGamePlay.ShowMoreGamePanel");
			string screen = run.Screen;
			// Carriage returns are stripped so the nesting check holds with either line ending.
			Assert.Contains("moreGamePanel\n    MoreGameUI", screen.Replace("\r", ""));
			// The first game shows its android image, while the second, which has none, falls back
			// to its default image.
			Assert.Contains("ButtonGameLink(Clone) [https://cdn.quiz.example/popup/wordhunt_android.png]", screen);
			Assert.Contains("ButtonGameLink(Clone) [https://cdn.quiz.example/popup/mathrace.png]", screen);
			// Clicks the first clone; the single opened URL shows which link the click used.
			run.Do("ButtonGameLink(Clone).OnClick");
			Assert.Equal(new[] { "https://play.example/store/apps/details?id=example.wordhunt" }, EngineHost.OpenedUrls);
		}
	}

	[Fact]
	public void AGamesFileWithOneGameDestroysThePopup()
	{
		// A list with a single game leaves no popup once loading ends, yet the more-games panel
		// still opens with an empty grid.
		using (var run = new GameRun(dataFile: Data("popup", "[" + Game("Word Hunt", "android", "wordhunt", "https://games.example/wordhunt") + "]"))) {
			run.Wait(20);
			Assert.Null(GameRun.Find<UIPopUp>());
			run.Do("UIManagerGamePlay.ShowMoreGamePanel");
			Assert.Contains("MoreGameUI", run.Screen);
			Assert.DoesNotContain("ButtonGameLink", run.Screen);
		}
	}

	[Fact]
	public void NoticeShowsTheLastTextAndHidesAfterItsTime()
	{
		// Two notices are given, and only the text of the last one is expected on screen.
		using (var run = new GameRun(dataFile: Data("notice", "[{\"text\":\"first\"},{\"text\":\"Server closed for updates\"}]"))) {
			run.Wait(20);
			run.Do("UIManagerGamePlay.CannotConnectToserver");
			Assert.Contains("errorPopUpText: \"Server closed for updates\"", run.Screen);
			// At scale 50, 9.98 s of frames is about 499 s of game time, and the next 0.04 s
			// passes 500, so the two waits straddle the notice's time.
			Time.timeScale = 50; // 500 s of game time in 10 s of frames
			run.Wait(9.98f);
			Assert.Contains("Server closed for updates", run.Screen);
			run.Wait(0.04f);
			Assert.DoesNotContain("errorPopUp", run.Screen);
		}
	}

	[Fact]
	public void AScoreOver2000ShowsTheHackPopupReportsAndRestarts()
	{
		using (var run = GameRun.SignedIn(User)) {
			PlayerScore local = Join(run);
			// Counting splash screens before the hack lets the test check that exactly one more
			// appears, that is, the game restarts once.
			int splashes = EngineHost.Objects.Count(o => o.GetComponent<Splashscreen>() != null);
			// 2100 is above the 2000 limit named by the test.
			run.Do("set " + local.name + ".playerScoreFloat 2100");
			run.Wait(1);
			Assert.Contains("errorPopUpText: \"Hack detected!\"", run.Screen);
			// Distinct().Single() lets the report arrive more than once, but only for this user.
			Assert.Equal(User, BackendServer.HackReports.Distinct().Single());
			run.Wait(10);
			// Unity's overloaded == treats a destroyed object as null, so this checks that the
			// restart destroyed the old player.
			Assert.True(local == null);
			Assert.Contains("errorPopUpText: \"Hack detected!\"", run.Screen);
			Assert.Equal(splashes + 1, EngineHost.Objects.Count(o => o.GetComponent<Splashscreen>() != null));
		}
	}

	[Fact]
	public void GamesFileRulesPlatformOwnNameAndImage()
	{
		// The five entries are an android game, an iOS-only game, one with no platform, one with
		// an upper-case pipe-separated platform list and an android image, and one without a
		// default image; only the third and fourth are expected to stay.
		string games = "[" + string.Join(",",
			Game("Fan Quiz", "android", "own", "https://games.example/own"),
			Game("Ios Only", "ios", "ios", "https://games.example/ios"),
			Game("Any", null, "any", "https://games.example/any"),
			Game("Upper", "IOS|ANDROID", "up", "https://games.example/up", "up_android"),
			Game("No Image", "android", null, "https://games.example/noimage")) + "]";
		using (var run = new GameRun(dataFile: Data("popup", games))) {
			run.Wait(20);
			// The upper-case entry is shown with its android image rather than its default.
			Assert.Equal(new[] { "https://img.example/any.png https://games.example/any",
				"https://img.example/up_android.png https://games.example/up" }, Games(UIPopUp.reference));
		}
	}

	[Fact]
	public void ALoadReusesTheGridsChildrenAndDestroysTheRest()
	{
		using (var run = new GameRun()) {
			run.Wait(20);
			UIPopUp popUp = UIPopUp.reference;
			string[] games = Games(popUp);
			// Three extra children give the grid more children than games, so the reload must
			// reuse some of them and destroy the rest.
			for (int i = 0; i < 3; i++) Scenes.Child(popUp.popUpGrid, "old" + i);
			UIPopUp again = UnityEngine.Object.Instantiate(popUp); // its Awake loads the file into a copy of the five
			run.Wait(1);
			// The copy's grid ends with the same games in the same order and no "old" children.
			Assert.Equal(games, Games(again));
			// The newest instance becomes the static reference.
			Assert.Same(again, UIPopUp.reference);
		}
	}

	[Fact]
	public void ErrorPopUpAndTextBoxKeepANewerMessagesTime()
	{
		using (var run = new GameRun()) {
			run.Wait(20);
			UIManagerGamePlay ui = GameRun.Find<UIManagerGamePlay>();
			// Both boxes are shown for 2 s, then at 1 s again for 3 s, so the old timer would hide
			// them at 2 s and the new one at 4 s.
			ui.ErrorPopUp("old", 2);
			ui.TextBox("old", 2);
			run.Wait(1);
			ui.ErrorPopUp("new", 3);
			ui.TextBox("new", 3);
			run.Wait(2);
			// At 3 s both still show the newer text, so the older timer did not hide them.
			Assert.Equal("new new", ui.errorPopUpText.text + " " + ui.TextBoxText.text);
			Assert.True(ui.errorPopUp.activeSelf && ui.textBox.activeSelf);
			// At 4.5 s the newer 3-second time has passed and both are hidden.
			run.Wait(1.5f);
			Assert.False(ui.errorPopUp.activeSelf || ui.textBox.activeSelf);
		}
	}

	[Fact]
	public void OnlyATamperedScoreReachesPlayerHack()
	{
		using (var run = GameRun.SignedIn(User)) {
			PlayerScore local = Join(run);
			// A plain assignment goes through the setter, so no report follows.
			local._playerScoreFloat = 500f;
			run.Wait(1);
			Assert.Empty(BackendServer.HackReports);
			// A memory editor changes the stored value without the setter.
			object score = local._playerScoreFloat;
			FieldInfo hidden = typeof(ObscuredFloat).GetField("hiddenValue", BindingFlags.NonPublic | BindingFlags.Instance);
			// Flipping one bit of the hidden int changes the stored score without calling the
			// setter.
			hidden.SetValue(score, (int)hidden.GetValue(score) ^ 1);
			local._playerScoreFloat = (ObscuredFloat)score;
			run.Wait(1);
			Assert.Equal(User, BackendServer.HackReports.Distinct().Single());
			Assert.Contains("Hack detected!", run.Screen);
		}
	}
}
