/*
 * Checks Facebook and guest sign-in, sign-out and reconnect, the brokenarrow setting that sends
 * starts to guest mode, and the nickname list with its choose-and-save path. Each test starts a
 * GameRun, most of them already signed in, drives the game with Do commands and waits, then
 * asserts on FacebookManager, UIManagerGamePlay and GetNickName state. Several tests change the
 * backend's user data or the WWW_HOST variable before a load, so that the load returns other
 * nicknames or fails.
 */
using System;
using System.IO;
using Backend;
using Facebook.Unity;
using UnityEngine;
using Xunit;

public class SignInTests
{
	/// <summary>
	/// The default test user's id.
	/// </summary>
	const string Somchai = "100000000000001";

	static FacebookManager Fb => FacebookManager.Instance;
	static UIManagerGamePlay Ui => UIManagerGamePlay.instance;

	static GameRun SignedIn(string user = Somchai) => GameRun.SignedIn(user);

	/// <summary>
	/// Opens the nickname panel, asks for the list and waits one second for the load.
	/// </summary>
	static void OpenList(GameRun run)
	{
		run.Do("UIManagerGamePlay.OpenNickName");
		run.Do("GetNickName.GetPlayerNickName");
		run.Wait(1);
	}

	/// <summary>
	/// The entry at index i of the nickname grid, counted from 0.
	/// </summary>
	static PlayerNickName Entry(int i) => GetNickName.instance.nicknameGrid.transform.GetChild(i).GetComponent<PlayerNickName>();

	/// <summary>
	/// The menu counts as shown when the topic icons are visible and the sign-in panel is closed.
	/// </summary>
	static bool InMenu => Ui.categoryIcon.activeInHierarchy && !Ui.loginPanel.activeSelf;

	[Fact]
	public void FacebookSignInShowsProfileNicknameAndMenu()
	{
		using (var run = SignedIn()) {
			Assert.True(FB.IsLoggedIn && InMenu);
			Assert.Equal("Somchai Jaidee", Fb.playerName.text);
			Assert.NotEqual(Fb.defaultProfilePic, Fb.playerImage.sprite);
			Assert.NotNull(Fb.playerImage.sprite.texture);
			Assert.Equal("Quiz King", Fb.playerNickName.text);
			Assert.Equal("Quiz King", Fb.faceBookPlayerNickName);
			Assert.Contains("playerName: \"Somchai Jaidee\"", run.Screen);
		}
	}

	[Fact]
	public void CancelledSignInLeavesTheSignInPanel()
	{
		using (var run = new GameRun()) {
			// With no fbUser given, nobody signs in, so the login ends cancelled.
			run.Wait(20);
			run.Do("FacebookManager.FBlogin");
			run.Wait(1);
			Assert.False(FB.IsLoggedIn);
			Assert.True(Ui.loginPanel.activeSelf && Ui.loginButtons.activeInHierarchy);
			Assert.False(Ui.profile.activeSelf);
			Assert.Contains("FB is not logged in", run.Log);
		}
	}

	[Fact]
	public void EmptyCurrentNicknameGivesTheNewPlayerName()
	{
		using (var run = new GameRun(fbUser: Somchai)) {
			// The nickname is cleared before the start, so the sign-in reads an empty one.
			BackendData.FindUser(Somchai).nickname = "";
			run.Wait(20);
			run.Do("FacebookManager.FBlogin");
			run.Wait(1);
			Assert.Equal("", Fb.playerNickName.text);
			// The label stays blank, while the stored nickname becomes the new-player text.
			Assert.Equal("ผู้เล่นใหม่", Fb.faceBookPlayerNickName);
		}
	}

	[Fact]
	public void GuestLoginShowsTheGuestLabels()
	{
		using (var run = SignedIn()) {
			run.Do("FacebookManager.FBLogOut");
			// After the logout, the guest sign-in replaces the profile with the guest labels and
			// the default picture.
			run.Do("FacebookManager.GuestLogin Guest");
			Assert.True(Fb.isGuest && InMenu);
			Assert.Equal("Log in with Facebook", Fb.playerName.text);
			Assert.Equal("", Fb.playerNickName.text);
			Assert.Equal("มือใหม่", Fb.faceBookPlayerNickName);
			Assert.Equal(Fb.defaultProfilePic, Fb.playerImage.sprite);
			Assert.True(Fb.checkFacebookLogin.loginButton.activeSelf);
			Assert.False(Fb.checkFacebookLogin.profileObject.activeSelf);
		}
	}

