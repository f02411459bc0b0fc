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
	public const int Topics = 6;

	// Fields the game sets itself at run time; a scene leaves them empty.
	static readonly HashSet<string> runtimeFields = new HashSet<string> {
		"localPlayerObject", "playerGamePlay", "playerGamePlayerS", "playerInProfile", "netMasterClient",
		"player", "playerObject", "uiGamePlay", "netIden", "uiTime", "imageNull", "client",
		"playerZone1", "playerZone2", "playerZone3", "playerZone4", "popUpPrefab",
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
		uim.hidenUI = new[] { uim.nickNamePanel, uim.categoryPanel, uim.gamePanel, uim.rankingPanel,
			uim.uiRanking, uim.friendPanel, uim.moreGamePanel, uim.GuestLoginToFbPanel };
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
			typeof(UIPopUp), typeof(GameSoundManager), typeof(SetUpNickNamePopUp) })
			roots.Add(Root(t.Name, t));
		// The end-of-match panel and the more-games panel hold their own scripts.
		foreach (Type t in new[] { typeof(GetScore1010), typeof(RankingPlayerProfileScore), typeof(UiShowAnswer) })
			Fill(Child(uim.rankingPanel, t.Name, t).GetComponent(t));
		Fill(Child(uim.moreGamePanel, "MoreGameUI", typeof(MoreGameUI)).GetComponent<MoreGameUI>());

		GameObject net = Root("NetworkManager", typeof(NetworkManager), typeof(NetworkMasterClient));
		net.GetComponent<NetworkManager>().playerPrefab = PlayerPrefab();
		roots.Add(net);

		foreach (GameObject root in roots) FillTree(root);
		Activate(roots.ToArray());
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
