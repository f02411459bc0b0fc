// The start's scenes: what the engine would load from the game's scene files, built by code.
// Scene 0 holds URLManager and Splashscreen, scene 1 the game's managers. Each UI field a
// component reads is filled with a plain object named after the field; only what the game relies
// on (grids with their children, the six choice buttons, the seats, the player prefab) is wired
// by hand. Art is a blank placeholder.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public static class Scenes
{
	// The Inspector values of scene 0; the hosts are reached through the WWW host setting.
	public const string MainUrl = "https://quiz-api.example/api.php";
	// LoadURLManager2 loads a second URL file from this value before the first file replaces it.
	public const string UrlFile2 = "https://config.example/urlgameplay.txt";
	public const int Topics = 6;

	// Fields the game sets itself at run time; a scene leaves them empty.
	static readonly HashSet<string> runtimeFields = new HashSet<string> {
		"localPlayerObject", "playerGamePlay", "playerGamePlayerS", "playerInProfile", "netMasterClient",
		"player", "playerObject", "uiGamePlay", "netIden", "uiTime", "imageNull", "client",
		"playerZone1", "playerZone2", "playerZone3", "playerZone4",
	};

	public static void Register()
	{
		EngineHost.RegisterScene(0, BuildScene0);
		EngineHost.RegisterScene(1, BuildScene1);
	}

	static void BuildScene0()
	{
		GameObject url = Root("URLManager", typeof(URLManager));
		GameObject splash = Root("Splashscreen", typeof(Splashscreen));
		GameObject data = Root("GameDataManager", typeof(GameDataManager));
		url.GetComponent<URLManager>().mainURL = MainUrl;
		url.GetComponent<URLManager>().imageURLGamePlay = UrlFile2;
		url.GetComponent<URLManager>().splashscreen = splash.GetComponent<Splashscreen>();
		Fill(splash.GetComponent<Splashscreen>());
		Splashscreen sp = splash.GetComponent<Splashscreen>();
		sp.detailVersion.transform.SetParent(sp.newVersionPanel.transform);
		Activate(url, splash, data);
	}

	static void BuildScene1()
	{
		var roots = new List<GameObject>();
		GameObject ui = Root("UIManagerGamePlay", typeof(UIManagerGamePlay));
		UIManagerGamePlay uim = ui.GetComponent<UIManagerGamePlay>();
		for (int i = 0; i < 6; i++) {
			GameObject bt = Child(ui, "buttonChoice" + (i + 1), typeof(Image), typeof(ChoiceControl));
			Text text = Child(bt, "choice" + (i + 1), typeof(Text)).GetComponent<Text>();
			bt.GetComponent<ChoiceControl>().choice = text;
			uim.buttonsChoice[i] = bt;
			typeof(UIManagerGamePlay).GetField("choice" + (i + 1)).SetValue(uim, text);
		}
		for (int i = 1; i <= 4; i++) {
			GameObject seat = Child(ui, "playerScoreZone" + i, typeof(Image), typeof(PlayerFBProfile));
			typeof(UIManagerGamePlay).GetField("playerScoreZone" + i).SetValue(uim, seat);
			Fill(seat.GetComponent<PlayerFBProfile>());
		}
		Fill(uim);
		Child(uim.inGamePlay, "countDownTimer", typeof(Text));
		// The room's panels open inside the game panel; the countdown panel holds its number and the
		// four seats that SetUpProfile fills when it opens.
		foreach (GameObject p in new[] { uim.searchInGamePlay, uim.inGamePlay, uim.afterInGamePlay, uim.countWaitingTime })
			p.transform.SetParent(uim.gamePanel.transform);
		uim.countWaitingTimeText.transform.SetParent(uim.countWaitingTime.transform);
		SetUpProfile seats = uim.countWaitingTime.AddComponent<SetUpProfile>();
		for (int i = 1; i <= 4; i++) {
			seats.profile.Add(Child(uim.countWaitingTime, "seat" + i, typeof(SetPlayerProfile)).GetComponent<SetPlayerProfile>());
			Fill(seats.profile[i - 1]);
			seats.nickName.Add(seats.profile[i - 1].playerNickName);
		}
		uim.hidenUI = new[] { uim.nickNamePanel, uim.categoryPanel, uim.gamePanel, uim.rankingPanel,
			uim.uiRanking, uim.friendPanel, uim.moreGamePanel, uim.GuestLoginToFbPanel, uim.loginPanel };
		uim.loginButtons.transform.SetParent(uim.loginPanel.transform);
		// Each text, picture and button in the panel it belongs to, as a person sees them.
		Move(uim.inGamePlay, uim.buttonsChoice);
		Move(uim.inGamePlay, uim.questionText, uim.questionImage, uim.gameTime, uim.displayQuestion, uim.nextQuestion);
		Move(uim.displayQuestion, uim.imageQuestion);
		Move(uim.gamePanel, uim.playerScoreZone1, uim.playerScoreZone2, uim.playerScoreZone3, uim.playerScoreZone4);
		for (int i = 1; i <= 4; i++)
			foreach (string field in new[] { "playerImageZone", "playerNameZone", "playerScore" })
				Move((GameObject)typeof(UIManagerGamePlay).GetField("playerScoreZone" + i).GetValue(uim), typeof(UIManagerGamePlay).GetField(field + i).GetValue(uim));
		Move(uim.beforeGamePlay, uim.subjectImage, uim.subjectName, uim.subjectDetail);
		Move(uim.uiSplashScreen, uim.logoLornelix, uim.logoValnetro);
		Move(uim.loadBar, uim.checkLoad);
		Move(uim.errorPopUp, uim.errorPopUpText);
		Move(uim.textBox, uim.TextBoxText);
		Move(uim.disconnectPanel, uim.disconnectText);
		Move(uim.uiRanking, uim.worldRankingPanel, uim.friendRankingPanel);
		roots.Add(ui);

		GameObject icons = Root("GetGameIcon", typeof(GetGameIcon));
		GetGameIcon gi = icons.GetComponent<GetGameIcon>();
		gi.iconGrid = Child(icons, "iconGrid");
		gi.menuGrid = Child(icons, "menuGrid");
		for (int i = 0; i < Topics; i++) {
			Child(gi.iconGrid, "icon" + (i + 1), typeof(Image), typeof(IconGameLink));
			GameObject topic = Child(gi.menuGrid, "topic" + (i + 1), typeof(GetTopic));
			topic.SetActive(false);
			for (int j = 0; j < 3; j++)
				topic.GetComponent<GetTopic>().profile.Add(Child(topic, "topPlayer" + (j + 1), typeof(Image), typeof(TopPlayerProfile)).GetComponent<TopPlayerProfile>());
		}
		roots.Add(icons);

		foreach (Type t in new[] { typeof(FacebookManager), typeof(GetNickName), typeof(RankingManager),
			typeof(UIPopUp), typeof(GameSoundManager) })
			roots.Add(Root(t.Name, t));
		// The end-of-match panels and the more-games panel hold their own scripts: the ranking panel
		// its four player rows, the answers page that ShowEndGamePlay opens its ten question rows.
		Child(uim.rankingPanel, "GetScore1010", typeof(GetScore1010));
		RankingPlayerProfileScore ranking = Child(uim.rankingPanel, "RankingPlayerProfileScore", typeof(RankingPlayerProfileScore)).GetComponent<RankingPlayerProfileScore>();
		for (int i = 1; i <= 4; i++)
			ranking.profile.Add(Child(ranking.gameObject, "profile" + i, typeof(PlayerProfileScore)).GetComponent<PlayerProfileScore>());
		UiShowAnswer answers = Child(uim.afterGamePlayPanel, "UiShowAnswer", typeof(UiShowAnswer)).GetComponent<UiShowAnswer>();
		for (int i = 1; i <= 10; i++) {
			GameObject row = Child(answers.gameObject, "answer" + i);
			answers.listAnswer.Add(new UiListAnswer { question = Child(row, "question", typeof(Text)).GetComponent<Text>(), answer = Child(row, "answer", typeof(Text)).GetComponent<Text>() });
		}
		Fill(Child(uim.moreGamePanel, "MoreGameUI", typeof(MoreGameUI)).GetComponent<MoreGameUI>());

		GameObject net = Root("NetworkManager", typeof(NetworkManager), typeof(NetworkMasterClient));
		net.GetComponent<NetworkManager>().playerPrefab = PlayerPrefab();
		roots.Add(net);

		// Inspector values: the notice file; the more-games popup's own name in the popup file, its
		// open grid and the game button prefab.
		uim.urlTextConnect = "https://quiz-api.example/notice.txt";
		UIPopUp popUp = roots.Find(r => r.name == "UIPopUp").GetComponent<UIPopUp>();
		popUp.gameName = "Fan Quiz";
		popUp.popUpGrid = Child(popUp.gameObject, "popUpGrid");
		popUp.popUpPrefab = Root("ButtonGameLink", typeof(Image), typeof(ButtonGameLink));
		popUp.popUpPrefab.GetComponent<ButtonGameLink>().gameImage = popUp.popUpPrefab.GetComponent<Image>();
		EngineHost.Prefab(popUp.popUpPrefab);

		// The nickname panel: its grid (GetNickName shows child i per nickname) sized by
		// GetPrefabActive, the save panel the entries share, and the nickname popup. (Below: the
		// profile's nickname label is the one GetNickNameOneTime fills.)
		GetNickName gn = roots.Find(r => r.name == "GetNickName").GetComponent<GetNickName>();
		gn.guestNickName = "มือใหม่";
		gn.nicknameGrid = Child(uim.nickNamePanel, "nicknameGrid", typeof(GetPrefabActive));
		gn.getPrefabActive = gn.nicknameGrid.GetComponent<GetPrefabActive>();
		GameObject save = Child(uim.nickNamePanel, "changeNickName", typeof(SetNewNickname));
		save.SetActive(false);
		for (int i = 1; i <= 10; i++) {
			GameObject entry = Child(gn.nicknameGrid, "nickname" + i, typeof(PlayerNickName));
			entry.GetComponent<PlayerNickName>().changeNickName = save;
			entry.SetActive(false);
		}
		Child(uim.nickNamePanel, "SetUpNickNamePopUp", typeof(SetUpNickNamePopUp)).SetActive(false);

		// The ranking grids in the panels that show them: RankingManager reads WorldRank's rows and
		// FacebookManager FriendRank's; the other two lists are Inspector values. WorldRankControl
		// loads the world ranking when its panel opens; CountChildActive sizes the friends' grid.
		RankingManager rm = roots.Find(r => r.name == "RankingManager").GetComponent<RankingManager>();
		FacebookManager fm = roots.Find(r => r.name == "FacebookManager").GetComponent<FacebookManager>();
		RankingRows(rm.WorldRank = Child(uim.worldRankingPanel, "WorldRank"));
		rm._playerRanking = RankingRows(rm.FriendRank = Child(uim.friendRankingPanel, "FriendRank"));
		rm._playerGRankingInGame = RankingRows(rm.PlayerGRankingInGame = Child(uim.entryFriend, "PlayerGRankingInGame"));
		RankingRows(fm.FriendRank = Child(uim.friendPanel, "FriendRank"));
		fm.countChildActive = fm.FriendRank.AddComponent<CountChildActive>();
		uim.worldRankingPanel.AddComponent<WorldRankControl>().rankManager = rm;

		foreach (GameObject root in roots) FillTree(root);
		fm.getNickName.playerNickName = fm.playerNickName;
		// The menu: the topic icons and the topic pages in the category panel, the player's
		// profile beside them.
		Move(uim.categoryPanel, uim.categoryIcon, uim.beforeGamePlay, uim.profile);
		uim.categoryIcon.SetActive(true);
		Move(uim.categoryIcon, gi.iconGrid);
		Move(uim.beforeGamePlay, gi.menuGrid);
		Move(uim.profile, fm.playerName, fm.playerNickName, fm.playerImage, fm.playerScore, fm.playerRank);
		Activate(roots.ToArray());
	}

	static void Move(GameObject parent, params object[] items)
	{
		foreach (object item in items)
			(item is GameObject go ? go.transform : ((Component)item).transform).SetParent(parent.transform);
	}

	/// <summary>Eight PlayerRanking rows in the grid, each with its own three topic icons.</summary>
	static List<PlayerRanking> RankingRows(GameObject grid)
	{
		var rows = new List<PlayerRanking>();
		for (int i = 0; i < 8; i++) {
			PlayerRanking row = Child(grid, "row" + (i + 1), typeof(PlayerRanking)).GetComponent<PlayerRanking>();
			for (int k = 1; k <= 3; k++) {
				GameObject icon = Child(row.gameObject, "iconImage" + k, typeof(Image), typeof(IconGameLink));
				icon.GetComponent<IconGameLink>().imageTexture = icon.GetComponent<Image>();
				typeof(PlayerRanking).GetField("icon" + k).SetValue(row, icon.GetComponent<IconGameLink>());
				typeof(PlayerRanking).GetField("iconImage" + k).SetValue(row, icon.GetComponent<Image>());
			}
			rows.Add(row);
		}
		return rows;
	}

	/// <summary>The networked player object: tagged Player, with its identity and the four scripts.</summary>
	public static GameObject PlayerPrefab()
	{
		GameObject p = new GameObject("Player");
		p.SetActive(false);
		p.tag = "Player";
		foreach (Type t in new[] { typeof(NetworkIdentity), typeof(PlayerID), typeof(PlayerRoom), typeof(PlayerScore), typeof(PlayerGamePlay) })
			p.AddComponent(t);
		EngineHost.Prefab(p);
		p.SetActive(true);
		return p;
	}

	/// <summary>A new inactive root with the components; its Awake runs when it is activated.</summary>
	public static GameObject Root(string name, params Type[] components)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	public static GameObject Child(GameObject parent, string name, params Type[] components)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform);
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	public static void Activate(params GameObject[] roots)
	{
		foreach (GameObject go in roots) go.SetActive(true);
	}

	/// <summary>
	/// Fills each empty UI field of the component as the Inspector would: GameObject, Text, Image,
	/// Sprite, Font and the game's own components (an existing one in the scene, else a new child).
	/// </summary>
	public static void Fill(Component c)
	{
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)) {
			if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || runtimeFields.Contains(f.Name)) continue;
			object value = f.GetValue(c);
			if (value is Text[] texts) {
				for (int i = 0; i < texts.Length; i++)
					if (texts[i] == null) texts[i] = Child(c.gameObject, f.Name + i, typeof(Text)).GetComponent<Text>();
				continue;
			}
			if (value is GameObject[] buttons) {
				for (int i = 0; i < buttons.Length; i++)
					if (buttons[i] == null) buttons[i] = Child(c.gameObject, f.Name + i, typeof(Image));
				continue;
			}
			if (value is UnityEngine.Object o ? o != null : value != null) continue;
			Type t = f.FieldType;
			if (t == typeof(GameObject)) {
				GameObject panel = Child(c.gameObject, f.Name);
				panel.SetActive(false);
				f.SetValue(c, panel);
			}
			else if (t == typeof(Sprite)) f.SetValue(c, Placeholder(f.Name));
			else if (t == typeof(Font)) f.SetValue(c, new Font());
			else if (t == typeof(Text) || t == typeof(Image)) f.SetValue(c, Child(c.gameObject, f.Name, t).GetComponent(t));
			else if (typeof(MonoBehaviour).IsAssignableFrom(t) && t.Assembly == typeof(UIManagerGamePlay).Assembly) {
				Component existing = Existing(t);
				if (existing == null) {
					existing = Child(c.gameObject, f.Name, t).GetComponent(t);
					Fill(existing);
				}
				f.SetValue(c, existing);
			}
		}
	}

	/// <summary>Fills the components of the object and of the children it has now.</summary>
	public static void FillTree(GameObject go)
	{
		var children = new List<GameObject>();
		for (int i = 0; i < go.transform.childCount; i++) children.Add(go.transform.GetChild(i).gameObject);
		foreach (Component c in go.GetComponents<Component>()) Fill(c);
		foreach (GameObject child in children) FillTree(child);
	}

	static Component Existing(Type t)
	{
		foreach (GameObject go in EngineHost.Objects) {
			Component found = go.GetComponent(t);
			if (found != null) return found;
		}
		return null;
	}

	public static Sprite Placeholder(string name)
	{
		Texture2D tex = new Texture2D(1, 1);
		Sprite s = Sprite.Create(tex, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
		s.name = name;
		return s;
	}
}
