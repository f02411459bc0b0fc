// Playing a match (issue 7): shown, answered, scored and ended; bots; the score's way to the
// topic page and the backend; giving up.
using System;
using System.Linq;
using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;

public class MatchTests
{
	/// <summary>
	/// Using one fixed user keeps the expected topic score (300 plus this match's points) known.
	/// </summary>
	const string Me = "100000000000001"; // 300 points in topic 2, whose ten questions mix text and images

	static UIManagerGamePlay Ui => UIManagerGamePlay.instance;
	static PlayerGamePlay Player => Ui.playerGamePlayerS;
	static PlayerFBProfile Seat1 => Ui.playerScoreZone1.GetComponent<PlayerFBProfile>();
	/// <summary>
	/// The float score is truncated to int for comparison.
	/// </summary>
	static int Score(Component p) => (int)p.GetComponent<PlayerScore>().playerScoreFloat;
	static string Text(GameObject b) => b.GetComponent<ChoiceControl>().choice.text;
	/// <summary>
	/// The question timer is a private ObscuredFloat, read by reflection and converted to float.
	/// </summary>
	static float Left => (ObscuredFloat)typeof(PlayerGamePlay).GetField("countDownQuestion", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Player);
	/// <summary>
	/// Worked examples: 11.9 s left gives 11, clamped to 10, so 100 points; 0.5 s gives 0, raised
	/// to 1, so 55 points.
	/// </summary>
	static int Points(float left) => Math.Clamp((int)left, 1, 10) * 5 + 50;
	static string Mark(GameObject b) => b.GetComponent<Image>().sprite.name;
	/// <summary>
	/// Image questions show their text in questionImage and the others in questionText; line breaks
	/// become spaces so the text compares with the question's string.
	/// </summary>
	static string Shown(QuestionList q) => (q.image == "" ? Ui.questionText : Ui.questionImage).text.Replace("\n", " ");

	/// <summary>Signed in, topic 2's page open, JointGame clicked.</summary>
	static GameRun Join()
	{
		var run = GameRun.SignedIn(Me);
		run.Do("icon2.OnClick");
		run.Wait(2);
		// The helper ends once JointGame is clicked; each test waits for the phase it needs with
		// Until or Window.
		run.Do("UIManagerGamePlay.JointGame");
		return run;
	}

	static void Until(Func<bool> done)
	{
		// One engine frame runs per check, and the test fails after 20000 frames rather than
		// hanging.
		for (int i = 0; !done(); i++) {
			Assert.True(i < 20000, "timed out");
			EngineHost.Frame();
		}
	}

	/// <summary>Until question q takes answers, with at most `left` seconds left.</summary>
	static void Window(int q, float left = 12) => Until(() => Player != null && Player.IsGameStart && Player.indexQuestion == q && Left <= left && Left > 0.1f);

	/// <summary>
	/// The right button is the one whose text equals the current question's answer; the wrong one
	/// is the first button whose text does not.
	/// </summary>
	static GameObject Button(bool right) =>
		Ui.buttonsChoice.First(b => (Text(b) == Player.questionList[Player.indexQuestion].answer) == right);

	static int Answer(GameRun run, bool right)
	{
		// The time left is read before answering because the points depend on it.
		float left = Left;
		run.Do("UIManagerGamePlay.NextAnswer " + Button(right).name);
		return right ? Points(left) : 0;
	}

	[Fact]
	public void StartCountsInThenRunsTheQuestionTimer()
	{
		using (var run = Join()) {
			// The count-in shows "4" while the play panel is still hidden.
			Until(() => Ui.countWaitingTime.activeSelf && Ui.countWaitingTimeText.text == "4");
			Assert.False(Ui.inGamePlay.activeSelf);
			Until(() => Ui.inGamePlay.activeSelf);
			run.Wait(0.1f);
			Assert.Equal("10", Player.uiTime.text);
			Until(() => Left <= 3);
			// One more frame lets the timer text catch up with the field before its text and
			// colour are checked.
			EngineHost.Frame();
			Assert.Equal("3", Player.uiTime.text);
			Assert.Equal(Color.red, Player.uiTime.color);
		}
	}

