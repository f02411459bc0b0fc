/*
 * A persistent singleton that switches the game's UI panels and drives the client's network join
 * and leave flow. Awake keeps one instance across scenes, and Start runs the splash and loading
 * sequence, which waits for GetGameIcon's icons before starting Facebook login. Most screen
 * methods first call AllUIHiden to deactivate every object in hidenUI, then enable that screen's
 * panels. Joining points NetworkManager at serverUrl and jointGamePort, resetting the client if
 * either changed, then hands jointGameType to the local player's PlayerGamePlay once
 * localPlayerObject is non-null. Delayed steps use Invoke with method names as strings, so those
 * methods must keep their names.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Networking;
using Facebook.MiniJSON;
using UnityEngine.Networking.Types;

public class UIManagerGamePlay : MonoBehaviour {

    /// <summary>
    /// Set by the first Awake; a later copy destroys its own GameObject, so other scripts reach
    /// this manager through UIManagerGamePlay.instance.
    /// </summary>
    public static UIManagerGamePlay instance = null;

    [Header("UI SplashScreen")]
    public GameObject uiSplashScreen;
    public GameObject logoLornelix;
    public GameObject logoValnetro;

    [Header("UI Login")]
    public CheckGameLoad checkLoad;
    public GameObject loginPanel;
    public GameObject loginButtons;
    public GameObject loadBar;
    public GameObject reConnect;

    [Header("UI NickName")]
    public GameObject nickNamePanel;

    [Header("UI Category")]
    public GameObject categoryPanel;
    public GameObject categoryIcon;

    public GameObject beforeGamePlay;

    public GameObject profile;
    public Text subjectDetail;
    public Image subjectImage;
    public Text subjectName;

    [Header("UI Game")]
    public GameObject gamePanel;
    public GameObject searchInGamePlay;
    public GameObject afterInGamePlay;
    public GameObject inGamePlay;

    public GameObject btExitRoom;

    [Header("In GamePlay")]
    public GameObject displayQuestion;
    public GameObject nextQuestion;
    public Image imageQuestion;

    [Header("BeforeGamePlay")]
    public GameObject countWaitingTime;
    public GameObject bgStartRoom;
    public Text countWaitingTimeText;

    [Header("UI Ranking")]
    public GameObject rankingPanel;

    [Header("UI Error")]
    public GameObject errorPopUp;
    public Text errorPopUpText;

    [Header("UI TextBox")]
    public GameObject textBox;
    public Text TextBoxText;

    [Header("Default")]
    public Sprite defaultImageProfile;

    [Header("Server")]
    public bool IsServer;
    public GameObject uiServer;

    [Header("Debug")]
    public GameObject uiDebug;

    [Header("On Client")]
    public GameObject playerGamePlay;
    public PlayerGamePlay playerGamePlayerS;

    public GameObject scoreZone;
    public Font uiScoreFont;

    public Text gameTime;

    public Text questionImage;
    public Text questionText;
    public Text choice1;
    public Text choice2;
    public Text choice3;
    public Text choice4;
    public Text choice5;
    public Text choice6;

    public Sprite choiceNormal;
    public Sprite choiceCorrect;
    public Sprite choiceWrong;

    /// <summary>
    /// Six choice buttons indexed 0 to 5, matched to choice1 through choice6 in CheckPlayerAnswer;
    /// NewPositionButton expects each to carry a ChoiceControl and an Image.
    /// </summary>
    public GameObject[] buttonsChoice = new GameObject[6];

    [Header("UI FB")]
    public GameObject fbPanel;

    [Header("UI Home")]
    public GameObject uiHome;
    public GameObject moreGamePanel;

    [Header("UI Room")]
    public GameObject uiRoom;

    public GameObject waitingConnect;
    public GameObject waiting;
    public GameObject jointButton;
    public GameObject worldRank;

    public string serverUrl;
    public int jointGamePort;
    public string jointGameType;

    public string currentTopicName;

    [Header("UI Game")]
    public GameObject uiGame;
    public GameObject gamePlayPanel;
    public GameObject playPanel;

    [Header("AfterGamePlay")]
    public GameObject afterGamePlayPanel;
    public GameObject afterGamePlayScore;

    [Header("UI Ranking")]
    public GameObject uiRanking;
    public GameObject friendRankingPanel;
    public GameObject worldRankingPanel;

    [Header("Condition")]

    [Header("ScoreZone")]
    public GameObject playerScoreZone1;
    public GameObject playerScoreZone2;
    public GameObject playerScoreZone3;
    public GameObject playerScoreZone4;

    public Image playerImageZone1;
    public Image playerImageZone2;
    public Image playerImageZone3;
    public Image playerImageZone4;

    public Text playerNameZone1;
    public Text playerNameZone2;
    public Text playerNameZone3;
    public Text playerNameZone4;

    public Text playerScore1;
    public Text playerScore2;
    public Text playerScore3;
    public Text playerScore4;

    public GameObject scoreEndGame;

    [Header("Disconnect")]
    public GameObject disconnectPanel;
    public Text disconnectText;

    [Header("Seting URL")]
    public string urlTextConnect;

    /// <summary>
    /// Frame budget for SplashScreen's wait on icon loading, lowered by one each frame the icons
    /// are not ready and reset to 2000 at each splash start.
    /// </summary>
    private int timeOut = 2000;
    /// <summary>
    /// Keeps SplashScreen's polling loop running; cleared once the icons are loaded.
    /// </summary>
    private bool _doit = true;
    /// <summary>
    /// Set in Awake; Start checks it to choose between the splash sequence and logging an init
    /// error event.
    /// </summary>
    private bool init;

    public int countIndexQuestion;
    /// <summary>
    /// Objects deactivated by AllUIHiden; screen methods that call it rely on this list to cover
    /// every panel that must not stay visible.
    /// </summary>
    public GameObject[] hidenUI;

    [Header("Waiting Load")]
    public DownLoadIconType downLoadIconType;

    [Header("Player Data")]
    public GameObject localPlayerObject;
    public float nowPlayerSocre;
    /// <summary>
    /// Written only by SetPlayerScoreInTopic in this class.
    /// </summary>
    public float playerScoreFloatinSubject;

    public float timeOutGame;
    public float timeOutGameAndroid;

    [Header("UI GuestLogin")]
    public GameObject GuestLoginToFbPanel;

    [Header("Friends Panel")]
    public GameObject friendPanel;
    public GameObject entryFriend;

    public GameObject waitingPanel;
    /// <summary>
    /// Keeps GetGuestLogInFacebook polling until localPlayerObject exists.
    /// </summary>
    bool _doit2 = false;

    void Awake() {
        // The first instance keeps itself and any later one destroys its GameObject;
        // DontDestroyOnLoad is called either way, so the kept instance survives scene changes.
        if (instance == null) {
            instance = this;
        }
        else if (instance != this) {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
        init = true;
    }

    void OnApplicationFocus(bool pauseStatus) {
    }

    void OnApplicationPause(bool paused) {
    }

    // Use this for initialization
    void Start() {
        // Icon loading starts together with the splash, because SplashScreen polls
        // GetGameIcon.instance.isLoadIconDone and would otherwise wait until its budget runs out.
        if (init) {
            categoryPanel.SetActive(true);
            StartCoroutine(GetGameIcon.instance.LoadIcon());
            StartCoroutine(SplashScreen());
        }
        else {
            GoogleAnalyticsV4.instance.LogEvent("Error",
                                                    "init",
                                                    "unable to initialize ssl as required",
                                                    1);
        }
    }

    public void ResetMenu() {
        print("ResetMenu");
        GoogleAnalyticsV4.instance.LogScreen("ResetMenu");
        // Restart returns to the home menu after about 6 s, while background music stops at once.
        StartCoroutine(Restart());
        GameSoundManager.instance.StopSoundBMG();
    }

    public void OpenLogInPanel() {
        loginPanel.SetActive(true);
        loginButtons.SetActive(true);
    }

    IEnumerator SplashScreen() {
        // Resets the polling state so a restarted splash gets a fresh 2000-frame budget.
        _doit = true;
        timeOut = 2000;
        float barLoad = 0;
        barLoad = 0;
        loginButtons.SetActive(false);
        uiSplashScreen.SetActive(true);
        logoLornelix.SetActive(true);
        logoValnetro.SetActive(false);
        loadBar.SetActive(true);

        // The splash shows for 5 s, then the login panel appears with its loading bar but no login
        // buttons.
        yield return new WaitForSeconds(5f);

        uiSplashScreen.SetActive(false);
        loginPanel.SetActive(true);
        categoryPanel.SetActive(true);

        loadBar.SetActive(true);
        loginButtons.SetActive(false);

        yield return new WaitForSeconds(1f);

        // The bar's x scale acts as progress: 0.1 after 1 s, 0.4 after 2 s, then 1 when the icons
        // are done.
        barLoad += 0.1f;
        checkLoad.loadingBar.rectTransform.localScale = new Vector3(barLoad, 1f, 1f);

        yield return new WaitForSeconds(1f);

        barLoad += 0.3f;
        checkLoad.loadingBar.rectTransform.localScale = new Vector3(barLoad, 1f, 1f);

        // Polls once per frame, so the budget is counted in frames, not seconds: 2000 frames is
        // about 33 s at 60 fps.
        while (_doit) {
            // Icons are ready: the bar is filled and hidden, Facebook start is triggered, and the
            // loop ends.
            if (GetGameIcon.instance.isLoadIconDone) {
                checkLoad.loadingBar.rectTransform.localScale = new Vector3(1f, 1f, 1f);
                loadBar.SetActive(false);
                GoogleAnalyticsV4.instance.LogScreen("Login Scene");
                FacebookManager.Instance.StartFB();
                _doit = false;
            }
            else if (timeOut > 0) {
                timeOut--;
            }
            else {
                // When the frame budget runs out, the splash is started again with a new budget and
                // icon loading is retried, with an error popup shown for 300 s; this pass ends, and
                // leaves _doit to the new one.
                StartCoroutine(SplashScreen());
                ErrorPopUp("พบข้อผิดพลาดในการอัพเดทข้อมูล", 300f);
                StartCoroutine(GetGameIcon.instance.LoadIcon());
                GoogleAnalyticsV4.instance.LogEvent("Error",
                                                    "SplashScreen",
                                                    "พบข้อผิดพลาดในการอัพเดทข้อมูล",
                                                    1);
                yield break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Shows the login panel with a loading bar for 1 s, then without bar or buttons for 5 s, then
    /// switches to the home menu.
    /// </summary>
    IEnumerator Restart() {
        loadBar.SetActive(true);
        loginPanel.SetActive(true);

        yield return new WaitForSeconds(1f);
        loadBar.SetActive(false);
        loginPanel.SetActive(true);
        loginButtons.SetActive(false);

        yield return new WaitForSeconds(5f);

        MainMenuStartHome();
    }

    public void UIServer() {
        uiServer.SetActive(true);
    }

    public void MainMenuStartNew(){
        // Does not itself start icon loading; only the splash's timeout branch retries it.
        StartCoroutine(SplashScreen());
    }

    public void MainMenuStartHome() {
        GameSoundManager.instance.StopSoundBMG();
        // Hides the hidenUI set, then shows the category panel with its icon grid and the profile,
        // with the pre-game view off.
        AllUIHiden();
        categoryPanel.SetActive(true);
        categoryIcon.SetActive(true);
        beforeGamePlay.SetActive(false);
        profile.SetActive(true);
        GoogleAnalyticsV4.instance.LogScreen("Menu Scene");
    }

    /// <summary>
    /// Same panel as home but with the pre-game view in place of the icons; it does not call
    /// AllUIHiden, so other visible panels stay as they are.
    /// </summary>
    public void OpenBeforeGame() {
        categoryPanel.SetActive(true);
        categoryIcon.SetActive(false);
        beforeGamePlay.SetActive(true);
        profile.SetActive(true);
    }

    public void OpenNickName() {
        AllUIHiden();
        nickNamePanel.SetActive(true);
        GoogleAnalyticsV4.instance.LogScreen("NickName Scene");
    }

    public void OpenFriendsList() {
        AllUIHiden();
        // The waiting panel stays up until HidenWaitingPanel is called.
        waitingPanel.SetActive(true);
        friendPanel.SetActive(true);
        GoogleAnalyticsV4.instance.LogScreen("FriendsList Scene");
    }

    public void HidenWaitingPanel() {
        waitingPanel.SetActive(false);
    }

    public void AllUIHiden() {
        // A null entry in hidenUI throws here, and the entries after it are then not hidden.
        for (int x = 0; x < hidenUI.Length; x++) {
            hidenUI[x].SetActive(false);
        }
    }

    public void OpenRegisterHost() {
        // The three game sub-panels are exclusive: searching, in game, and after game.
        gamePanel.SetActive(true);
        searchInGamePlay.SetActive(true);
        afterInGamePlay.SetActive(false);
        inGamePlay.SetActive(false);
    }

    public void OpenGamePlay() {
        gamePanel.SetActive(true);
        inGamePlay.SetActive(true);
        afterInGamePlay.SetActive(false);
        searchInGamePlay.SetActive(false);
        // jointGameType comes from JointGameType; a type "A", for example, logs "Start A Scene".
        GoogleAnalyticsV4.instance.LogScreen("Start " + jointGameType + " Scene");
    }

    public void OpenEndGamePlay() {
        StartCoroutine(CloseAfterInGamePlay());

    }

    /// <summary>
    /// After 1 s the after-game view shows for 2 s, then the ranking panel opens and player scores
    /// are requested.
    /// </summary>
    IEnumerator CloseAfterInGamePlay() {
        yield return new WaitForSeconds(1f);

        afterInGamePlay.SetActive(true);

        yield return new WaitForSeconds(2f);
        afterInGamePlay.SetActive(false);

        rankingPanel.SetActive(true);
        RankingPlayerProfileScore.instance.GetShowScorePlayer();
        GoogleAnalyticsV4.instance.LogScreen("ShowScore " + jointGameType + " Scene");
    }

    public void OpenJoinRoomFail() {
        PlayerExitApp();
        GoogleAnalyticsV4.instance.LogEvent("error",
                                                    "OpenJoinRoomFail",
                                                    "fail",
                                                    1);
    }

    public void ShowEntryFrields() {
        entryFriend.SetActive(true);
    }

    public void HiddenEntryFrields() {
        entryFriend.SetActive(false);
    }

    public void ShowCountWaitingTime() {
        GameSoundManager.instance.StartGameRoom();
        // The exit-room button is hidden for the countdown; the background hides after 0.3 s and
        // the countdown panel after 5 s, through Invoke calls that must match the method names
        // HiddenBG and HiddenCountWaitingTime.
        btExitRoom.SetActive(false);
        bgStartRoom.SetActive(true);
        countWaitingTime.SetActive(true);
        Invoke("HiddenBG", 0.3f);
        Invoke("HiddenCountWaitingTime", 5f);
    }

    public void HiddenCountWaitingTime() {
        countWaitingTime.SetActive(false);
    }

    public void HiddenBG() {
        bgStartRoom.SetActive(false);
    }

    /// <summary>
    /// This overload only updates the displayed number and does not show the panel.
    /// </summary>
    public void ShowCountWaitingTime(int _time) {
        countWaitingTimeText.text = _time.ToString();
    }

    public void ShowStartGame() {
        print("ShowStartGame");
        ResetMenu();
    }

    public void HiddenButtons(GameObject _obj) {
        _obj.SetActive(false);
    }

    public void ShowDisconnect() {
        disconnectPanel.SetActive(true);
    }

    public void ErrorPopUp(string _text, float _time) {
        // The pending hide is cancelled first, so an earlier timer cannot close this newer message
        // early; the popup then hides after _time seconds, for example 300 s from the splash
        // timeout.
        CancelInvoke("HiddenErrorPopUp");
        errorPopUp.SetActive(true);
        errorPopUpText.text = _text;
        Invoke("HiddenErrorPopUp", _time);
    }

    public void HiddenErrorPopUp() {
        errorPopUpText.text = string.Empty;
        errorPopUp.SetActive(false);
    }

    public void TextBox(string _text, float _time) {
        // Same pattern as ErrorPopUp; JointGame calls it with empty text, so only the box shows,
        // for 5 s.
        CancelInvoke("HiddenTextBoxp");
        textBox.SetActive(true);
        TextBoxText.text = _text;
        Invoke("HiddenTextBoxp", _time);
    }

    public void HiddenTextBoxp() {
        TextBoxText.text = string.Empty;
        textBox.SetActive(false);
    }

    public void ShowWaiting() {
        jointButton.SetActive(false);
        waiting.SetActive(true);
    }

    public void HiddenWaiting() {
        waiting.SetActive(false);
    }

    public void ShowRankingPanel() {
        // Opens on the world tab, the same as ShowWorldRankingPanel.
        uiRanking.SetActive(true);
        worldRankingPanel.SetActive(true);
        friendRankingPanel.SetActive(false);
    }

    public void ShowFriendRankingPanel() {
        uiRanking.SetActive(true);
        worldRankingPanel.SetActive(false);
        friendRankingPanel.SetActive(true);
    }

    public void ShowWorldRankingPanel() {
        uiRanking.SetActive(true);
        worldRankingPanel.SetActive(true);
        friendRankingPanel.SetActive(false);
    }

    public void ShowMoreGamePanel() {
        moreGamePanel.SetActive(true);
        MoreGameUI.reference.OnClickMoreGame();
    }

    // Update is called once per frame
    public void Update() {
        // Only on Android, a Home or Menu key press leaves through PlayerExitApp, which resets
        // networking and returns home.
        if (Application.platform == RuntimePlatform.Android) {
            
            if (Input.GetKeyDown(KeyCode.Home) || Input.GetKeyDown(KeyCode.Menu)) {
                print("Home + Menu");
                PlayerExitApp();
            }
        }
    }

    /// <summary>
    /// Swaps the labels of buttons num and btnum, then resets every button to the normal sprite,
    /// which clears marks set by CheckPlayerAnswer. For example, num 0 and btnum 2 with labels A
    /// and C end with C on button 0 and A on button 2; equal indices leave the labels unchanged.
    /// </summary>
    public void NewPositionButton(int num, int btnum) {

        string text = buttonsChoice[btnum].GetComponent<ChoiceControl>().choice.text.ToString();

        buttonsChoice[btnum].GetComponent<ChoiceControl>().choice.text =
                                                    buttonsChoice[num].GetComponent<ChoiceControl>().choice.text
                                                                                        .ToString();
        buttonsChoice[num].GetComponent<ChoiceControl>().choice.text = text;

        for (int index = 0; index < buttonsChoice.Length; index++) {
            buttonsChoice[index].GetComponent<Image>().sprite = choiceNormal;
        }
    }

    public void NextAnswer(GameObject bt) {
        // A null button is ignored; otherwise the press goes to the PlayerGamePlay held in
        // playerGamePlayerS.
        if (bt != null) {
            playerGamePlayerS.NextAnswer(bt);
        }
    }

    // This is PLAYER method
    public void ShowGamePlay() {
        uiHome.SetActive(false);
        uiGame.SetActive(true);
        gamePlayPanel.SetActive(true);
        playPanel.SetActive(true);
        afterGamePlayPanel.SetActive(false);
    }

    // This is PLAYER method
    public void ShowEndGamePlay() {
        // Switches the game panel to the after-game view and asks UiShowAnswer for the question to
        // show.
        gamePlayPanel.SetActive(true);
        afterGamePlayPanel.SetActive(true);
        playPanel.SetActive(false);
        GameObject[] playersOnClient = GameObject.FindGameObjectsWithTag("Player");

        foreach (GameObject x in playersOnClient) {
            PlayerData playerData = x.GetComponent<PlayerData>();
        }
        UiShowAnswer.instance.GetQuestion();
    }

    public void ExitGame() {
        Application.Quit();
    }

    public void JointGameType(string _type) {
        // Stores the chosen type for JointGame and later screen logs, then shows the pre-game
        // view.
        jointGameType = _type;
        AllUIHiden();
        categoryPanel.SetActive(true);
        beforeGamePlay.SetActive(true);
        categoryIcon.SetActive(false);
    }

    public void JointGame() {
        Debug.Log("jointGamePort :" + jointGamePort);
        Debug.Log("NetworkManager.singleton.networkPort :" + NetworkManager.singleton.networkPort);
        Debug.Log("NetworkManager.singleton.networkAddress :" + NetworkManager.singleton.networkAddress);
        Debug.Log("serverUrl :" + serverUrl);
        // If the manager targets another port or address, the running client is stopped and its
        // objects destroyed before retargeting, and localPlayerObject is cleared, so a new player
        // is awaited below.
        if (NetworkManager.singleton.networkPort != jointGamePort
            || NetworkManager.singleton.networkAddress != serverUrl) {
            Debug.Log("NetworkManager.singleton.networkPort != jointGamePort");
            NetworkManager.singleton.StopClient();
            NetworkMasterClient.singleton.ResetClient();

            ClientScene.DestroyAllClientObjects();
            localPlayerObject = null;

            if (NetworkManager.singleton.networkPort != jointGamePort) {
                NetworkManager.singleton.networkPort = jointGamePort;
            }

            if (NetworkManager.singleton.networkAddress != serverUrl) {
                NetworkManager.singleton.networkAddress = serverUrl;
            }
            Debug.Log("set new port");
            Debug.Log("jointGamePort :" + jointGamePort);
            Debug.Log("NetworkManager.singleton.networkPort :" + NetworkManager.singleton.networkPort);
            Debug.Log("NetworkManager.singleton.networkAddress :" + NetworkManager.singleton.networkAddress);
            Debug.Log("serverUrl :" + serverUrl);
        }

        // With a live player the join goes straight through it; otherwise a client is started
        // after 0.5 s and JointGameAndStart waits for the player.
        if (localPlayerObject != null) {
            Debug.Log("localPlayerObject != null");
            PlayerGamePlay playerGamePlayer = localPlayerObject.GetComponent<PlayerGamePlay>();
            playerGamePlayer.JoinGame(jointGameType);
        } else {
            TextBox(string.Empty, 5f);
            Invoke("StartClient", 0.5f);
        }
    }

    public void StartClient() {
        Debug.Log("StartClient UNITY_ANDROID");
        NetworkMasterClient.singleton.InitializeClient();
        // Polling starts 1 s later, so the first join attempt comes about 1.5 s after JointGame.
        Invoke("GoJointGameAndStart", 1f);
    }

    public void GoJointGameAndStart() {
        Debug.Log("GoJointGameAndStart");
        StartCoroutine(JointGameAndStart());
    }

    IEnumerator JointGameAndStart() {
        bool setNull = true;
        while (setNull) {
            // Waits one more frame after the player appears before calling JoinGame; there is no
            // time limit, so polling continues for as long as no player object is assigned.
            if (localPlayerObject != null) {
                yield return null;
                PlayerGamePlay playerGamePlayer3 = localPlayerObject.GetComponent<PlayerGamePlay>();
                playerGamePlayer3.JoinGame(jointGameType);
                setNull = false;
                break;
            }
            yield return null;
        }
    }

    public void CannotConnectToserver() {
        // Fetches urlTextConnect and shows its server message as an error popup for 500 s.
        StartCoroutine(LoadIcon(urlTextConnect));

    }
    IEnumerator LoadIcon(string _url) {
        using (WWW www = new WWW(_url)) {
            yield return www;
            while (!www.isDone) {
                GoogleAnalyticsV4.instance.LogEvent("Error",
                                                    "LoadIcon",
                                                    www.error,
                                                    1);
                yield return null;
            }


            // The expected reply is an object with a "data" list of objects; items without "text"
            // are skipped, and a non-list "data" or a non-object item throws on the cast.
            if (www.error == null) {
                Dictionary<string, object> dict = Json.Deserialize(www.text) as Dictionary<string, object>;
                if (dict != null && dict.ContainsKey("data")) {
                    List<object> dataArray = (List<object>)dict["data"];

                    // Each match replaces the popup text, so when two items carry "text" the
                    // second is the one left on screen.
                    for (int loop = 0; loop < dataArray.Count; loop++) {
                        Dictionary<string, object> subDict = (Dictionary<string, object>)dataArray[loop];

                        string _type = null;
                        if (subDict.ContainsKey("text")) {
                            _type = subDict["text"].ToString();
                            ErrorPopUp(_type, 500f);
                        }
                    }
                }
            }
        }
    }

    public void ShowNextQuestion() {
        if (!nextQuestion.activeSelf) {
            nextQuestion.SetActive(true);
        }
    }

    public void HiddenNextQuestion() {
        if (nextQuestion.activeSelf) {
            nextQuestion.SetActive(false);
        }
    }

    /// <summary>
    /// Resets the master client and destroys client objects at once, shows home, and re-initializes
    /// the client 1 s later through InitNewClient. PlayerExitRoom and PlayerExitWaitingRoom run the
    /// same steps; PlayerReConnect leaves out the home switch, and LogOut leaves out both the
    /// re-init and the home switch.
    /// </summary>
    public void PlayerExitApp() {
        NetworkMasterClient.singleton.ResetClient();
        ClientScene.DestroyAllClientObjects();
        Invoke("InitNewClient", 1f);
        MainMenuStartHome();
    }

    public void PlayerExitRoom() {
        NetworkMasterClient.singleton.ResetClient();
        ClientScene.DestroyAllClientObjects();
        Invoke("InitNewClient", 1f);
        MainMenuStartHome();
    }

    public void InitNewClient() {
        NetworkMasterClient.singleton.InitializeClient();
    }

    public void LogOut() {
        NetworkMasterClient.singleton.ResetClient();
        ClientScene.DestroyAllClientObjects();
    }

    public void PlayerExitWaitingRoom() {
        NetworkMasterClient.singleton.ResetClient();
        ClientScene.DestroyAllClientObjects();
        Invoke("InitNewClient", 1f);
        MainMenuStartHome();
    }

    public void PlayerReConnect() {
        NetworkMasterClient.singleton.ResetClient();
        ClientScene.DestroyAllClientObjects();
        Invoke("InitNewClient", 1f);
    }

    /// <summary>
    /// Marks with the correct sprite the first choice whose text equals _text, checking choice1 to
    /// choice6 in order. With duplicate labels only the first is marked, and when nothing matches
    /// nothing changes. This method never sets choiceWrong; NewPositionButton restores the normal
    /// sprites.
    /// </summary>
    public void CheckPlayerAnswer(string _text) {
        Image btImage = null;
        if (_text == choice1.text.ToString()) {
            btImage = buttonsChoice[0].GetComponent<Image>();
            btImage.sprite = choiceCorrect;
        }
        else if (_text == choice2.text.ToString()) {
            btImage = buttonsChoice[1].GetComponent<Image>();
            btImage.sprite = choiceCorrect;
        }
        else if (_text == choice3.text.ToString()) {
            btImage = buttonsChoice[2].GetComponent<Image>();
            btImage.sprite = choiceCorrect;
        }
        else if (_text == choice4.text.ToString()) {
            btImage = buttonsChoice[3].GetComponent<Image>();
            btImage.sprite = choiceCorrect;
        }
        else if (_text == choice5.text.ToString()) {
            btImage = buttonsChoice[4].GetComponent<Image>();
            btImage.sprite = choiceCorrect;
        }
        else if (_text == choice6.text.ToString()) {
            btImage = buttonsChoice[5].GetComponent<Image>();
            btImage.sprite = choiceCorrect;
        }
    }

    /// <summary>
    /// Shows a fixed wait message in the text box for 5 s.
    /// </summary>
    public void JailPlayer() {
        TextBox("โปรดรอสักครู่...", 5f);
    }

    /// <summary>
    /// Empty or "-" gives 0. Other text goes through float.Parse with the server's dotted
    /// decimals, whatever the device's culture, and throws on non-numeric input. Example: "12.5"
    /// gives 12.5.
    /// </summary>
    public void SetPlayerScoreInTopic(string _score) {
        if (!string.IsNullOrEmpty(_score) && _score != "-") {
            playerScoreFloatinSubject = float.Parse(_score, System.Globalization.CultureInfo.InvariantCulture);
        }
        else {
            playerScoreFloatinSubject = 0;
        }
    }

    /// <summary>
    /// Waits frame by frame for localPlayerObject, then starts the guest Facebook login on its
    /// PlayerID and stops; it must be run through StartCoroutine.
    /// </summary>
    public IEnumerator GetGuestLogInFacebook() {
        _doit2 = true;
        while (_doit2) {
            if (localPlayerObject != null) {
                StartCoroutine(localPlayerObject.GetComponent<PlayerID>().GuestLogInFacebook());
                _doit2 = false;
                break;
            }
            yield return null;
        }
        yield return null;
    }

}