	[Fact]
	public void BrokenarrowSendsEveryStartToGuest()
	{
		// Sets brokenarrow in the version data; with it set, a start ends in guest mode even when
		// a Facebook user is given.
		string data = GameRun.DataFile(d => d["version"][0]["brokenarrow"] = "brokenarrow");
		using (var run = new GameRun(fbUser: Somchai, dataFile: data)) {
			run.Wait(20);
			Assert.True(Splashscreen.Instance.brokenarrow);
			Assert.True(Fb.isGuest && InMenu);
			Assert.Equal("Log in with Facebook", Fb.playerName.text);
		}
	}

	[Fact]
	public void SignOutAndReconnect()
	{
		using (var run = SignedIn()) {
			run.Do("checkFacebookLogin.CheckFbLogint");
			Assert.True(Fb.checkFacebookLogin.profileObject.activeSelf);
			Assert.False(Fb.checkFacebookLogin.loginButton.activeSelf);
			Ui.reConnect.SetActive(true);
			// The name is cleared so the reconnect can be seen to reload the profile.
			Fb.playerName.text = "";
			run.Do("FacebookManager.ReConnectManager");
			Assert.True(InMenu && !Ui.reConnect.activeSelf);
			Assert.Equal("Somchai Jaidee", Fb.playerName.text);

			run.Do("FacebookManager.FBLogOut");
			Assert.False(FB.IsLoggedIn);
			Assert.True(Ui.loginPanel.activeSelf && Ui.loginButtons.activeInHierarchy);
			// Logging out clears the Facebook id.
			Assert.Equal("", Fb.faceBookId);
			Assert.False(Fb.checkFacebookLogin.profileObject.activeSelf);
			Assert.True(Fb.checkFacebookLogin.loginButton.activeSelf);

			Ui.reConnect.SetActive(true);
			// Reconnecting while signed out returns to the menu and keeps the login button.
			run.Do("FacebookManager.ReConnectManager");
			Assert.True(InMenu && !Ui.reConnect.activeSelf);
			Assert.True(Fb.checkFacebookLogin.loginButton.activeSelf);
		}
	}

	[Fact]
	public void NicknameListShowsOneEntryPerNicknameWithTheCurrentSelected()
	{
		using (var run = SignedIn()) {
			OpenList(run);
			GetNickName gn = GetNickName.instance;
			string[] names = { "มือใหม่", "แฟนบอล", "Quiz King" };
			for (int i = 0; i < gn.nicknameGrid.transform.childCount; i++) {
				// Only the first three entries are active, and only the third, the current
				// nickname, is marked.
				Assert.Equal(i < 3, Entry(i).gameObject.activeSelf);
				if (i < 3) Assert.Equal(names[i], Entry(i).nickNameText.text);
				if (i < 3) Assert.Equal(i == 2, Entry(i).thisActive.activeSelf);
			}
			Assert.Equal("Quiz King", gn.nowNickNameText1.text);
			Assert.Equal("Quiz King", gn.nowNickNameText2.text);
			// The grid's height is three cells, one for each active entry.
			Assert.Equal(3 * gn.getPrefabActive.cellHeight, gn.nicknameGrid.GetComponent<RectTransform>().sizeDelta.y);
			Assert.False(gn.nicknameWaiting.activeSelf);
		}
	}

	[Fact]
	public void LastEntryOnlyCarriesTheCurrentNickname()
	{
		using (var run = SignedIn("100000000000003")) {
			// The current nickname is set to one absent from this user's list, so the single entry
			// stays unmarked while the current text still shows it.
			BackendData.FindUser("100000000000003").nickname = "Quiz King";
			OpenList(run);
			Assert.True(Entry(0).gameObject.activeSelf && !Entry(1).gameObject.activeSelf);
			Assert.Equal("มือใหม่", Entry(0).nickname);
			Assert.False(Entry(0).thisActive.activeSelf);
			Assert.Equal("Quiz King", GetNickName.instance.nowNickNameText1.text);
		}
	}