	[Fact]
	public void EachQuestionShowsItsTextOrImageAndAllSixChoicesShuffled()
	{
		using (var run = Join()) {
			Window(0);
			var places = new System.Collections.Generic.HashSet<int>();
			for (int q = 0; q < 10; q++) {
				QuestionList question = Player.questionList[q];
				// Marking button 0 correct first shows that GenerateRandomPosition puts every
				// button back to choiceNormal.
				Ui.buttonsChoice[0].GetComponent<ChoiceControl>().Correct();
				// The index is set directly, so all ten questions are checked without waiting for
				// their timers.
				Player.indexQuestion = q;
				Player.GenerateRandomPosition();
				string[] texts = Ui.buttonsChoice.Select(Text).ToArray();
				var q6 = new[] { question.choice1, question.choice2, question.choice3, question.choice4, question.choice5, question.answer };
				// The six texts are compared after sorting, so only their set matters, not their
				// order.
				Assert.Equal(q6.OrderBy(t => t), texts.OrderBy(t => t));
				places.Add(Array.IndexOf(texts, question.answer));
				Assert.All(Ui.buttonsChoice, b => Assert.Equal("choiceNormal", Mark(b)));
				Assert.Equal(question.question, Shown(question));
				Assert.Equal(question.image != "", Ui.displayQuestion.activeSelf && Ui.imageQuestion.sprite.name == question.image);
			}
			// Over ten shuffles the answer must sit in more than one place.
			Assert.True(places.Count > 1);
		}
	}

	[Fact]
	public void AnswersAreMarkedScoredAndSounded()
	{
		using (var run = Join()) {
			GameSoundManager sounds = GameSoundManager.instance;
			// New clips are assigned so Assert.Same can tell which sound played.
			AudioClip rightSound = sounds.right = new AudioClip(), wrongSound = sounds.wrong = new AudioClip();
			// The second AudioSource on the sound manager is the one that plays effects.
			AudioSource effects = sounds.GetComponents<AudioSource>()[1];
			// With at most 9 s left, the expected points stay below the 100 maximum, for example
			// 95 at 9 s.
			Window(0, 9);
			GameObject right = Button(true);
			int score = Answer(run, true);
			Assert.Equal(score, Score(Player));
			Assert.Equal(score.ToString("N0"), Ui.playerScore1.text);
			Assert.Equal("choiceCorrect", Mark(right));
			Assert.True(Seat1.ShowCorrect.activeSelf && Player.answeredList[0]);
			Assert.Same(rightSound, effects.clip);

			Window(1, 9);
			GameObject wrong = Button(false);
			Answer(run, false);
			Assert.Equal(score, Score(Player));
			Assert.Equal("choiceWrong", Mark(wrong));
			Assert.True(Seat1.ShowWrong.activeSelf && !Seat1.ShowCorrect.activeSelf && !Player.answeredList[1]);
			Assert.Same(wrongSound, effects.clip);
			Until(() => Left <= 0);
			run.Wait(0.1f);
			// When the timer ends after a wrong answer, the right button is shown as correct.
			Assert.Equal("choiceCorrect", Mark(Button(true)));
		}
	}

	[Fact]
	public void MatchEndsWithResultsAndItsScoreReachesTheTopicAndBackend()
	{
		using (var run = Join()) {
			Window(0, 8);
			int score = Answer(run, true);
			Until(() => Left <= 0);
			foreach (GameObject zone in new[] { Ui.playerScoreZone2, Ui.playerScoreZone3, Ui.playerScoreZone4 }) {
				PlayerFBProfile seat = zone.GetComponent<PlayerFBProfile>();
				Assert.True(seat.ShowCorrect.activeSelf != seat.ShowWrong.activeSelf); // each bot answered
			}
			Window(1, 8);
			Answer(run, false);
			Until(() => Ui.rankingPanel.activeSelf);

			// One right answer out of ten shows as "1/10".
			Assert.Equal("1/10", Ui.rankingPanel.GetComponentInChildren<GetScore1010>().numberTrue.text);
			// Players are ordered by score, highest first, to match the ranking rows.
			var players = GameObject.FindGameObjectsWithTag("Player").Select(g => g.transform).OrderByDescending(Score).ToArray();
			Assert.Equal(score, Score(Player));
			var rows = RankingPlayerProfileScore.instance.profile;
			Assert.Equal(players.Select(p => Score(p).ToString("N0")), rows.Select(r => r.profileScore.text));
			// Names with scores are compared unordered, so players with equal scores may appear in
			// either order.
			Assert.Equal(players.Select(p => p.GetComponent<PlayerID>().playerRealName + Score(p)).OrderBy(n => n), rows.Select(r => r.profileName.text + r.profileScore.text).OrderBy(n => n));
			Text[] seats = { Ui.playerScore1, Ui.playerScore2, Ui.playerScore3, Ui.playerScore4 };
			// Each player's score also appears in the seat given by its playerPosition.
			Assert.All(players, p => Assert.Equal(Score(p).ToString("N0"), seats[p.GetComponent<PlayerRoom>().playerPosition].text));

			run.Do("UIManagerGamePlay.ShowEndGamePlay");
			Assert.Equal(Player.questionList.Select(q => q.question + "=" + q.answer), UiShowAnswer.instance.listAnswer.Select(r => r.question.text + "=" + r.answer.text));

			run.Wait(10);
			// The existing comment holds after ten seconds of waiting: only the signed-in player
			// remains.
			Assert.Single(GameObject.FindGameObjectsWithTag("Player")); // the bots are gone
			run.Do("UIManagerGamePlay.MainMenuStartHome");
			run.Do("icon2.OnClick");
			GetTopic topic = GetGameIcon.instance.menuGrid.transform.GetChild(1).GetComponent<GetTopic>();
			Assert.Equal((300 + score).ToString("N0"), topic.playerScoreText.text);
			// The text is cleared so that only LoadMyScore can refill it, which shows the backend
			// also holds the new total.
			topic.playerScoreText.text = "";
			run.Do("topic2.LoadMyScore 2"); // the backend's my_score
			Assert.Equal((300 + score).ToString("N0"), topic.playerScoreText.text);
		}
	}

