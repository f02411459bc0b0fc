// Rankings, the reset countdown and sharing (issue 8): RankingManager, FacebookManager's friend
// ranking and share, HelperClass's ranking requests and PlayerRanking's rows.
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class RankingTests
{
	/// <summary>
	/// The signed-in user's id; this user tops the world ranking.
	/// </summary>
	const string Me = "100000000000001";
	/// <summary>
	/// The friend ids the backend returns for that user, in paging order.
	/// </summary>
	static readonly string[] Friends = { "100000000000002", "100000000000003", "100000000000004", "100000000000005", "100000000000006" };

	/// <summary>The game started, the topics loaded and, with a user, signed in.</summary>
	static GameRun Start(string user = Me) => GameRun.SignedIn(user);

	/// <summary>
	/// FacebookManager's friend ranking, as its button opens it. Its first load waits one real
	/// second after the manager wakes; a log-out lifts that wait, so the player signs in again.
	/// </summary>
	static void OpenFriends(GameRun run)
	{
		run.Do("FacebookManager.FBLogOut");
		run.Do("FacebookManager.FBlogin");
		run.Do("FacebookManager.GetShowFriendRanking");
		// One second lets the friend pages and the ranking request finish.
		run.Wait(1);
	}

	/// <summary>
	/// Names of the active rows only, in row order; inactive rows are spare slots.
	/// </summary>
	static string[] Names(System.Collections.Generic.List<PlayerRanking> rows) =>
		rows.Where(r => r.gameObject.activeSelf).Select(r => r.playerName.text).ToArray();

	[Fact]
	public void WorldRankingShowsThePlayersInScoreOrderOnceInTenMinutes()
	{
		using (var run = Start()) {
			run.Do("UIManagerGamePlay.ShowRankingPanel");
			run.Wait(1);
			// Seven players fill seven rows, and the eighth row is hidden.
			var rows = RankingManager.instance._worldRanking;
			Assert.Equal(new[] { "Somchai Jaidee", "Anan Wongsa", "Ploy Chaiyaporn", "Malee Srisuk", "Niran Kaewmanee", "Prasit Boonmee", "Suda Rattana" }, Names(rows));
			Assert.False(rows[7].gameObject.activeSelf);
			// Somchai: Football 1200 (1st), Science 850 (2nd), Movies 300 (2nd).
			Assert.Equal("Quiz King", rows[0].playerNickName.text);
			// The three topic icons follow the player's topics in the order 1, 4, 2, and the rank
			// texts below them read 1, 2, 2.
			Assert.Equal(new[] { "topic/1.png", "topic/4.png", "topic/2.png" }, new[] { rows[0].iconImage1, rows[0].iconImage2, rows[0].iconImage3 }.Select(i => i.sprite.name));
			Assert.Equal(new[] { "1", "2", "2" }, new[] { rows[0].iconText1, rows[0].iconText2, rows[0].iconText3 }.Select(t => t.text));
			Assert.Equal("4", rows[0].icon2.id);
			Assert.NotNull(rows[0].playerImage.sprite);
			// The total score is shown with a thousands separator next to the player's rank.
			Assert.Equal(("2,440", "1"), (FacebookManager.Instance.playerScore.text, FacebookManager.Instance.playerRank.text));
			Assert.Contains("playerName: \"Suda Rattana\"", run.Screen);

			run.Do("UIManagerGamePlay.ShowFriendRankingPanel");
			// Reopening within ten minutes makes no new SetupData call in the output Do returns.
			Assert.DoesNotContain("SetupData", run.Do("UIManagerGamePlay.ShowWorldRankingPanel"));
		}
	}

	[Fact]
	public void FriendRankingShowsOnlyTheFriendsAndSizesItsGrid()
	{
		using (var run = Start()) {
			OpenFriends(run);
			var rows = FacebookManager.Instance._playerRanking;
			// Only friends appear, not the player, and one friend appears who is absent from the
			// world rows.
			Assert.Equal(new[] { "Anan Wongsa", "Ploy Chaiyaporn", "Malee Srisuk", "Niran Kaewmanee", "Kanya Thongdee" }, Names(rows));
			// Five friends in three pages of two, the own id left out.
			Assert.Equal(Friends, FacebookManager.Instance._friendId);
			// The grid's height is set to 500 for the five active rows.
			Assert.Equal(500, FacebookManager.Instance.countChildActive.GetComponent<RectTransform>().sizeDelta.y);
			Assert.True(UIManagerGamePlay.instance.friendPanel.activeSelf);
			Assert.False(UIManagerGamePlay.instance.waitingPanel.activeSelf);
			// Within ten minutes the panel opens on the rows it has, with no Graph request.
			Assert.DoesNotContain("SetupData", run.Do("FacebookManager.GetShowFriendRanking"));
			Assert.False(UIManagerGamePlay.instance.waitingPanel.activeSelf);
		}
	}

	[Fact]
	public void AGuestWhoOpensTheFriendRankingsGetsThemOnSigningIn()
	{
		using (var run = Start()) {
			run.Do("FacebookManager.FBLogOut");
			run.Do("FacebookManager.GuestLogin Guest");
			run.Do("FacebookManager.GetShowFriendRanking");
			// The friend ranking is asked for while still a guest; signing in later must load it.
			run.Do("RankingManager.ShowFriendRankingButton");
			run.Wait(1);
			run.Do("FacebookManager.FBlogin");
			run.Wait(1);
			Assert.Equal(Friends, FacebookManager.Instance._friendId);
			// The first friend row shows that friend's nickname from the backend.
			Assert.Equal("มือใหม่", FacebookManager.Instance._playerRanking[0].playerNickName.text);
			// RankingManager's list puts the player's own id first, unlike FacebookManager's.
			Assert.Equal(new[] { Me }.Concat(Friends), RankingManager.instance._friendId);
		}
	}

	[Fact]
	public void RankingManagerFriendRankingsFillTheirRows()
	{
		using (var run = Start()) {
			// Each of RankingManager's two friend rankings is opened through its panel and then
			// its button.
			run.Do("UIManagerGamePlay.ShowFriendRankingPanel");
			run.Do("RankingManager.ShowFriendRankingButton");
			run.Do("UIManagerGamePlay.ShowEntryFrields");
			run.Do("RankingManager.ShowFriendRankingInGameButton");
			run.Wait(1);
			string[] names = { "Somchai Jaidee", "Anan Wongsa", "Ploy Chaiyaporn", "Malee Srisuk", "Niran Kaewmanee", "Kanya Thongdee" };
			Assert.Equal(names, Names(RankingManager.instance._playerRanking));
			// Both lists hold the same six rows, with the player first.
			Assert.Equal(names, Names(RankingManager.instance._playerGRankingInGame));
			// RankingManager's list keeps the player's own id first.
			Assert.Equal(new[] { Me }.Concat(Friends), RankingManager.instance._friendId);
		}
	}

	[Fact]
	public void CountdownShowsTheBackendResetTimeAfterFiveMinutes()
	{
		using (var run = Start(null)) {
			RankingManager rm = RankingManager.instance;
			// At 270 s the countdown is still empty, so the reset time is not shown before the
			// five-minute mark.
			run.Wait(270);
			Assert.Equal("", rm.countdownTime[0].text);
			// data.json: 259200 s, three days less the seconds gone since the answer.
			run.Wait(30);
			// Three days less the seconds already gone shows 2 in the day unit.
			Assert.Equal(("2", "วัน"), (rm.countdownTime[0].text, rm.timeUnit[0].text));
			// Only the first countdown is filled by the timer; the second is filled by
			// LoadGetTimeReset.
			Assert.Equal("", rm.countdownTime[1].text);
			run.Do("RankingManager.LoadGetTimeReset");
			Assert.Equal(("2", "วัน"), (rm.countdownTime[1].text, rm.timeUnit[1].text));
		}
	}

	[Fact]
	public void SharesAndInvites()
	{
		using (var run = Start(null)) {
			// FB_USER sets who signs in when a share asks for a login.
			Environment.SetEnvironmentVariable("FB_USER", Me);
			// Signed out, each share signs the player in first and shares nothing.
			Assert.DoesNotContain("FeedShare", run.Do("RankingManager.ShareWithFriends"));
			Assert.True(Facebook.Unity.FB.IsLoggedIn);
			run.Do("FacebookManager.FBLogOut");
			Assert.DoesNotContain("FeedShare", run.Do("FacebookManager.ShareWithFriends"));
			Assert.Equal("Somchai Jaidee", FacebookManager.Instance.faceBookName);

			// Opening topic 2 makes the topic share use that topic's name, score and picture.
			run.Do("icon2.OnClick");
			string share = run.Do("FacebookManager.ShareWithFriends");
			Assert.Contains("linkName=Somchai Jaidee แข่งแฟนพันธุ์แท้ Movies ได้ 300 คะแนน", share);
			Assert.Contains("picture=https://cdn.quiz.example/img/2.png", share);
			// The post id is the user id, an underscore and digits, on a line of its own.
			Assert.Matches("\n" + Me + "_\\d+\n", share);

			run.Do("UIManagerGamePlay.ShowRankingPanel");
			share = run.Do("RankingManager.ShareWithFriends");
			// The ranking share carries the rank and the total score.
			Assert.Contains("linkName=Somchai Jaidee อันดับ 1 ได้ 2,440 คะแนน", share);
			Assert.Contains("picture=https://cdn.quiz.example/img/ixdevik/ads/icon_post_facebook.png", share);
			Assert.Matches("\n" + Me + "_\\d+\n", share);

			Assert.Contains("AppInvite: appLinkUrl=https://fb.me/APP_LINK_ID", run.Do("FacebookManager.InviteFriend"));
		}
	}

	[Fact]
	public void RankBadgesShowOnlyForOneTo98()
	{
		using (var run = Start(null)) {
			PlayerRanking row = RankingManager.instance._worldRanking[0];
			// The last three arguments are ranks: 1 and 98 show badges, while 99 shows no badge
			// and "<99".
			row.SetupData(Me, "Quiz King", "1", "2", "3", "10", "20", "30", "1", "98", "99");
			Assert.Equal(new[] { true, true, false }, new[] { row.iconRank1, row.iconRank2, row.iconRank3 }.Select(b => b.activeSelf));
			Assert.Equal(new[] { "1", "98", "<99" }, new[] { row.iconText1, row.iconText2, row.iconText3 }.Select(t => t.text));
			// Ranks 0, empty and 250 all show no badge and "<99".
			row.SetupData(Me, "Quiz King", "1", "2", "3", "10", "0", "0", "0", "", "250");
			Assert.DoesNotContain(new[] { row.iconRank1, row.iconRank2, row.iconRank3 }, b => b.activeSelf);
			Assert.All(new[] { row.iconText1, row.iconText2, row.iconText3 }, t => Assert.Equal("<99", t.text));
		}
	}

	[Fact]
	public void LoginPlayerRowShowsScoreRankAndPicture()
	{
		using (var run = Start()) {
			run.Do("UIManagerGamePlay.ShowRankingPanel");
			PlayerRanking row = RankingManager.instance._worldRanking[0];
			// Score 12345 is shown as "12,345", and rank 0 is shown as a dash.
			row.SetupLoginPlayerData("12345", "0");
			run.Wait(1);
			Assert.Contains("playerScore: \"12,345\"\n          playerRank: \"-\"", run.Screen.Replace("\r", ""));
			Assert.Equal("Somchai Jaidee", row.playerName.text);
			Assert.NotNull(row.playerImage.sprite);
		}
	}

	[Fact]
	public void CountdownUnitsAndTheResetAtZero()
	{
		using (var run = Start()) {
			run.Do("UIManagerGamePlay.ShowRankingPanel");
			RankingManager rm = RankingManager.instance;
			// 10805 s shows 3 in the hour unit, 3599 s shows 59 minutes, and 30 s still shows 1
			// minute.
			foreach (var (seconds, count, unit) in new[] { ("10805", "3", "ชม."), ("3599", "59", "นาที"), ("30", "1", "นาที") }) {
				run.Do("set FacebookManager.countdownSec " + seconds);
				Assert.Equal((count, unit), (rm.countdownTime[0].text, rm.timeUnit[0].text));
			}
			// The countdown runs down; at zero the texts clear, the score and rank go to 0 and the
			// reset time is asked for again five seconds later.
			run.Wait(31);
			// After 31 s the 30-second countdown has reached zero.
			Assert.Equal(("", ""), (rm.countdownTime[0].text, rm.timeUnit[0].text));
			Assert.Equal(("0", "0"), (FacebookManager.Instance.playerScore.text, FacebookManager.Instance.playerRank.text));
			// Six seconds covers the five-second delay before the reset time is asked for again.
			run.Wait(6);
			Assert.Equal(("2", "วัน"), (rm.countdownTime[0].text, rm.timeUnit[0].text));
		}
	}

	[Fact]
	public void OnePageOfFriendsWithNoNextEndsTheIds()
	{
		// This user's friends fit one page, so the ids must equal the backend's friend list
		// exactly.
		using (var run = Start("100000000000003")) {
			OpenFriends(run);
			Assert.Equal(Backend.BackendData.FindUser("100000000000003").friends, FacebookManager.Instance._friendId);
		}
	}

	[Fact]
	public void FailedPageKeepsTheIdsSoFarAndClosesTheWait()
	{
		using (var run = Start()) {
			// Binding port 0 and stopping at once leaves a local port with nothing listening, so
			// requests to it fail.
			var closed = new TcpListener(IPAddress.Loopback, 0);
			closed.Start();
			int port = ((IPEndPoint)closed.LocalEndpoint).Port;
			closed.Stop();
			Environment.SetEnvironmentVariable("WWW_HOST", "127.0.0.1:" + port);
			OpenFriends(run);
			// The first page of two ids was read before the failure, and it is kept.
			Assert.Equal(Friends.Take(2), FacebookManager.Instance._friendId);
			Assert.Contains("can not load ranking", run.Log);
			Assert.False(UIManagerGamePlay.instance.waitingPanel.activeSelf);
		}
	}
}
