/*
 * Drives one quiz player's networked game session: joining a match through the master client,
 * loading ten questions and their images, running the per-question countdown, checking answers and
 * reporting results to the server. The server starts each phase through the ClientXxx methods,
 * which send ClientRpcs that only the local player's copy acts on. Bots never get RPCs: they are
 * simulated on the server by coroutines with random delays. Answer state flows back as Commands
 * into the SyncVars scoreColor, indexQuestion, answered and isLoaded, and the scoreColor hook
 * redraws the correct/wrong marks in the four player zones on every client. Within one question
 * the order is GenerateRandomPosition, then the countdown and NextAnswer, then RpcNextQuestion and
 * GoNextAnswer, which moves on to the next index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using UnityEngine.UI;
using System.IO;
using System.Xml.Serialization;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.Networking.NetworkSystem;
using UnityEngine.Networking.Match;


public partial class PlayerGamePlay : NetworkBehaviour {

    /// <summary>
    /// Answer mark for this player: 0 clears it, 1 is correct and 2 is wrong. Every change on the
    /// server runs CheckColorAnswers on each client.
    /// </summary>
    [SyncVar(hook = "CheckColorAnswers")]
    public int scoreColor;
    /// <summary>
    /// Zero-based index of the current question. Values 0 to 9 are real questions, and 10 marks the
    /// end of the game. Client-side writes stay local until CmdUpdateIndexLocalPlayer or
    /// CmdSetIndexLocalPlayer sends them.
    /// </summary>
    [SyncVar]
    public int indexQuestion;
    /// <summary>
    /// Set by the server when this player (or bot) has answered the current question. It is reset
    /// to false at each new question.
    /// </summary>
    [SyncVar]
    public bool answered;
    /// <summary>
    /// True once the server knows this player finished loading. It is set right away for bots and
    /// through CmdUpdateLoad(true) for humans.
    /// </summary>
    [SyncVar]
    public bool isLoaded;
    /// <summary>
    /// Last scoreColor that CheckColorAnswers applied.
    /// </summary>
    public int oldScoreColor;
    /// <summary>
    /// Latch that allows one answer per question. NextAnswer sets it, and GoNextAnswer and
    /// RpcStartGamePlay clear it.
    /// </summary>
    private bool IsNextAnswer;
    /// <summary>
    /// True while questions are running on the local client. Update and FixedUpdate only tick the
    /// countdown while it is set.
    /// </summary>
    public bool IsGameStart;
    /// <summary>
    /// The ten questions for this match, indexed by indexQuestion. Index 9 is read as the last
    /// question.
    /// </summary>
    public List<QuestionList> questionList = new List<QuestionList>();
    /// <summary>
    /// Copy of questionList taken in RpcStopGamePlay once the game ends.
    /// </summary>
    public List<QuestionList> questionListClone = new List<QuestionList>();
    /// <summary>
    /// Downloaded question images, one entry per downloadImg call, with null where a download
    /// failed or the name was empty. The entry count is what StartCheckLoadAllDone uses to decide
    /// that loading is done.
    /// </summary>
    public List<Sprite> imageList = new List<Sprite>();
    /// <summary>
    /// One flag per question, true when the local player answered it correctly. Start fills it with
    /// ten entries, and RpcStartGamePlay resets them.
    /// </summary>
    public List<bool> answeredList = new List<bool>();

    /// <summary>
    /// Pool of the slot numbers 0 to 5 that are not yet drawn during the shuffle in
    /// GenerateRandomPosition.
    /// </summary>
    public List<int> uniqueNumbers = new List<int>();
    /// <summary>
    /// Shuffled order of the six choice slots for the current question.
    /// </summary>
    private List<int> finishedList2 = new List<int>(); 
    private List<int> finishedList3 = new List<int>();
    public List<int> finishedList4 = new List<int>();
    public UIManagerGamePlay uiGamePlay;
    public NetworkIdentity netIden;
    private PlayerScore playerSocre;
    private PlayerRoom playerRoom;

    [Header("UI")]
    public Text uiTime;
    [Header("PlayerObject")]
    public GameObject[] playerObject;
    [Header("Image Manager")]
    public string imageUrl;
    public string type;
    public string name;
    public Texture2D imageNull;
    public Text nameText;
    /// <summary>
    /// Folder for saved images under persistentDataPath. MakePath sets it only on the local player,
    /// so save_image depends on that having run.
    /// </summary>
    private string dataPath;
    public string roomUrl;

    /// <summary>
    /// Seconds left for the current question. Each question starts at 14, while the UI shows "10"
    /// until it falls to 10. That leaves about four seconds after the question appears before the
    /// visible count starts.
    /// </summary>
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat countDownQuestion = 13;
    
    /// <summary>
    /// Seconds of pre-game countdown. RpcStartGamePlay sets it to 5, and CountWaitinTime counts it
    /// down.
    /// </summary>
    [Header("Seting")]
    public int waitingTime = 7;

    /// <summary>
    /// Score panels for the four seats. playerRoom.playerPosition 0 to 3 selects zone 1 to 4. Each
    /// is looked up lazily from UIManagerGamePlay if it is still null.
    /// </summary>
    public PlayerFBProfile playerZone1;
    public PlayerFBProfile playerZone2;
    public PlayerFBProfile playerZone3;
    public PlayerFBProfile playerZone4;

    public bool isBot {
        get;
        set;
    }
    
    /// <summary>
    /// Keeps the StartCheckLoadAllDone loop running. Awake sets it, and the loop clears it once
    /// loading finishes, so the loading report is sent only once per object.
    /// </summary>
    private bool IstartCheckLoad {
        get;
        set;
    }

    /// <summary>
    /// Makes the timeout sound play once per question. RpcStartGamePlay and GoNextAnswer arm it,
    /// and FixedUpdate disarms it after playing.
    /// </summary>
    private bool isTimeout {
        get;
        set;
    }

	private float newCount;

	/// <summary>
	/// Arms the loading check before any other callback can run.
	/// </summary>
	public void Awake() {
		IstartCheckLoad = true;
	}



    /// <summary>
    /// Runs only on the owning client. It registers the handler for message id 160, which answers
    /// the id-150 registration sent by RegisterHostFanPanTae, and publishes this object to the
    /// master client and the gameplay UI singletons.
    /// </summary>
    public override void OnStartLocalPlayer() {
		NetworkManager.singleton.client.RegisterHandler (160, OnRegisteredHost);
        // The argument here is a capacity, not a count: all four lists start empty.
        uniqueNumbers = new List<int>(6);
        finishedList2 = new List<int>(6);
        finishedList3 = new List<int>(6);
        finishedList4 = new List<int>(6);
        imageNull = Resources.Load("Empty", typeof(Texture2D)) as Texture2D;
        playerSocre = GetComponent<PlayerScore>();
        playerRoom = GetComponent<PlayerRoom>();
        netIden = gameObject.GetComponent<NetworkIdentity>();
        NetworkMasterClient.singleton.playerGamePlay = gameObject;
        uiGamePlay = UIManagerGamePlay.instance;
        UIManagerGamePlay.instance.playerGamePlayerS =  gameObject.GetComponent<PlayerGamePlay>();
    }

	/// <summary>
	/// Reads the registration reply and turns its result code into a NetworkMasterServerEvent for
	/// OnServerEvent.
	/// </summary>
	private void OnRegisteredHost(NetworkMessage netMsg){
		MasterMsgTypes.RegisteredHostMessage msg = netMsg.ReadMessage<MasterMsgTypes.RegisteredHostMessage>();
		this.OnServerEvent ((MasterMsgTypes.NetworkMasterServerEvent)msg.resultCode);
	}

	/// <summary>
	/// Asks the master server to place this player in a match of the given type. The clickJoint
	/// flag blocks repeat requests until OnServerEvent answers.
	/// </summary>
	public void JoinGame(string _type){
		Debug.Log("JoinGame(string _type)");
		if(!NetworkMasterClient.singleton.clickJoint){return;}

		// Stays 0 when there is no NetworkManager.
		int port = 0;
		if(NetworkManager.singleton != null){
			port = NetworkManager.singleton.networkPort;
		}
		string playerName = GetComponent<PlayerID>().playerUniqueName;
		RegisterHostFanPanTae(_type,playerName,port);
		// Cleared so that a second click does nothing while the request is pending.
		NetworkMasterClient.singleton.clickJoint = false;
        UIManagerGamePlay.instance.OpenRegisterHost();
    }

	/// <summary>
	/// Sends the registration request with message id 150. If the client is not connected, it shows
	/// an error popup, returns to the start screen and sends nothing.
	/// </summary>
	public void RegisterHostFanPanTae(string _gameTypeName, string _playerName, int _port)
    {
		if (!isConnected) {
			UIManagerGamePlay.instance.ErrorPopUp ("ไม่สามารถติดต่อกับเซิร์ฟเวอร์ได้", 20);
			UIManagerGamePlay.instance.ShowStartGame ();
			return;
		}
		MasterMsgTypes.RegisterHostMessage msg = new MasterMsgTypes.RegisterHostMessage();
		msg.gameTypeName = _gameTypeName;
		msg.playerName = _playerName;
		msg.hostPort = _port;
		NetworkManager.singleton.client.Send(150, msg);
    }

	/// <summary>
	/// False when no network client exists yet, so callers don't need their own null check.
	/// </summary>
	public bool isConnected{
		get{
			if(NetworkManager.singleton.client == null){return false;}
			return NetworkManager.singleton.client.isConnected;
		}
	}

	/// <summary>
	/// On success it re-enables joining. On error it keeps joining disabled, turns it back on after
	/// 5 seconds through InvokeClickJoint, and shows the failure message and the join-fail panel.
	/// </summary>
	public virtual void OnServerEvent(MasterMsgTypes.NetworkMasterServerEvent evt)
    {
		if (evt == MasterMsgTypes.NetworkMasterServerEvent.RegistrationSucceeded) {
            if(NetworkManager.singleton != null)
            {
                NetworkMasterClient.singleton.clickJoint = true;
                UIManagerGamePlay.instance.OpenRegisterHost();
            }         
		}
        if (evt == MasterMsgTypes.NetworkMasterServerEvent.Error) {
			if(NetworkManager.singleton != null){
				NetworkMasterClient.singleton.clickJoint = false;
				base.Invoke ("InvokeClickJoint", 5f);
                UIManagerGamePlay.instance.TextBox("เกิดข้อผิดพลาดในการเข้าร่วมเล่นเกม", 5);
                UIManagerGamePlay.instance.OpenJoinRoomFail();
            }

        }
	}

    /// <summary>
    /// Only the local player gets a data path. On every other copy dataPath stays null.
    /// </summary>
    private void MakePath()
    {
        if (isLocalPlayer)
        {
            dataPath = Path.Combine(Application.persistentDataPath, "DataGame");

        }
    }

    /// <summary>
    /// Runs on every copy of the player. Each call appends ten false entries to answeredList. The
    /// server registers the player with the master server. Pure clients cache the four score zones
    /// instead.
    /// </summary>
    void Start()
    {
        for (int _index = 0; _index < 10; ++_index)
        {
            answeredList.Add(false);
        }
        MakePath();
        playerSocre = GetComponent<PlayerScore>();
        playerRoom = GetComponent<PlayerRoom>();
        netIden = gameObject.GetComponent<NetworkIdentity>();

        if (isLocalPlayer)
        {
            UIManagerGamePlay.instance.localPlayerObject = this.gameObject;
        }

        if(this.isServer)
        {
			NetworkMasterServer.instance.NewPlayerOnServer(this.gameObject);
        }
        else
        {
            playerZone1 = UIManagerGamePlay.instance.playerScoreZone1.GetComponent<PlayerFBProfile>();
            playerZone2 = UIManagerGamePlay.instance.playerScoreZone2.GetComponent<PlayerFBProfile>();
            playerZone3 = UIManagerGamePlay.instance.playerScoreZone3.GetComponent<PlayerFBProfile>();
            playerZone4 = UIManagerGamePlay.instance.playerScoreZone4.GetComponent<PlayerFBProfile>();
        }
    }

    /// <summary>
    /// Ticks the countdown each frame, but only on the owning client of a pure client. A host
    /// returns early because isServer is true.
    /// </summary>
    private void Update()
    {
        if (isServer)
        {
            return;
        }

        if (!isLocalPlayer)
        {
            return;
        }

        if (IsGameStart)
        {
            countDownQuestion -= Time.deltaTime;
            // The value is clamped at 0. While 3 or fewer seconds remain, the timer sound is
            // requested every frame. Between 3 and 11 seconds, the next-question banner is hidden
            // every frame. Above 11 nothing happens, which leaves the banner visible for the first
            // three seconds.
            if ((float)countDownQuestion < 0)
            {
                countDownQuestion = 0;
            }
            else if ((float)countDownQuestion <= 1)
            {
                GameSoundManager.instance.TimerStart();
            }
            else if ((float)countDownQuestion <= 2)
            {
                GameSoundManager.instance.TimerStart();
            }
            else if ((float)countDownQuestion <= 3)
            {
                GameSoundManager.instance.TimerStart();
            }
            else if ((float)countDownQuestion <= 11)
            {
                UIManagerGamePlay.instance.HiddenNextQuestion();
            }
        }
    }

    /// <summary>
    /// Refreshes the timer text and handles timeout at physics rate on the owning client.
    /// </summary>
    void FixedUpdate()
    {
        if (isServer)
        {
            return;
        }

        if (!isLocalPlayer)
        {
            return;
        }

        if (IsGameStart)
        {
            UpdateTime();
            // Once time runs out, the correct answer is revealed on every fixed step until
            // RpcNextQuestion moves on.
            if ((float)countDownQuestion <= 0)
            {
                countDownQuestion = 0.0f;
                // Reduces to indexes 0 to 9, so the end value 10 never indexes questionList.
                if(indexQuestion >= 0 && indexQuestion <= 10 && indexQuestion < 10)
                {
                    uiGamePlay.CheckPlayerAnswer(questionList[indexQuestion].answer);
                }
				// The timeout sound plays once, because the flag is cleared right away.
				if(isTimeout){
					GameSoundManager.instance.TimerOut ();
					isTimeout = false;
				}

            }
        }       
        else
        {
            // Outside a game, an index past the end is wrapped back to the first question on this
            // client only.
            if(indexQuestion > 10)
            {
                indexQuestion = 0;
            }   
        }
    }

    /// <summary>
    /// Finds the "countDownTimer" text on the first call. That call only caches the label, and the
    /// display starts on the next step.
    /// </summary>
    [Client]
    public void UpdateTime()
    {
        if (uiTime == null)
        {
            uiTime = GameObject.Find("countDownTimer").GetComponent<Text>();
        }
        else
        {
            // Above 10 seconds it shows a fixed white "10". At 3 or less the text turns red. For
            // example, 3.4 seconds shows a red "3", and 10.6 shows "10".
            if ((float)countDownQuestion <= 10)
            {
                if ((float)countDownQuestion <= 3)
                {
                    uiTime.color = Color.red;
                }
                else
                {
                    uiTime.color = Color.white;
                }
                uiTime.text = countDownQuestion.ToString("0");
            }
            else
            {
                uiTime.color = Color.white;
                uiTime.text = "10";
            }
        }

    }

    [Server]
    public void SetUpPlayerOnServer()
    {
        indexQuestion = 0;
    }

    /// <summary>
    /// Only the owning client reacts: it logs out through FacebookManager and shows a popup with a
    /// delay value of 50.
    /// </summary>
    [ClientRpc]
    public void RpcKickPlayer()
    {
        if (!isLocalPlayer) return;
        FacebookManager.Instance.FBLogOut();
        UIManagerGamePlay.instance.ErrorPopUp("มีผู้ใช้บัญชี facebook ของคุณ ผู้เล่นจะออกจากเกม โดยอัตโนมัติ", 50);
    }

    /// <summary>
    /// Server-side entry point for loading a match. Bots are marked loaded and have their score set
    /// up at once. Human players have their index, score and flags reset, and then get
    /// RpcLoadGamePlay.
    /// </summary>
    public void ClientRpcLoadGamePlay()
    {
        playerSocre = GetComponent<PlayerScore>();
        indexQuestion = 0;
        if (isBot && isServer)
        {
            indexQuestion = 0;
            isLoaded = true;
            answered = false;
            playerSocre.RpcScoreInit();
        }
        else
        {
            if (isServer)
            {
                indexQuestion = 0;
                playerSocre.playerScoreFloat = 0f;
                isLoaded = false;
                answered = false;
                RpcLoadGamePlay();
            }
        }
    }

    /// <summary>
    /// Every client sets up the score display for this player. Only the owner then resets its own
    /// score and polls StartLoadQuestion once a second, starting after 0.1 seconds.
    /// </summary>
    [ClientRpc]
    public void RpcLoadGamePlay()
    {      
        playerSocre = GetComponent<PlayerScore>();
        playerSocre.ScoreInit();
        if (!isLocalPlayer)
        {
            return;
        }
        indexQuestion = 0;
        playerSocre.ResetScore();
        InvokeRepeating("StartLoadQuestion", 0.1f, 1f);
    }

    [Client]
    public void StartLoadQuestion()
    {
        // Keeps waiting while both room id and room type are empty. As soon as either is set, it
        // starts loading once and stops the repeating call.
        if ((string.IsNullOrEmpty(playerRoom.roomId)) && (string.IsNullOrEmpty(playerRoom.roomType)))
        {

        }
        else
        {
            StartCoroutine(LoadQuestionForGamePlay(playerRoom.roomType, playerRoom.roomId));
			CancelInvoke ("StartLoadQuestion");
        }


    }

    /// <summary>
    /// Server-side start of the question phase. A human player gets RpcStartGamePlay. A bot gets a
    /// random answer delay between 4 and 9 seconds, which is simulated by BotAnswerStart.
    /// </summary>
    public void ClientRpcStartGamePlay()
    {
        if (isBot && isServer)
        {
            scoreColor = 0;
            float _time = Random.Range(4f, 9f);
            answered = false;
            StartCoroutine(BotAnswerStart(_time));
        }
        else
        {
            answered = false;
            RpcStartGamePlay();
        }

    }

    /// <summary>
    /// The bot's first answer. It waits the random delay plus 7 seconds, clears the mark, and then
    /// answers right or wrong with equal odds.
    /// </summary>
    IEnumerator BotAnswerStart(float _time)
    {
        answered = false;
        yield return new WaitForSeconds(_time + 7);
        scoreColor = 0;
        answered = true;
        // Random.Range with int bounds returns 0 or 1, so the modulo leaves the value unchanged.
        int _randomAnswer = Random.Range(0, 2) % 2;
        switch (_randomAnswer)
        {
            case 0:
                // The score is the whole seconds left out of 12. For example, a delay of 5.3 gives
                // 6.7, which is cast to 6 points. Every delay in the 4 to 9 range gives 3 to 8
                // points.
                _time = 12.0f - _time;
                int newScore = 1;
                int temp = 0;
                temp = (int)_time * (newScore);
                if (temp <= 0)
                {
                    temp = 0;
                }
                playerSocre.SetScoreFromGamePlay(temp);
                scoreColor = 1;
                break;
            case 1:
                scoreColor = 2;
                break;
        }
    }
    /// <summary>
    /// Owner-only start of the game: it clears the answered flags, arms the timeout sound, shows a
    /// 5-second pre-game countdown and lays out the first question at once so that it is ready when
    /// the countdown ends.
    /// </summary>
    [ClientRpc]
    public void RpcStartGamePlay()
    {
        if (!isLocalPlayer)
        {
            return;
        }
        for (int index = 0; index < 10; index++)
        {
            answeredList[index] = false;
        }
		isTimeout = true;
        IsNextAnswer = false;
        waitingTime = 5;
        UIManagerGamePlay.instance.ShowCountWaitingTime();
        // The first tick comes almost at once. With 5 seconds, the ticks show 4, 3, 2, 1 and 0, so
        // play starts about 4 seconds after this call.
        InvokeRepeating("CountWaitinTime", 0.001f, 1f);
        this.GenerateRandomPosition();

        GoogleAnalyticsV4.instance.LogScreen("Start " + playerRoom.roomType + " Scene");
    }

    /// <summary>
    /// Each tick lowers waitingTime and updates the display. At 0 it sets the question timer to 14,
    /// labels the question as number 1, starts the game and music, and stops the repeating call.
    /// </summary>
    [Client]
    public void CountWaitinTime()
    {
        waitingTime--;
        UIManagerGamePlay.instance.ShowCountWaitingTime(waitingTime);
        if (waitingTime <= 0)
        {

            countDownQuestion = 13 + 1;
            UIManagerGamePlay.instance.countIndexQuestion = 1;
            UIManagerGamePlay.instance.ShowNextQuestion();
            IsGameStart = true;
            CancelInvoke("CountWaitinTime");          
            UIManagerGamePlay.instance.OpenGamePlay();

            GameSoundManager.instance.StartSoundBMG();
       
        }

    }

    /// <summary>
    /// Server-side move to the next question. For a bot, the server advances the synced index
    /// itself and simulates an answer. For a human, it clears answered and lets the client advance
    /// through RpcNextQuestion.
    /// </summary>
    public void ClientNextQuestion()
    {
        if (isBot)
        {
            if (!isServer)
            {
                return;
            }
            indexQuestion += 1;
            float _time = Random.Range(4f, 9f);
            answered = false;
            StartCoroutine(BotAnswer(_time));
        }
        else
        {
            answered = false;
            RpcNextQuestion();
        }
    }

    /// <summary>
    /// Same as BotAnswerStart, with a 4-second lead instead of 7.
    /// </summary>
    IEnumerator BotAnswer(float _time)
    {
        float delay = 4;
        yield return new WaitForSeconds(_time + delay);
        scoreColor = 0;
        answered = true;
        int _randomAnswer = Random.Range(0, 2) % 2;
        switch (_randomAnswer)
        {
            case 0:
                // The negative guard can't trigger for delays below 9, so points stay from 3 to 8.
                // For example, a delay of 8.2 gives 3.8, which is 3 points.
                _time = 12.0f - _time;
                if (_time < 0)
                {
                    _time = 1.0f;
                }
                int newScore = 1;
                int temp = 0;
                temp = (int)_time *(newScore);
                if (temp <= 0)
                {
                    temp = 0;
                }
                playerSocre.SetScoreFromGamePlay(temp);
                scoreColor = 1;
                break;
            case 1:
                
                scoreColor = 2;
                break;
        }
    }


    /// <summary>
    /// Ends the current question at once and moves on after 2 seconds, which gives FixedUpdate time
    /// to show the answer.
    /// </summary>
    [ClientRpc]
    public void RpcNextQuestion()
    {
        if (isLocalPlayer)
        {
            countDownQuestion = 0;
            Invoke("GoNextAnswer", 2);
        }
    }

    /// <summary>
    /// Server-side end of the game. A bot object is destroyed after 10 seconds. A human is told to
    /// stop, and the synced index is set to the end value 10.
    /// </summary>
    public void ClienStopGamePlay()
    {
        if (isBot)
        {
            if (isServer)
            {
                Invoke("DestroyBot", 10);
            }
        }
        else
        {
            RpcStopGamePlay();
            indexQuestion = 10;
        }
    }

    /// <summary>
    /// ServerCallback makes this a silent no-op on clients, so only the server destroys the bot.
    /// </summary>
    [ServerCallback]
    public void DestroyBot()
    {
        if (isBot)
        {
            NetworkServer.Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Owner-only game end. It does nothing if the game never started, so a repeated or late call
    /// won't submit the score twice.
    /// </summary>
    [ClientRpc]
    public void RpcStopGamePlay()
    {
        if (!isLocalPlayer)
        {
            return;
        }

        if (!IsGameStart)
        {
            return;
        }
       
        // Reveals the answer to the last question, which is index 9.
        uiGamePlay.CheckPlayerAnswer(questionList[9].answer);

        GameSoundManager.instance.TimerOut();
        // Copies the questions into questionListClone before the end screen opens.
        questionListClone.Clear();
        for (int index = 0; index < questionList.Count; index++)
        {
            questionListClone.Add(questionList[index]);
        }

        GameOver();
    }

    public void PlayerAnswered()
    {
        answered = false;
    }

    /// <summary>
    /// Stops the countdown, tells the server this player is no longer loaded, shows the end screen,
    /// submits the score, and adds this game's score to the subject total on the menu.
    /// </summary>
    [Client]
    public void GameOver()
    {
        IsGameStart = false;
        countDownQuestion = 0;
        CmdUpdateLoad(false);
        UIManagerGamePlay.instance.OpenEndGamePlay();
        GameSoundManager.instance.StopSoundBMG();
        StartCoroutine(playerSocre.AddScore(playerSocre.playerScoreFloat));
        GetGameIcon.instance.AddScoreToMenuTopic((UIManagerGamePlay.instance.playerScoreFloatinSubject + playerSocre.playerScoreFloat).ToString());

        GoogleAnalyticsV4.instance.LogScreen("End " + playerRoom.roomType + " Scene");
    }

    [Server]
    public void SetUpGameEndOnServer()
    {
        indexQuestion = 0;
        IsGameStart = false;



    }

    [Client]
    public void GoJoinGame()
    {
        UIManagerGamePlay.instance.MainMenuStartHome();

    }

    [ClientRpc]
    public void RpcStopAllAndGoHome()
    {
        if (!isLocalPlayer)
        {
            return;
        }


    }

    /// <summary>
    /// Owner-only recovery when matchmaking fails: it shows an error and returns home, then clears
    /// the loaded flag and index both locally and on the server so a new search starts fresh.
    /// </summary>
    [ClientRpc]
    public void RpcWaitingRoomFailed() {
        if (!isLocalPlayer)
        {
            return;
        }
        UIManagerGamePlay.instance.ErrorPopUp("ขออภัยมีข้อผิดพลาด ในการค้นหาผู้เล่น โปรดลองใหม่อีกครั้ง", 20);
        UIManagerGamePlay.instance.MainMenuStartHome();
        CmdUpdateLoad(false);
        isLoaded = false;
        indexQuestion = 0;
        CmdSetIndexLocalPlayer(0);
        IsGameStart = false;

        GoogleAnalyticsV4.instance.LogEvent("Failed", "WaitingRoomFailed", "ขออภัยมีข้อผิดพลาด ในการค้นหา", 1);
    }

    /// <summary>
    /// Owner-only: logs the failure and returns to the main menu.
    /// </summary>
    [ClientRpc]
    public void RpcQueueRoomFailed() {
        if (!isLocalPlayer)
        {
            return;
        }
        GoogleAnalyticsV4.instance.LogEvent("Failed", "RpcQueueRoomFailed", "No other player", 1);

        UIManagerGamePlay.instance.MainMenuStartHome();
    }

    /// <summary>
    /// Owner-only: logs the failure and returns to the main menu.
    /// </summary>
    [ClientRpc]
    public void RpcCheckOutRank() {
        if (!isLocalPlayer)
        {
            return;
        }

        GoogleAnalyticsV4.instance.LogEvent("Failed", "RpcCheckOutRank", "No other player", 1);
        UIManagerGamePlay.instance.MainMenuStartHome();
    }

    /***** Picture ******/

    public void setPicture(string picturePathAndName)
    {
       
        StartCoroutine(downloadImg(picturePathAndName));
    }

    /// <summary>
    /// Each call adds exactly one entry to imageList. That is the downloaded sprite, named after
    /// the given path so SortImageListByName can find it, or null when the path is empty or the
    /// download fails. StartCheckLoadAllDone relies on this count.
    /// </summary>
    IEnumerator downloadImg(string _url)
    {
        if (!string.IsNullOrEmpty(_url))
        {
            string url = URLManager.instance.imageURLGamePlay + _url;

            // The 1x1 texture is a placeholder. LoadImageIntoTexture resizes it to the downloaded
            // image.
            Texture2D texture = new Texture2D(1, 1);
            WWW www = new WWW(url);
            yield return www;
            if (www.error == null)
            {
                WWW temp = www;
                temp.LoadImageIntoTexture(texture);
                Sprite image = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                image.name = _url;
                imageList.Add(image);
            }
            else
            {
                imageList.Add(null);
            }
            www.Dispose();
        }
        else
        {
            imageList.Add(null);
        }

    }

    /// <summary>
    /// Writes the texture as a PNG into dataPath and creates the folder first if it is missing. It
    /// waits two frames after writing.
    /// </summary>
    IEnumerator save_image(Texture2D texture,string saveName)
    {
        if (!Directory.Exists(dataPath))
        {
            Directory.CreateDirectory(dataPath);
        }
        byte[] bytes = texture.EncodeToPNG();
        if(Application.platform == RuntimePlatform.WindowsEditor)
        {
            System.IO.File.WriteAllBytes(dataPath + "/" + saveName, bytes);
        }
        else if(Application.platform == RuntimePlatform.Android)
        {
            System.IO.File.WriteAllBytes(dataPath + "/" + saveName, bytes);
        }
        else
        {
            System.IO.File.WriteAllBytes(System.IO.Path.Combine(dataPath, saveName), bytes);
        }
        yield return null;
        yield return null;
        
    }

    /// <summary>
    /// Destroys every active object that has the given tag.
    /// </summary>
    public static void DestroyGameObjectsWithTag(string tag)
    {
        GameObject[] gameObjectToDestroy = GameObject.FindGameObjectsWithTag(tag);

        foreach (GameObject gameObj in gameObjectToDestroy)
        {
            Destroy(gameObj);
        }
    }

    // Client Command
    [Command]
    public void CmdUpdateAnswerLocalPlayer(int _score)
    {
        // Runs on the server, so the new mark reaches every client through the scoreColor hook.
        scoreColor = _score;
    }
    [Command]
    public void CmdUpdateIndexLocalPlayer(int _index)
    {
        // Makes the server's synced index match the client's after the client advances it.
        indexQuestion = _index;
    }
    [Command]
    public void CmdSetIndexLocalPlayer(int _index)
    {
        indexQuestion = _index;
    }
    [Command]
    public void CmdUpdateAnswered(bool _answered)
    {
        // Reports the local answer to the server so the answered SyncVar is updated for everyone.
        answered = _answered;
    }
    [Command]
    public void CmdUpdateLoad(bool _isLoaded)
    {
        // GameOver and the failure paths clear this, and StartCheckLoadAllDone sets it once images
        // are in.
        isLoaded = _isLoaded;
    }

    /// <summary>
    /// SyncVar hook for scoreColor. With a hook, the field isn't assigned automatically on clients,
    /// so the first line stores the value. It then shows the mark for this player's seat. Positions
    /// outside 0 to 3 fall back to zone 1.
    /// </summary>
    public void CheckColorAnswers(int codeColor)
    {
        scoreColor = codeColor;
        if (playerSocre == null)
        {
            playerSocre = GetComponent<PlayerScore>();
        }

        if (playerZone1 == null)
        {
            playerZone1 = UIManagerGamePlay.instance.playerScoreZone1.GetComponent<PlayerFBProfile>();
            playerZone2 = UIManagerGamePlay.instance.playerScoreZone2.GetComponent<PlayerFBProfile>();
            playerZone3 = UIManagerGamePlay.instance.playerScoreZone3.GetComponent<PlayerFBProfile>();
            playerZone4 = UIManagerGamePlay.instance.playerScoreZone4.GetComponent<PlayerFBProfile>();
        }

        // Code 0 hides both marks. This happens at the start of every question through
        // GenerateRandomPosition.
        if (scoreColor == 0)
        {
            oldScoreColor = scoreColor;
            switch (playerRoom.playerPosition)
            {
                case 0:
                    playerZone1.ShowCorrect.SetActive(false);
                    playerZone1.ShowWrong.SetActive(false);
                    break;
                case 1:
                    playerZone2.ShowCorrect.SetActive(false);
                    playerZone2.ShowWrong.SetActive(false);

                    break;
                case 2:
                    playerZone3.ShowCorrect.SetActive(false);
                    playerZone3.ShowWrong.SetActive(false);

                    break;
                case 3:
                    playerZone4.ShowCorrect.SetActive(false);
                    playerZone4.ShowWrong.SetActive(false);
                    break;
                default:
                    playerZone1.ShowCorrect.SetActive(false);
                    playerZone1.ShowWrong.SetActive(false);
                    break;
            }
        }
        else if (scoreColor == 1)
        {
            // Only other players' answers play a sound here, because the local player already
            // hears Right or Wrong in NextAnswer.
            if (!isLocalPlayer)
            {
                GameSoundManager.instance.OtherRight();
            }
            oldScoreColor = scoreColor;
            switch (playerRoom.playerPosition)
            {
                case 0:
                    playerZone1.ShowCorrect.SetActive(true);
                    playerZone1.ShowWrong.SetActive(false);
                    break;
                case 1:
                    playerZone2.ShowCorrect.SetActive(true);
                    playerZone2.ShowWrong.SetActive(false);

                    break;
                case 2:
                    playerZone3.ShowCorrect.SetActive(true);
                    playerZone3.ShowWrong.SetActive(false);

                    break;
                case 3:
                    playerZone4.ShowCorrect.SetActive(true);
                    playerZone4.ShowWrong.SetActive(false);
                    break;
                default:
                    playerZone1.ShowCorrect.SetActive(true);
                    playerZone1.ShowWrong.SetActive(false);
                    break;
            }
        }
        else if (scoreColor == 2)
        {
            if (!isLocalPlayer)
            {
                GameSoundManager.instance.OtherWrong();
            }
            oldScoreColor = scoreColor;
            switch (playerRoom.playerPosition)
            {
                case 0:
                    playerZone1.ShowCorrect.SetActive(false);
                    playerZone1.ShowWrong.SetActive(true);

                    break;
                case 1:
                    playerZone2.ShowCorrect.SetActive(false);
                    playerZone2.ShowWrong.SetActive(true);

                    break;
                case 2:
                    playerZone3.ShowCorrect.SetActive(false);
                    playerZone3.ShowWrong.SetActive(true);

                    break;
                case 3:
                    playerZone4.ShowCorrect.SetActive(false);
                    playerZone4.ShowWrong.SetActive(true);

                    break;
                default:
                    playerZone1.ShowCorrect.SetActive(false);
                    playerZone1.ShowWrong.SetActive(true);
                    break;
            }
        }

    }

    [Command]
    public void CmdTellReplay(int _replay)
    {
        _replay = _replay;
    }

    /// <summary>
    /// Handles a click on a choice button. One answer per question is accepted, only while more
    /// than 0.1 and at most 12 seconds remain. So the first two seconds of the 14-second timer are
    /// locked.
    /// </summary>
    public void NextAnswer(GameObject bt)
    {
        if (!IsNextAnswer)
        {
            if ((float)countDownQuestion <= 12)
            {
                if ((float)countDownQuestion > 0.1f)
                {
                    IsNextAnswer = true;
                    answered = true;
                    CmdUpdateAnswered(true);
                    // The answer is checked by comparing the button's label text with the answer
                    // string.
                    string myAnswer = bt.GetComponentInChildren<Text>().text.ToString();
                    // Pulls an out-of-range index back to the last question so that questionList
                    // isn't read past its end.
                    if (indexQuestion > 10)
                    {
                        indexQuestion = 9;
                    }
                    if (myAnswer == questionList[indexQuestion].answer)
                    {
                        CmdUpdateAnswerLocalPlayer(1);
                        bt.GetComponent<ChoiceControl>().Correct();
                        // Points are the whole seconds left, kept between 1 and 10. For example,
                        // 7.6 seconds left gives 7 points, 0.5 gives 1, and 11.9 gives 10.
                        int newScore = (int)(float)countDownQuestion;
						if(newScore == 0){newScore = 1;}
						else if(newScore > 10){newScore = 10;}
						playerSocre.SetScoreFromGamePlay(newScore);
                        uiGamePlay.CheckPlayerAnswer(questionList[indexQuestion].answer);

                        GameSoundManager.instance.Right();
                        answeredList[indexQuestion] = true;
                    }
                    else
                    {
                        // A wrong pick gets the wrong-choice sprite, and the mark is set to 2 on
                        // the server.
                        Image tempImage = bt.GetComponent<Image>();
                        tempImage.sprite = uiGamePlay.choiceWrong;
                        bt.GetComponent<ChoiceControl>().Wrong();
                        CmdUpdateAnswerLocalPlayer(2);
                        GameSoundManager.instance.Wrong();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Called 2 seconds after RpcNextQuestion. After question index 9, it reveals the last answer
    /// and advances the index to 10, which ends play. Otherwise it restarts the timer and shows the
    /// next question.
    /// </summary>
    [Client]
    private void GoNextAnswer()
    {
        if (!isLocalPlayer)
        {
            return;
        }
		// Arms the timeout sound again for the new question.
		isTimeout = true;
        if (indexQuestion >= 9)
        {
            uiGamePlay.CheckPlayerAnswer(questionList[9].answer);
            GameSoundManager.instance.TimerOut();
            indexQuestion += 1;
            CmdUpdateIndexLocalPlayer(indexQuestion);
        }
        else
        {

            countDownQuestion = 13 + 1;
            // The question number shown is one-based. It points to the question about to start, so
            // index 3 displays 5 because the index moves to 4 next.
            UIManagerGamePlay.instance.countIndexQuestion = indexQuestion + 2;
            UIManagerGamePlay.instance.ShowNextQuestion();
            indexQuestion += 1;
            CmdUpdateIndexLocalPlayer(indexQuestion);
            // The new question's content is laid out 2 seconds later. The answer lock is released
            // at once.
            Invoke("GenerateRandomPosition", 2f);
            IsNextAnswer = false;
        }
    }

    /// <summary>
    /// Hides the correct and wrong marks on all four zones. Zones that are still missing are looked
    /// up first.
    /// </summary>
    [Client]
    public void SetColorScoreDefault()
    {
        if (playerZone1 == null)
        {
            playerZone1 = UIManagerGamePlay.instance.playerScoreZone1.GetComponent<PlayerFBProfile>();
            playerZone2 = UIManagerGamePlay.instance.playerScoreZone2.GetComponent<PlayerFBProfile>();
            playerZone3 = UIManagerGamePlay.instance.playerScoreZone3.GetComponent<PlayerFBProfile>();
            playerZone4 = UIManagerGamePlay.instance.playerScoreZone4.GetComponent<PlayerFBProfile>();
        }

        playerZone1.ShowCorrect.SetActive(false);
        playerZone1.ShowWrong.SetActive(false);

        playerZone2.ShowCorrect.SetActive(false);
        playerZone2.ShowWrong.SetActive(false);

        playerZone3.ShowCorrect.SetActive(false);
        playerZone3.ShowWrong.SetActive(false);

        playerZone4.ShowCorrect.SetActive(false);
        playerZone4.ShowWrong.SetActive(false);
    }

    /// <summary>
    /// Prepares the current question. It clears this player's mark on the server, disables the
    /// choice buttons, fills the question and six choice labels, and assigns each label a shuffled
    /// slot.
    /// </summary>
    [Client]
    public void GenerateRandomPosition()
    {
        CmdUpdateAnswerLocalPlayer(0);
        if (indexQuestion < 0)
        {
            indexQuestion = 0;
        }
        foreach (GameObject bt in UIManagerGamePlay.instance.buttonsChoice)
        {
            ChoiceControl tempChoice = bt.GetComponent<ChoiceControl>();
            tempChoice.DisableAll();
        }
        // The shuffle lists are emptied so that each question draws from a fresh pool of six
        // slots.
        finishedList2.Clear();
        uniqueNumbers.Clear();

        if (indexQuestion <= 9)
        {
            // Questions whose image wasn't downloaded fall back to a text-only layout.
            Sprite image = SortImageListByName(questionList[indexQuestion].image);
            if (image == null)
            {
                uiGamePlay.questionText.gameObject.SetActive(true);
                // The "Empty" texture is loaded in OnStartLocalPlayer, and this line depends on
                // that having run.
                image = Sprite.Create(imageNull, new Rect(0, 0, imageNull.width, imageNull.height), Vector2.zero);
                bool isTextLenghLimit;
                // Question text is passed through HelperClass.ProcessText with a width limit of
                // 310.
                int limitWidth = 310;
                uiGamePlay.questionText.text = HelperClass.ProcessText(uiGamePlay.questionText, questionList[indexQuestion].question,limitWidth, out isTextLenghLimit);
                uiGamePlay.questionImage.text = string.Empty;
                uiGamePlay.displayQuestion.SetActive(false);
                questionList[indexQuestion].haveImage = false;
            }
            else
            {
                uiGamePlay.questionText.text = string.Empty;
                uiGamePlay.questionText.gameObject.SetActive(false);
                uiGamePlay.displayQuestion.SetActive(true);
                uiGamePlay.imageQuestion.sprite = image;
                bool isTextLenghLimit;
                int limitWidth = 310;
                uiGamePlay.questionImage.text = HelperClass.ProcessText(uiGamePlay.questionImage, questionList[indexQuestion].question,limitWidth, out isTextLenghLimit);
                questionList[indexQuestion].haveImage = true;
            }
            uiGamePlay.choice1.text = questionList[indexQuestion].choice1;
            uiGamePlay.choice2.text = questionList[indexQuestion].choice2;
            uiGamePlay.choice3.text = questionList[indexQuestion].choice3;
            uiGamePlay.choice4.text = questionList[indexQuestion].choice4;
            uiGamePlay.choice5.text = questionList[indexQuestion].choice5;
            // The sixth label always holds the correct answer. Only the shuffle below moves it to
            // a random spot.
            uiGamePlay.choice6.text = questionList[indexQuestion].answer;
            int someNumber = Random.Range(0, 6);
            uiGamePlay.NewPositionButton(5, someNumber);
            for (int i = 0; i < 6; i++)
            {
                uniqueNumbers.Add(i);
            }
            // This is a draw without replacement. Each pass removes one random slot from the pool,
            // so the six labels get six different positions out of 0 to 5.
            for (int i = 0; i < 6; i++)
            {
                int uniqueNumber = uniqueNumbers[Random.Range(0, uniqueNumbers.Count)];
                finishedList2.Add(uniqueNumber);
                uniqueNumbers.Remove(uniqueNumber);
                uiGamePlay.NewPositionButton(i, finishedList2[i]);
            }
        }
        SetColorScoreDefault();
    }

    [Command]
    public void CmdGiveUp()
    {

    }

    /// <summary>
    /// Returns the first non-null image whose name equals the question's image path, or null when
    /// none matches.
    /// </summary>
    public Sprite SortImageListByName(string _nameImage)
    {
        foreach (Sprite image in imageList)
        {
            if ((image != null) && (image.name == _nameImage))
            {
                return image;
            }
        }
        return null;
    }

    public void RemovePlayer()
    {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Polls once per frame until at least ten images are recorded, then reports the loaded state
    /// once. Failed downloads count as entries too.
    /// </summary>
    private IEnumerator StartCheckLoadAllDone(){
        while(IstartCheckLoad){
            
            if(imageList.Count >= 10){
                //callupdate isloaded
                CmdUpdateLoad(true);
                IstartCheckLoad = false;
            }
            
            yield return null;
        }
    }
    /// <summary>
    /// Builds a default GameDataProfile and writes its XML to the log.
    /// </summary>
    public void CreateXML(){
        GameDataProfile gameData = new GameDataProfile();
        gameData.Init();
        Debug.Log(gameData.GetXML());    
    }

    /// <summary>
    /// Server-side exit of a player during a match. It clears the flags, marks the player as
    /// gave-up on all clients, removes it from the master server's tracking and resets its room.
    /// Rebuilding observers then drops other clients' view of this object.
    /// </summary>
    [Command]
    public void CmdPlayerExitAlone() {
        isLoaded = false;
        IsGameStart = false;
        RpcTellOtherPlayerGiveUp();
        NetworkMasterServer.instance.RemovePlayerGiveUp(this.gameObject);
        playerRoom.InitNewRoom(null);

        GetComponent<NetworkIdentity>().RebuildObservers(false);
    }

    /// <summary>
    /// Same as CmdPlayerExitAlone, but removes the player from its room's list instead.
    /// </summary>
    [Command]
    public void CmdPlayerExitWaiting() {
        isLoaded = false;
        IsGameStart = false;
        RpcTellOtherPlayerGiveUp();
        NetworkMasterServer.instance.RemovePlayerInRoom(this.gameObject);
        playerRoom.InitNewRoom(null);

        GetComponent<NetworkIdentity>().RebuildObservers(false);
    }

    /// <summary>
    /// Runs on every client so that all screens show this player as having given up.
    /// </summary>
    [ClientRpc]
    public void RpcTellOtherPlayerGiveUp() {
        playerSocre.ChangeColorPlayerGiverUP();
    }

    /// <summary>
    /// Client-side cleanup after leaving alone: it stops the music and destroys every other player
    /// object this client can see, keeping only the local player.
    /// </summary>
    public void PlayerExitAlone() {
        isLoaded = false;
        IsGameStart = false;

        GameObject[] g = GameObject.FindGameObjectsWithTag("Player");
        foreach (GameObject item in g) {
            if (item.GetComponent<PlayerGamePlay>().isLocalPlayer == false) {
                item.GetComponent<PlayerGamePlay>().RemovePlayer();
            }
            
        }
        GameSoundManager.instance.StopSoundBMG();
    }

		
}