	[Fact]
	public void NicknameListLoadsAtMostOnceInTwoMinutesUnlessALoadFails()
	{
		using (var run = SignedIn()) {
			string backend = Environment.GetEnvironmentVariable("WWW_HOST");
			// With no backend host the first load fails, so nextUpdate stays due and the wait
			// panel closes.
			Environment.SetEnvironmentVariable("WWW_HOST", null);
			OpenList(run);
			Assert.True(GetNickName.instance.nextUpdate <= DateTime.UtcNow);
			Assert.False(GetNickName.instance.nicknameWaiting.activeSelf);

			Environment.SetEnvironmentVariable("WWW_HOST", backend);
			OpenList(run);
			Assert.Equal("Quiz King", GetNickName.instance.nowNickNameText1.text);
			// A successful load sets nextUpdate about two minutes ahead.
			Assert.InRange(GetNickName.instance.nextUpdate - DateTime.UtcNow, TimeSpan.FromSeconds(110), TimeSpan.FromMinutes(2));

			// A nickname changed in the backend is not read within those two minutes, so the old
			// one stays.
			BackendData.FindUser(Somchai).nickname = "แฟนบอล";
			OpenList(run);
			Assert.Equal("Quiz King", GetNickName.instance.nowNickNameText1.text);
		}
	}

	[Fact]
	public void NicknameListBeforeTheIdIsLoadedLeavesNoWait()
	{
		// With brokenarrow set, FBlogin signs in without loading a profile.
		string data = GameRun.DataFile(d => d["version"][0]["brokenarrow"] = "brokenarrow");
		using (var run = new GameRun(fbUser: Somchai, dataFile: data)) {
			run.Wait(20);
			// With brokenarrow the sign-in loads no profile, so the id stays empty.
			run.Do("FacebookManager.FBlogin");
			Assert.True(FB.IsLoggedIn && string.IsNullOrEmpty(Fb.faceBookId));
			OpenList(run);
			Assert.False(GetNickName.instance.nicknameWaiting.activeSelf);
			Assert.True(GetNickName.instance.nextUpdate <= DateTime.UtcNow);
		}
		// Deletes the copied data file after the run is disposed.
		File.Delete(data);
	}

	[Fact]
	public void ChoosingANicknameSavesAndShowsIt()
	{
		using (var run = SignedIn()) {
			OpenList(run);
			// Choosing the second entry moves the mark from the third entry to the second.
			run.Do("nickname2.OnClick");
			run.Wait(1);
			Assert.Equal("แฟนบอล", GetNickName.instance.nowNickNameText1.text);
			Assert.Equal("แฟนบอล", GetNickName.instance.nowNickNameText2.text);
			Assert.True(Entry(1).thisActive.activeSelf && !Entry(2).thisActive.activeSelf);
			Assert.Equal("แฟนบอล", Fb.faceBookPlayerNickName);
			Assert.False(Entry(1).changeNickName.activeSelf);
			// GetNickName then copies the saved nickname to the Facebook label.
			run.Do("getNickName.GetNickName");
			Assert.Equal("แฟนบอล", Fb.playerNickName.text);
		}
	}

	[Fact]
	public void ChoosingANicknameInAMatchRenamesThePlayerObject()
	{
		using (var run = SignedIn()) {
			run.Do("icon1.OnClick");
			run.Wait(3);
			run.Do("UIManagerGamePlay.JointGame");
			// Ten seconds lets the match load, so a local player object exists.
			run.Wait(10);
			Assert.NotNull(Ui.localPlayerObject);
			OpenList(run);
			run.Do("nickname2.OnClick");
			run.Wait(1);
			// The player object's nickname follows the new choice.
			Assert.Equal("แฟนบอล", Ui.localPlayerObject.GetComponent<PlayerID>().PlayerNickName);
		}
	}

	[Fact]
	public void FailedSaveShowsTheErrorPopupAndKeepsTheNickname()
	{
		using (var run = SignedIn()) {
			OpenList(run);
			// Unsetting the host makes the save fail.
			Environment.SetEnvironmentVariable("WWW_HOST", null);
			run.Do("nickname2.OnClick");
			run.Wait(1);
			Assert.True(Ui.errorPopUp.activeSelf);
			Assert.Equal("Quiz King", GetNickName.instance.nowNickNameText1.text);
			// The change mark is hidden even after the failed save.
			Assert.False(Entry(1).changeNickName.activeSelf);
		}
	}
}
