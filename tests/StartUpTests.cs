/*
 * Starts the game against a backend serving data files built from the default data, then checks
 * the splash's version gate, topic loading, icon caching and icon retries. Tests that need a
 * second answer restart BackendServer with another file, press the splash's retry through run.Do,
 * then wait on the game clock. Each derived data file is deleted once its GameRun is disposed.
 */
using System;
using System.IO;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Backend;
using UnityEngine;
using Xunit;

public class StartUpTests
{
	[Fact]
	public void VersionGateShowsMaintenanceThenUpdateThenLoadsTheGame()
	{
		// The first file closes the server; the second raises the major version to 3 and moves the
		// image host.
		string close = GameRun.DataFile(d => d["version"][0]["server"] = "close");
		string major = GameRun.DataFile(d => { d["version"][0]["major"] = "3"; d["urls"][0]["imageURL"] = "https://cdn2.quiz.example/img/"; });
		using (var run = new GameRun(dataFile: close)) {
			run.Wait(5);
			Splashscreen splash = Splashscreen.Instance;
			Assert.Null(GameRun.Find<UIManagerGamePlay>());
			// The screen dump indents detailVersion beneath its panel, so this match ties the Thai
			// text to newVersionPanel.
			Assert.Contains("newVersionPanel\n    detailVersion: \"ปิดปรับปรุงเซิร์ฟเวอร์ชั่วคราว", run.Screen);

			// The retry button, once the server is open again but a new major version is out.
			BackendServer.Start(major);
			run.Do("Splashscreen.ReStartGame");
			run.Wait(5);
			// URLManager takes the new image host even though the version gate still keeps the
			// gameplay UI from loading.
			Assert.Equal("https://cdn2.quiz.example/img/", URLManager.instance.imageURL);
			Assert.Null(GameRun.Find<UIManagerGamePlay>());
			Assert.True(splash.newVersionPanel.activeSelf);
			Assert.Equal("มีเวอร์ชั่นใหม่ กรุณาอัพเดท", splash.detailVersion.text);
			// run.Do returns output that records the OpenURL call made by the update button.
			Assert.Contains("OpenURL: https://play.example/store/apps/details?id=example.quiz", run.Do("Splashscreen.OnClick"));

			// On the default data the gate passes, the panel hides and the gameplay UI is created.
			BackendServer.Start(GameRun.DataJson);
			run.Do("Splashscreen.ReStartGame");
			run.Wait(5);
			Assert.False(splash.newVersionPanel.activeSelf);
			Assert.NotNull(GameRun.Find<UIManagerGamePlay>());
		}
		File.Delete(close);
		File.Delete(major);
	}

	[Fact]
	public void TopicsReachBothGridsThenTheSignInPanel()
	{
		using (var run = new GameRun()) {
			run.Wait(20);
			UIManagerGamePlay ui = UIManagerGamePlay.instance;
			GetGameIcon icons = GetGameIcon.instance;
			// An x scale of 1 means the loading bar is full.
			Assert.Equal(1f, ui.checkLoad.loadingBar.rectTransform.localScale.x);
			Assert.True(ui.loginPanel.activeInHierarchy && ui.loginButtons.activeInHierarchy);
			var topics = BackendData.Topics;
			// Topic i must sit at child i of both grids in backend order, with its image cached
			// under the persistent Data folder.
			for (int i = 0; i < topics.Count; i++) {
				IconGameLink icon = icons.iconGrid.transform.GetChild(i).GetComponent<IconGameLink>();
				GetTopic menu = icons.menuGrid.transform.GetChild(i).GetComponent<GetTopic>();
				Assert.True(icon.gameObject.activeInHierarchy);
				Assert.Equal((topics[i].name, topics[i].image, topics[i].flag), (icon.topicName.text, icon.imageTexture.sprite.name, icon.type));
				Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Data", topics[i].image)));
				Assert.Equal((topics[i].id, topics[i].name), (menu.gameID, menu.topicname1.text));
			}
			// The icon grid has spare children, and the first one past the topics stays inactive.
			Assert.False(icons.iconGrid.transform.GetChild(topics.Count).gameObject.activeSelf);

			// Clicking the second icon copies that topic's server, port and type into
			// UIManagerGamePlay.
			run.Do("icon2.OnClick");
			Assert.Equal(("127.0.0.1", 7777, "2"), (ui.serverUrl, ui.jointGamePort, ui.jointGameType));
		}
	}