	[Fact]
	public void OneAnswerPerQuestionAndOnlyWhileItsTimerRuns()
	{
		using (var run = Join()) {
			Until(() => Ui.countWaitingTime.activeSelf); // the first question is shown, its timer not started
			// An answer before the timer starts is ignored, as is the one after it ends.
			Answer(run, true);
			Until(() => Left <= 0);
			Answer(run, true);
			Until(() => Player.indexQuestion == 1 && Left > 12); // the next question is not shown yet
			// An answer while the next question is not yet shown is ignored too.
			run.Do("UIManagerGamePlay.NextAnswer buttonChoice1");
			Assert.Equal(0, Score(Player));
			Assert.DoesNotContain(true, Player.answeredList);
			Window(1);
			int score = Answer(run, true);
			GameObject wrong = Button(false);
			// After one right answer, a wrong and another right answer change nothing, and the
			// wrong button stays normal.
			Answer(run, false);
			Answer(run, true);
			Assert.Equal(score, Score(Player));
			Assert.Equal("choiceNormal", Mark(wrong));
			Assert.True(Seat1.ShowCorrect.activeSelf);
		}
	}

	[Fact]
	public void ScoreIsTheTimeLeftClampedTo1To10Times5Plus50()
	{
		using (var run = Join()) {
			Window(0);
			Assert.Equal(100, Answer(run, true)); // 11.9 s left counts as 10
			Window(1, 0.9f);
			Assert.Equal(55, Answer(run, true)); // 0.x s left counts as 1
			Assert.Equal(155, Score(Player));
			// A bot's answers add up the same way.
			PlayerScore bot = GameObject.FindGameObjectsWithTag("Player").Select(p => p.GetComponent<PlayerScore>()).First(p => p.isBot);
			float before = bot.playerScoreFloat;
			// Worked example: 8 gives 90, and each 1 gives 55, so the total rises by 200.
			bot.SetScoreFromGamePlay(8);
			bot.SetScoreFromGamePlay(1);
			bot.SetScoreFromGamePlay(1);
			Assert.Equal(before + 200, bot.playerScoreFloat);
		}
	}

	[Fact]
	public void NoQuestionFollowsTheTenth()
	{
		using (var run = Join()) {
			// Shorter times let the extra question arrive within the 2.5 s wait.
			NetworkMasterServer.instance.firstQuestionTime = 5;
			NetworkMasterServer.instance.questionTime = 8;
			Window(9);
			QuestionList tenth = Player.questionList[9];
			Player.ClientNextQuestion(); // one more than the room server sends
			run.Wait(2.5f);
			// The index reaches 10, but the tenth question stays shown with its answer marked, and
			// only ten questions are kept.
			Assert.Equal(10, Player.indexQuestion);
			Assert.Equal(tenth.question, Shown(tenth));
			Assert.Contains(Ui.buttonsChoice, b => Text(b) == tenth.answer && Mark(b) == "choiceCorrect");
			Until(() => Ui.rankingPanel.activeSelf);
			Assert.Equal(10, Player.questionListClone.Count);
		}
	}

