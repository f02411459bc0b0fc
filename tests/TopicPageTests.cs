// The topic page (issue 5): GetGameIcon's topic menus and GetTopic's best players, own score and rank.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class TopicPageTests
{
	/// <summary>
	/// These are backend user ids: the signed-in player, and a second player whose score the
	/// ranking test raises.
	/// </summary>
	const string Me = "100000000000001", Anan = "100000000000003";

	/// <summary>The game started and, with a user, signed in; the topics are loaded.</summary>
	static GameRun Start(string user) => GameRun.SignedIn(user);

	/// <summary>
	/// Topics are numbered from 1, as in the icon names, so topic n is child n − 1 of the menu
	/// grid.
	/// </summary>
	static GetTopic Topic(int n) => GetGameIcon.instance.menuGrid.transform.GetChild(n - 1).GetComponent<GetTopic>();

	/// <summary>
	/// Returning to the home menu before the click makes each call a fresh opening of the topic
	/// page. The two seconds let whatever load is due finish.
	/// </summary>
	static void Open(GameRun run, int n)
	{
		run.Do("GetGameIcon.CloseAllMenu");
		run.Do("UIManagerGamePlay.MainMenuStartHome");
		run.Do("icon" + n + ".OnClick");
		run.Wait(2);
	}

	/// <summary>Posts add_score as the match does.</summary>
	static void AddScore(string id, string subject, int score)
	{
		// These are the fields the match posts for add_score, sent to the main URL.
		var form = new WWWForm();
		form.AddField("type", "add_score");
		form.AddField("id_facebook", id);
		form.AddField("subject", subject);
		form.AddField("score", score);
		using (new WWW(Scenes.MainUrl, form)) { }
	}

	[Fact]
	public void MenusOpenOneTopicAndClose()
	{
		using (var run = Start(null)) {
			// GetGameIcon.IntParseFast (HelperClass's) read the backend's sort and port strings.
			Assert.Equal(new[] { 1, 2, 3, 4, 5 }, GetGameIcon.instance.iconList.Select(i => i._sort));
			Assert.All(GetGameIcon.instance.iconList, i => Assert.Equal(7777, i._port));
			run.Do("icon2.OnClick");
			// Clicking icon 2 shows only the second of the five menus.
			Assert.Equal(new[] { false, true, false, false, false }, Enumerable.Range(1, 5).Select(n => Topic(n).gameObject.activeSelf));
			// SetScoreInTopic opens topic 4 next to the open one and sets the join type to 4.
			// CloseAllMenu then hides all five.
			run.Do("GetGameIcon.SetScoreInTopic 4");
			Assert.Equal("4", UIManagerGamePlay.instance.jointGameType);
			Assert.True(Topic(2).gameObject.activeSelf && Topic(4).gameObject.activeSelf);
			run.Do("GetGameIcon.CloseAllMenu");
			Assert.DoesNotContain(Enumerable.Range(1, 5), n => Topic(n).gameObject.activeSelf);
		}
	}

	[Fact]
	public void TopicPageShowsBestPlayersAndOwnScore()
	{
		using (var run = Start(Me)) {
			run.Do("icon1.OnClick");
			run.Wait(5);
			string screen = run.Screen;
			foreach (string line in new[] { "topicname1: \"Football\"", "detail: \"How well do you know the beautiful game?\"",
				"detail2: \"Cups, clubs and legends.\"", "playerScoreText: \"1,200\"", "showRank: \"1\"" })
				Assert.Contains(line, screen);
			// The three best players must appear in this order, each name followed by its
			// nickname. [^@]* spans the text between entries.
			Assert.Matches("\"Somchai\"\\s+playerNickName: \"Quiz King\"[^@]*\"Anan\"\\s+playerNickName: \"มือใหม่\"[^@]*\"Niran\"\\s+playerNickName: \"Globetrotter\"", screen);
			GetTopic topic = Topic(1);
			// Every profile picture loads at 128 pixels wide.
			Assert.All(topic.profile, p => Assert.Equal(128, p.playerImage.sprite.texture.width));
			// setPicture: the image IconGameLink cached.
			Assert.Equal(File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "Data", "topic/1.png")), topic.imageTexture.sprite.texture.EncodeToPNG());
			// A signed-in player sees the top-players block instead of the sign-in button. The own
			// score also lands in UIManagerGamePlay as a float, along with the topic name.
			Assert.True(topic.profileTop.activeSelf && !topic.facebookLogin.activeSelf);
			Assert.Equal(1200f, UIManagerGamePlay.instance.playerScoreFloatinSubject);
			Assert.Equal("Football", UIManagerGamePlay.instance.currentTopicName);
		}
	}

	[Fact]
	public void GuestSeesDashesAndTheSignInButton()
	{
		using (var run = Start(null)) {
			run.Do("icon1.OnClick");
			run.Wait(5);
			GetTopic topic = Topic(1);
			// Without a user, the score and rank read as dashes, the sign-in button shows and the
			// profile names stay empty.
			Assert.Equal("-", topic.playerScoreText.text);
			Assert.Equal("-", topic.showRank.text);
			Assert.True(topic.facebookLogin.activeSelf && !topic.profileTop.activeSelf);
			Assert.All(topic.profile, p => Assert.True(string.IsNullOrEmpty(p.playerName.text)));
		}
	}

	[Fact]
	public void NoScoreInTheTopicShowsRankZeroAsDash()
	{
		using (var run = Start(Me)) {
			run.Do("icon3.OnClick");
			run.Wait(5);
			// This player has no score in topic 3, so the score reads 0 and rank 0 shows as a
			// dash.
			Assert.Equal("0", Topic(3).playerScoreText.text);
			Assert.Equal("-", Topic(3).showRank.text);
		}
	}

	[Fact]
	public void RankingReloadsAfterTenMinutesOwnScoreAfterFive()
	{
		using (var run = Start(Me)) {
			Open(run, 1);
			// The second player reaches 5000 while the own score rises by 100, from 1200 to 1300.
			AddScore(Anan, "1", 5000);
			AddScore(Me, "1", 100);
			// Within ten minutes of the ranking: only the own score (my_score) is loaded.
			Open(run, 1);
			GetTopic topic = Topic(1);
			// The own score shows 1,300, but the cached ranking still has the old first place and
			// rank 1.
			Assert.Equal("1,300", topic.playerScoreText.text);
			Assert.Equal("Somchai", topic.profile[0].playerName.text);
			Assert.Equal("1", topic.showRank.text);
			// Within five minutes of that: nothing is loaded.
			AddScore(Me, "1", 100);
			Open(run, 1);
			Assert.Equal("1,300", topic.playerScoreText.text);
			// A past date makes the own-score timer due, so the second 100 shows up: 1,400.
			run.Do("set topic1.nextUpdate2 2000-01-01");
			Open(run, 1);
			Assert.Equal("1,400", topic.playerScoreText.text);
			// Ten minutes on: the ranking (get_topsubject) again, in the new score order.
			run.Do("set topic1.nextUpdate1 2000-01-01");
			Open(run, 1);
			Assert.Equal(new[] { "Anan", "Somchai", "Niran" }, topic.profile.Select(p => p.playerName.text));
			// With 5000 ahead of it, the signed-in player drops to rank 2.
			Assert.Equal("2", topic.showRank.text);
		}
	}

	[Fact]
	public void ScoreFromTheMatchShowsOnThePlayedTopicGrouped()
	{
		using (var run = Start(null)) {
			run.Do("icon1.OnClick");
			// 12345.9 is cut to 12345 and grouped as 12,345 on the played topic only. Reopening
			// the icon as a guest keeps that value.
			run.Do("GetGameIcon.AddScoreToMenuTopic 12345.9");
			Assert.Equal("12,345", Topic(1).playerScoreText.text);
			Assert.True(string.IsNullOrEmpty(Topic(2).playerScoreText.text));
			Assert.Equal(12345f, UIManagerGamePlay.instance.playerScoreFloatinSubject);
			run.Do("icon1.OnClick");
			Assert.Equal("12,345", Topic(1).playerScoreText.text);
			Assert.Equal(12345f, UIManagerGamePlay.instance.playerScoreFloatinSubject);
		}
	}
}