	[Fact]
	public void ServerCloseComesBeforeAHigherMajor()
	{
		// Both a closed server and a higher major are set, and the closed server's detail text
		// wins, so server state is checked before the version.
		string file = GameRun.DataFile(d => { d["version"][0]["server"] = "close"; d["version"][0]["major"] = "3"; d["version"][0]["detailsv"] = "Back at noon"; });
		using (var run = new GameRun(dataFile: file)) {
			run.Wait(5);
			Assert.Null(GameRun.Find<UIManagerGamePlay>());
			Assert.Equal("Back at noon", Splashscreen.Instance.detailVersion.text);
		}
		File.Delete(file);
	}

	[Fact]
	public void OnlyANewIconVersionDeletesTheCachedImages()
	{
		string v1 = GameRun.DataFile(d => d["version"][0]["server"] = "close");
		// The two files differ only in the second version entry's iconversion. Both keep the
		// server closed, so the cache check must run before the gate stops the game.
		string v2 = GameRun.DataFile(d => { d["version"][0]["server"] = "close"; d["version"][1]["iconversion"] = "2"; });
		// start: false lets the test seed a cached image and stored icon version 1 before
		// Program.Start runs the splash.
		using (var run = new GameRun(dataFile: v1, start: false)) {
			string cached = Path.Combine(Application.persistentDataPath, "Data", "topic", "1.png");
			Directory.CreateDirectory(Path.GetDirectoryName(cached));
			File.WriteAllBytes(cached, new byte[] { 1 });
			PlayerPrefs.SetString("iconversion", "1");
			Program.Start();
			run.Wait(5);
			// A matching icon version keeps the cache.
			Assert.True(File.Exists(cached));

			BackendServer.Start(v2);
			run.Do("Splashscreen.ReStartGame");
			run.Wait(5);
			// Version 2 removes the whole Data folder and stores the new version.
			Assert.False(Directory.Exists(Path.Combine(Application.persistentDataPath, "Data")));
			Assert.Equal("2", PlayerPrefs.GetString("iconversion"));
		}
		File.Delete(v1);
		File.Delete(v2);
	}

	[Fact]
	public void AFailingGetIconIsRetriedUntilItAnswers()
	{
		using (var run = new GameRun()) {
			while (GameRun.Find<UIManagerGamePlay>() == null) run.Wait(EngineHost.FrameTime);
			string backend = Environment.GetEnvironmentVariable("WWW_HOST");
			// With WWW_HOST cleared every request fails. At least three failures within a tenth of
			// a second shows the retries follow quickly.
			Environment.SetEnvironmentVariable("WWW_HOST", null);
			run.Wait(0.1f);
			Assert.True(Regex.Matches(run.Log, "can not load :").Count >= 3);
			Assert.False(GetGameIcon.instance.isLoadIconDone);

			// After the host is restored, every topic's icon arrives within twenty seconds and the
			// sign-in buttons show.
			Environment.SetEnvironmentVariable("WWW_HOST", backend);
			run.Wait(20);
			Assert.Equal(BackendData.Topics.Count, GetGameIcon.instance.iconList.Count);
			Assert.True(UIManagerGamePlay.instance.loginButtons.activeInHierarchy);
		}
	}

	[Fact]
	public void IconsPastTheSplashsBudgetStartTheSplashAgainUntilTheyAnswer()
	{
		using (var run = new GameRun()) {
			while (GameRun.Find<UIManagerGamePlay>() == null) run.Wait(EngineHost.FrameTime);
			string backend = Environment.GetEnvironmentVariable("WWW_HOST");
			Environment.SetEnvironmentVariable("WWW_HOST", null);
			run.Wait(50); // 7 s, then 2,000 frames of 0.02 s
			// Once the failures outlast the splash's budget, the gameplay UI shows this error
			// text. After the host is restored, the game still reaches the sign-in buttons.
			Assert.Equal("พบข้อผิดพลาดในการอัพเดทข้อมูล", UIManagerGamePlay.instance.errorPopUpText.text);
			Environment.SetEnvironmentVariable("WWW_HOST", backend);
			run.Wait(20);
			Assert.True(UIManagerGamePlay.instance.loginButtons.activeInHierarchy);
		}
	}
}