	[Fact]
	public void GivingUpMarksTheSeatAndLeavesTheRoom()
	{
		using (var run = Join()) {
			Window(0);
			PlayerGamePlay me = Player;
			// The server-side exit is called directly; it marks the seat given up and removes the
			// room.
			me.CmdPlayerExitAlone();
			Assert.True(Seat1.ShowGiveup.activeSelf); // as the others see its seat
			Assert.Empty(NetworkMasterServer.instance.rooms);
			// The client-side exit removes the bots, leaving only the player's own object.
			run.Do("PlayerGamePlay.PlayerExitAlone");
			Assert.Equal(new[] { me.gameObject }, GameObject.FindGameObjectsWithTag("Player"));

			run.Do("UIManagerGamePlay.MainMenuStartHome");
			run.Do("UIManagerGamePlay.JointGame");
			run.Wait(1);
			// Leaving while still waiting also removes the room within five seconds.
			me.CmdPlayerExitWaiting();
			run.Wait(5);
			Assert.Empty(NetworkMasterServer.instance.rooms);
		}
	}

	[Fact]
	public void AKickLogsOutOnlyThePlayerItIsSentFor()
	{
		using (var run = Join()) {
			Window(0);
			PlayerGamePlay bot = GameObject.FindGameObjectsWithTag("Player").Select(p => p.GetComponent<PlayerGamePlay>()).First(p => p != Player);
			// A kick sent for a bot leaves the user logged in; only the user's own player logs
			// out.
			bot.RpcKickPlayer();
			Assert.True(Facebook.Unity.FB.IsLoggedIn);
			Player.RpcKickPlayer();
			Assert.False(Facebook.Unity.FB.IsLoggedIn);
		}
	}

	[Fact]
	public void PlayerGamePlayBotRunsItsOwnFlowAsThePlayerScript()
	{
		using (var run = new GameRun(fbUser: Me)) {
			run.Wait(20);
			// The test builds its own player prefab carrying the bot flow script, so the match
			// runs through PlayerGamePlayBot.
			GameObject prefab = Scenes.Root("Player", typeof(NetworkIdentity), typeof(PlayerID), typeof(PlayerRoom), typeof(PlayerScore), typeof(PlayerGamePlayBot));
			prefab.tag = "Player";
			prefab.GetComponent<PlayerGamePlayBot>().roomUrl = Scenes.MainUrl;
			EngineHost.Prefab(prefab);
			prefab.SetActive(true);
			// The original player prefab is handed to the master server, which uses it for the
			// bots.
			NetworkMasterServer.instance.playerPrefab = NetworkManager.singleton.playerPrefab; // the bots
			NetworkMasterServer.instance.firstQuestionTime = 8;
			NetworkMasterServer.instance.questionTime = 1;
			NetworkManager.singleton.playerPrefab = prefab;
			run.Do("NetworkMasterClient.InitializeClient");
			// This registers a host for topic "2" with the signed-in user as player, starting the
			// match without the topic page.
			NetworkManager.singleton.client.Send(MasterMsgTypes.RegisterHostId, new MasterMsgTypes.RegisterHostMessage { gameTypeName = "2", playerName = Me });
			PlayerGamePlayBot player = null;
			Until(() => (player = GameRun.Find<PlayerGamePlayBot>()) != null && player.isLoaded);
			Until(() => Ui.inGamePlay.activeSelf);
			QuestionList first = player.questionList[0];
			Assert.Equal(first.question, Shown(first));
			run.Do("PlayerGamePlayBot.NextAnswer " + Ui.buttonsChoice.First(b => Text(b) == first.answer).name);
			Assert.True(player.answeredList[0]);
			Assert.Equal(13 * 5 + 50, Score(player)); // its timer stays at 13
			Until(() => player.indexQuestionOnClient == 1);
			Assert.Equal(player.questionList[1].question, Shown(player.questionList[1]));
			// The match's end is detected by the "GameOber" log line, at which point the client's
			// index has stopped at 9.
			Until(() => run.Log.Contains("GameOber"));
			Assert.Equal(9, player.indexQuestionOnClient);
			// Loading the game again for the next match in the same room fetches ten questions and
			// ten images.
			player.RpcLoadGamePlay(); // the next match in the same room
			run.Wait(2);
			Assert.Equal((10, 10), (player.questionList.Count, player.imageList.Count));
		}
	}
}
