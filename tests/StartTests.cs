/*
 * Drives the game through GameRun and checks which panels are active. One test calls UIManager's
 * Show steps in turn and checks the panels after each. The other points WWW_HOST at a loopback
 * port with nothing listening, then expects the splash's version panel with its Thai message and
 * no gameplay UI.
 */
using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void UIManagerSwitchesPanels()
	{
		// start: false leaves the game unstarted, so UIManager can be added by hand.
		using (var run = new GameRun(start: false)) {
			run.Do("add UIManager");
			UIManager ui = GameRun.Find<UIManager>();
			run.Do("UIManager.ShowGame");
			Assert.True(ui.gamePanel.activeSelf && ui.beforeGamePlay.activeSelf && !ui.homePanel.activeSelf);
			run.Do("UIManager.ShowGamePlay");
			Assert.True(ui.gamePlay.activeSelf && !ui.beforeGamePlay.activeSelf && !ui.afterGamePlay.activeSelf);
			run.Do("UIManager.ShowEndGamePlay");
			Assert.True(ui.afterGamePlay.activeSelf && !ui.gamePlay.activeSelf);
			run.Do("UIManager.ShowHome");
			Assert.True(ui.homePanel.activeSelf && !ui.gamePanel.activeSelf);
		}
	}

	[Fact]
	public void VersionCheckWithoutServerShowsItsPanel()
	{
		using (var run = new GameRun()) {
			// Port 0 lets the system pick a free port, and stopping the listener leaves that port
			// closed, so connections fail at once.
			var closed = new TcpListener(IPAddress.Loopback, 0);
			closed.Start();
			int port = ((IPEndPoint)closed.LocalEndpoint).Port;
			closed.Stop();
			Environment.SetEnvironmentVariable("WWW_HOST", "127.0.0.1:" + port);
			run.Wait(10);
			Splashscreen splash = GameRun.Find<Splashscreen>();
			Assert.True(splash.newVersionPanel.activeSelf);
			Assert.Contains("ไม่สามารถติดต่อเซิร์ฟเวอร์", run.Screen);
			Assert.Null(GameRun.Find<UIManagerGamePlay>());
		}
	}
}
