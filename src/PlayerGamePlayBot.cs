/*
 * Runs one networked player's side of a ten-question quiz round on Unity's legacy networking. The
 * server drives each stage through ClientRpc calls. RpcLoadGamePlay waits for room data, then
 * LoadQuestion posts a form, fills questionList and loads each image from a disk cache or by
 * download into imageList; once ten image entries exist, CmdUpdateLoad reports the player as
 * loaded. RpcStartGamePlay runs a countdown, GenerateRandomPosition shuffles the six choice
 * buttons for each question, NextAnswer grades the first tap, and RpcNextQuestion advances until
 * the tenth question ends the game. Progress reaches the server through Command methods that set
 * the SyncVar fields.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
public class PlayerGamePlayBot : NetworkBehaviour
{
    #region SyncVar
    /// <summary>
    /// SyncVar fields are written on the server and replicated to clients, so the local player
    /// changes them through the Cmd methods below. scoreColor holds 0 while a question is open, 1
    /// after a right answer and 2 after a wrong one.
    /// </summary>
    [SyncVar]
    public int scoreColor;
    [SyncVar]
    public int indexQuestion;
    [SyncVar]
    public bool answered;
    [SyncVar]
    public bool isLoaded;
    #endregion SyncVar

    /// <summary>
    /// Client-side index into questionList, 0 to 9 during play; it reaches 10 once the last
    /// question is passed.
    /// </summary>
    public int indexQuestionOnClient;
    /// <summary>
    /// Set by the first answer tap and cleared in GoNextAnswer, so only one tap per question is
    /// graded.
    /// </summary>
    private bool IsNextAnswer;

    [HeaderAttribute("UI")]
    public Text uiTime;
    [HeaderAttribute("PlayerObject")]
    public GameObject[] playerObject;

    #region How to Generate Random
    /// <summary>
    /// Work lists for GenerateRandomPosition's shuffle of the six choice buttons.
    /// </summary>
    public List<int> uniqueNumbers2 = new List<int>();
    public List<int> finishedList2 = new List<int>();
    #endregion How to Generate Random

    public List<QuestionList> questionList = new List<QuestionList>();
    /// <summary>
    /// Sprites arrive in load order, not question order, and are named after their image file so
    /// SortImageListByName can find them; failed downloads add null entries.
    /// </summary>
    public List<Sprite> imageList = new List<Sprite>();
    /// <summary>
    /// Collects the URLs of images that failed to download.
    /// </summary>
    public List<string> stringList = new List<string>();
    /// <summary>
    /// One flag per question, set true when that question is answered correctly.
    /// </summary>
    public List<bool> answeredList = new List<bool>();
    [Header("Image Manager")]
    public string imageUrl;

    public string type;
    public string name;

    public Texture2D imageNull;

    public Text nameText;
    private string dataPath;
    public string roomUrl;

    /// <summary>
    /// Per-question timer start; the display shows at most 10, and the truncated value becomes the
    /// score for a right answer.
    /// </summary>
    private float countDownQuestion = 13f;

    private PlayerFBProfile playerZone1;
    private PlayerFBProfile playerZone2;
    private PlayerFBProfile playerZone3;
    private PlayerFBProfile playerZone4;

    public UIManagerGamePlay uiGamePlay;
    public NetworkIdentity netIden;

    [HeaderAttribute("Seting")]
    public int waitingTime = 5;

    private bool IsGameStart;

    private PlayerScore playerSocre;
    private PlayerRoom playerRoom;
    public void Awake()
    {
        // Prefilled with ten entries so NextAnswer can assign answeredList[index] for indexes 0 to
        // 9 without growing the list.
        for (int i = 0; i < 10; i++)
        {
            answeredList.Add(false);
        }

        playerSocre = GetComponent<PlayerScore>();
        playerRoom = GetComponent<PlayerRoom>();
    }
    public override void OnStartLocalPlayer()
    {
        netIden = gameObject.GetComponent<NetworkIdentity>();
        uiGamePlay = UIManagerGamePlay.instance;
        uniqueNumbers2 = new List<int>(10);
        finishedList2 = new List<int>(10);

        // Blank texture used when a question has no loaded image.
        imageNull = (Resources.Load("Empty", typeof(Texture2D)) as Texture2D);

        MakePath();

        playerSocre = GetComponent<PlayerScore>();
        playerRoom = GetComponent<PlayerRoom>();
    }
    void MakePath()
    {
        // Folder under persistent storage for cached question images; GetCachePath keeps every
        // cache file inside it.
        dataPath = System.IO.Path.Combine(Application.persistentDataPath, "DataGame");
    }
    [Server]
    public void OnEnable()
    {
        // Registers this player object in the master server's player list when it becomes active.
        NetworkMasterServer.instance.findPlayerOnServer.Add(this.gameObject);
    }
    private void FixedUpdate()
    {
        // Client-only per-physics-step check; the server skips it.
        if (isServer)
        {
            return;
        }
        CheckColorAnswers();
    }


    [Client]
    public void UpdateTime()
    {
        // Finds the text by scene object name on the first call and only writes to it on later
        // calls.
        if (uiTime == null)
        {
            uiTime = GameObject.Find("countDownTimer").GetComponent<Text>();
        }
        else
        {
            // Values above 10 show as "10", so the first three seconds of the 13-second timer show
            // a steady 10. ToString("0") rounds, so 7.6 shows "8".
            if (countDownQuestion <= 10)
            {
                uiTime.text = countDownQuestion.ToString("0");
            }
            else
            {
                uiTime.text = "10";
            }
        }

    }
    [Server]
    public void SetUpPlayerOnServer()
    {
        indexQuestionOnClient = 0;
    }

    // Start Load Game Play

    [ClientRpc]
    public void RpcLoadGamePlay()
    {
        // Runs on every client copy so each player's score is initialized there; the rest runs
        // only on the owning client.
        playerSocre.ScoreInit();

        if (!isLocalPlayer)
        {
            return;
        }
        indexQuestionOnClient = 0;
        questionList.Clear();
        imageList.Clear();
        playerSocre.CmdResetScore();
        // Polls once a second because the room id and type may not have arrived yet.
        InvokeRepeating("StartLoadQuestion", 0.1f, 1.0f);
    }
    [Client]
    public void StartLoadQuestion()
    {
        // Keeps polling only while both fields are empty; either one being set starts the load.
        if (string.IsNullOrEmpty(playerRoom.roomId) && string.IsNullOrEmpty(playerRoom.roomType))
        {
            return;
        }
        else
        {
            CancelInvoke("StartLoadQuestion");
            if (isLocalPlayer)
            {
                StartCoroutine(LoadQuestion(playerRoom.roomType, playerRoom.roomId));
            }
        }
    }

    // Start Game Play
    [ClientRpc]
    public void RpcStartGamePlay()
    {
        if (!isLocalPlayer)
        {
            return;
        }
        // Resets waitingTime each round because CountWaitinTime counts it down.
        waitingTime = 5;

        UIManagerGamePlay.instance.ShowCountWaitingTime();
        UIManagerGamePlay.instance.OpenGamePlay();
        InvokeRepeating("CountWaitinTime", 0.01f, 1.0f);
        // Lays out question 0 at once so it is ready when the countdown ends.
        GenerateRandomPosition();
    }
    [Client]
    public void CountWaitinTime()
    {
        // Called once a second starting from 5. The first six ticks show 4, 3, 2, 1, 0 and -1. The
        // seventh tick, about six seconds in, finds the value below zero, restarts the 13-second
        // timer, shows the first question and stops repeating.
        if (waitingTime < 0)
        {
            countDownQuestion = 13f;
            IsGameStart = true;
            UIManagerGamePlay.instance.countIndexQuestion = 0;
            UIManagerGamePlay.instance.ShowNextQuestion();
            print("CountWaitinTime");
            CancelInvoke("CountWaitinTime");
            return;
        }
        waitingTime--;
        UIManagerGamePlay.instance.ShowCountWaitingTime(waitingTime);
    }

    public void ClientNextQuestion()
    {
        // Called on the server, so the Rpc reaches every client copy of this player.
        RpcNextQuestion();
    }

    [ClientRpc]
    public void RpcNextQuestion()
    {
        print("RpcNextQuestion");

        if (isLocalPlayer)
        {
            print("indexQuestion" + indexQuestionOnClient);
            // Index 9 is the tenth and last question. It is pushed to 10 and sent to the server so
            // the server sees the player as finished, then the game ends.
            if (indexQuestionOnClient >= 9)
            {
                indexQuestionOnClient++;

                CmdUpdateIndexLocalPlayer(indexQuestionOnClient);
                print("indexQuestion");
                GameOver();
            }
            else
            {
                // Reveals the right choice before the next question is laid out.
                uiGamePlay.CheckPlayerAnswer(questionList[indexQuestionOnClient].answer);
                GoNextAnswer();
            }
        }
    }
    public void ClienStopGamePlay()
    {
        RpcStopGamePlay();
    }

    [ClientRpc]
    public void RpcStopGamePlay()
    {
        if (!isLocalPlayer)
        {
            return;
        }
        // Ignores a stop for a round that never started on this client; otherwise it ranks the
        // player and ends the game two seconds later.
        if (!IsGameStart)
        {
            return;
        }

        playerSocre.SetPlayerRank();
        Invoke("GameOver", 2);
    }

    public void PlayerAnswered()
    {
        // Clears only the local copy; the server's value changes through CmdUpdateAnswered.
        answered = false;
    }
    [Client]
    public void GameOver()
    {
        print("GameOber");
        IsGameStart = false;
        // Resets the local copy of the SyncVar; the server's copy is reset by
        // SetUpGameEndOnServer.
        indexQuestion = 0;
        playerSocre.SetPlayerRank();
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
        GameOver();
    }

    [ClientRpc]
    public void RpcWaitingRoomFailed()
    {
        if (!isLocalPlayer)
        {
            return;
        }
        UIManagerGamePlay.instance.ErrorPopUp("การค้นหาล้มเหลว โปรดลองใหม่อีกครั้ง", 10);
        UIManagerGamePlay.instance.ShowStartGame();
        // Clears load and question progress both on the server and locally, so the next search
        // starts at question 0 with isLoaded false.
        CmdUpdateLoad(false);
        isLoaded = false;
        indexQuestionOnClient = 0;
        CmdSetIndexLocalPlayer(0);
        IsGameStart = false;
    }

    [ClientRpc]
    public void RpcQueueRoomFailed()
    {
        if (!isLocalPlayer)
        {
            return;
        }
        UIManagerGamePlay.instance.ErrorPopUp("No other player . Please try again", 10);
        UIManagerGamePlay.instance.ShowStartGame();
    }
    [ClientRpc]
    public void RpcCheckOutRank()
    {
        if (!isLocalPlayer)
        {
            return;
        }
        UIManagerGamePlay.instance.ErrorPopUp("No other player . Please try again", 10);
        UIManagerGamePlay.instance.ShowStartGame();
    }

    #region Load Question
    [Client]
    public IEnumerator LoadQuestion(string _roomType, string _roomId)
    {
        // Posts room type and id to roomUrl; the response must be a JSON object whose "result"
        // holds a list of question objects.
        WWWForm form = new WWWForm();
        form.AddField("room_type", _roomType);
        form.AddField("room_id", _roomId);

        using (WWW www = new WWW(roomUrl, form))
        {
            yield return www;

            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic = Facebook.MiniJSON.Json.Deserialize(www.text) as Dictionary<string, object>;
            // Stops on a network error or on a body that is not a JSON object.
            // StartCheckLoadAllDone is then never started, so isLoaded stays false.
            if (www.error != null || dic == null) yield break;

            List<object> dbResult = new List<object>();
            dbResult = dic["result"] as List<object>;

            // Each entry must have every key read below; otherwise the dictionary lookup throws
            // and the coroutine stops.
            for (int i = 0; i < dbResult.Count; i++)
            {
                Dictionary<string, object> newDic = new Dictionary<string, object>();
                newDic = dbResult[i] as Dictionary<string, object>;

                QuestionList container = new QuestionList(null, newDic["question_id"].ToString(), null, null, null, null, null, null, null, null);
                container.image = newDic["image"].ToString();
                container.question = newDic["question"].ToString();
                container.choice1 = newDic["choice_1"].ToString();
                container.choice2 = newDic["choice_2"].ToString();
                container.choice3 = newDic["choice_3"].ToString();
                container.choice4 = newDic["choice_4"].ToString();
                container.choice5 = newDic["choice_5"].ToString();
                container.answer = newDic["answer"].ToString();

                questionList.Add(container);
            }
            // Starts one image load per question. Cache hits add to imageList at once, and
            // downloads add later.
            for (int i = 0; i < questionList.Count; i++) setPicture(questionList[i].image);
        }

        StartCoroutine(StartCheckLoadAllDone());

    }
    IEnumerator StartCheckLoadAllDone()
    {

        if (!isLocalPlayer)
        {
            yield return null;
        }
        // Checks once per frame until ten image entries exist, counting nulls from failed
        // downloads, then tells the server this player is loaded.
        bool doloop = true;
        while (doloop)
        {
            if (imageList.Count >= 10)
            {
                CmdUpdateLoad(true);
                doloop = false;
                yield return null;
            }
            yield return null;
        }
        yield return null;


    }
    private string GetCachePath(string fileName)
    {
        // Resolves fileName against the cache folder and returns null if the result lies outside
        // it. With dataPath "/data/DataGame", "a.png" gives "/data/DataGame/a.png", while
        // "../x.png" resolves to "/data/x.png" and returns null.
        string basePath = Path.GetFullPath(dataPath);
        string fullPath = Path.GetFullPath(Path.Combine(basePath, fileName));
        // The trailing separator stops a sibling folder such as "/data/DataGameOld" from passing
        // the prefix test.
        string prefix = basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) ? basePath : basePath + Path.DirectorySeparatorChar;
        return fullPath.StartsWith(prefix, System.StringComparison.Ordinal) ? fullPath : null;
    }
    public void setPicture(string picturePathAndName)
    {
        string cachePath = GetCachePath(picturePathAndName);
        // A rejected name has a null path, so it is not read from disk and goes to download
        // instead.
        if (cachePath != null && File.Exists(cachePath))
        {
            byte[] pngBytes = System.IO.File.ReadAllBytes(cachePath);
            // The 64x64 size is only initial; LoadImage resizes the texture to the stored image.
            Texture2D tex = new Texture2D(64, 64, TextureFormat.ARGB32, false);
            tex.LoadImage(pngBytes);
            Sprite image_ = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            // The sprite name must equal the question's image field for SortImageListByName to
            // match it.
            image_.name = picturePathAndName;
            imageList.Add(image_);
        }
        else
        {
            StartCoroutine(downloadImg(picturePathAndName));
        }
    }
    IEnumerator downloadImg(string _url)
    {
        // _url is the image file name taken from the question data.
        string url = "https://quiz-images.example/img_question/" + _url;
        Texture2D texture = new Texture2D(1, 1);

        WWW www = new WWW(url);
        yield return www;
        print(www.error);
        if (www.error == null)
        {
            www.LoadImageIntoTexture(texture);

            Sprite image_ = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            image_.name = _url;

            imageList.Add(image_);
            // Writes the downloaded image to the cache so later loads read it from disk.
            StartCoroutine(save_image(texture, _url));

        }
        else
        {
            // A null entry still counts toward the ten that StartCheckLoadAllDone waits for, so
            // one failed image does not block loading; that question later shows as text only.
            imageList.Add(null);
            stringList.Add(url);
        }
        www.Dispose();
        yield return null;

    }
    IEnumerator save_image(Texture2D texture, string saveName)
    {
        string savePath = GetCachePath(saveName);
        if (savePath == null)
        {
            yield break;
        }
        // Creates the cache folder on the first save.
        if (!Directory.Exists(dataPath))
        {
            Directory.CreateDirectory(dataPath);
        }
        // Saved as PNG whatever format was downloaded, and setPicture's LoadImage reads it back.
        byte[] bytes = texture.EncodeToPNG();
        if (Application.platform == RuntimePlatform.Android)
        {
            File.WriteAllBytes(savePath, bytes);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            File.WriteAllBytes(savePath, bytes);
        }
        else
        {
            File.WriteAllBytes(savePath, bytes);
        }

        yield return null;
        yield return null;
    }
    public static void DestroyGameObjectsWithTag(string tag)
    {
        GameObject[] gameObjects = GameObject.FindGameObjectsWithTag(tag);
        // Destroys every active object with the tag; FindGameObjectsWithTag does not return
        // inactive ones.
        foreach (GameObject target in gameObjects) GameObject.Destroy(target);
    }
    #endregion Load Question
    // Custom Area 

    // SyncVar
    [Command]
    public void CmdUpdateAnswerLocalPlayer(int _score)
    {
        scoreColor = _score;
    }

    [Command]
    public void CmdUpdateIndexLocalPlayer(int _index)
    {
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
        answered = _answered;
    }

    [Command]
    public void CmdUpdateLoad(bool _isLoaded)
    {
        isLoaded = _isLoaded;
    }

    // ClientSide
    [Client]
    public void CheckColorAnswers()
    {
    }

    [Command]
    public void CmdTellReplay(int _replay)
    {
        _replay = _replay;
    }

    public void UpdateScoreLocalPlayer()
    {
    }

    public void NextAnswer(GameObject bt)
    {
        // Grades only the first tap on the current question; GoNextAnswer clears the flag.
        if (!IsNextAnswer)
        {
            IsNextAnswer = true;
            answered = true;
            CmdUpdateAnswered(true);
            string answerPlayer = bt.GetComponentInChildren<Text>().text.ToString();

            // After the last question RpcNextQuestion leaves the index at 10, so a late tap is
            // graded against question 9 instead of reading past the list.
            if (indexQuestionOnClient > 9)
            {
                indexQuestionOnClient = 9;
                print("indexQuestionOnClient > 9" + indexQuestionOnClient);
            }

            // Compares the button's label with the answer text. GenerateRandomPosition puts the
            // answer on choice6, so that button matches, as does any choice with the same text.
            if (answerPlayer == questionList[indexQuestionOnClient].answer)
            {
                CmdUpdateAnswerLocalPlayer(1);
                bt.GetComponent<ChoiceControl>().Correct();
                // The score is the timer truncated to a whole number: 11.8 remaining gives 11.
                playerSocre.SetScoreFromGamePlay((ObscuredFloat)(int)countDownQuestion);

                answeredList[indexQuestionOnClient] = true;
            }
            else
            {
                Image img = bt.GetComponent<Image>();

                img.sprite = uiGamePlay.choiceWrong;

                bt.GetComponent<ChoiceControl>().Wrong();

                CmdUpdateAnswerLocalPlayer(2);
            }
            // Highlights the right choice whether or not the tap was right.
            uiGamePlay.CheckPlayerAnswer(questionList[indexQuestionOnClient].answer);

        }

    }
    private void CheckAnswer()
    {

    }

    [Client]
    void GoNextAnswer()
    {
        if (!isLocalPlayer)
        {
            return;
        }
        // Restarts the timer, advances and syncs the index, resets scoreColor to 0, lays out the
        // new question and re-enables grading.
        countDownQuestion = 13f;
        UIManagerGamePlay.instance.ShowNextQuestion();
        indexQuestionOnClient++;
        CmdUpdateIndexLocalPlayer(indexQuestionOnClient);
        CmdUpdateAnswerLocalPlayer(0);
        GenerateRandomPosition();
        IsNextAnswer = false;
    }

    [Client]
    public void SetColorScoreDefault()
    {
        // Hides the correct and wrong markers on all four player zones.
        playerZone1.ShowCorrect.SetActive(false);
        playerZone1.ShowWrong.SetActive(false);

        playerZone2.ShowCorrect.SetActive(false);
        playerZone2.ShowWrong.SetActive(false);

        playerZone3.ShowCorrect.SetActive(false);
        playerZone3.ShowWrong.SetActive(false);

        playerZone4.ShowCorrect.SetActive(false);
        playerZone4.ShowWrong.SetActive(false);
    }

    [Client]
    public void GenerateRandomPosition()
    {
        if (indexQuestionOnClient < 0)
        {
            indexQuestionOnClient = 0;
        }
        print("indexQuestionOnClient" + indexQuestionOnClient);

        // Disables every choice button before the new layout.
        foreach (GameObject bt in UIManagerGamePlay.instance.buttonsChoice)
        {
            ChoiceControl ChoiceControl = bt.GetComponent<ChoiceControl>();

            ChoiceControl.DisableAll();
        }

        finishedList2.Clear();
        uniqueNumbers2.Clear();

        // An index above 9 means the round is over, so nothing is laid out.
        if (indexQuestionOnClient <= 9)
        {
            Sprite getImage = SortImageListByName(questionList[indexQuestionOnClient].image);

            // With no sprite, from a missing or failed image, the question goes in the text-only
            // field and the image panel is hidden.
            if (getImage == null)
            {
                getImage = Sprite.Create(imageNull, new Rect(0, 0, imageNull.width, imageNull.height), new Vector2());

                uiGamePlay.questionText.text = questionList[indexQuestionOnClient].question;
                uiGamePlay.questionImage.text = string.Empty;
                uiGamePlay.displayQuestion.SetActive(false);
                questionList[indexQuestionOnClient].haveImage = false;

            }
            else
            {
                uiGamePlay.displayQuestion.SetActive(true);
                uiGamePlay.imageQuestion.sprite = getImage;
                uiGamePlay.questionImage.text = questionList[indexQuestionOnClient].question;
                questionList[indexQuestionOnClient].haveImage = true;
            }

            uiGamePlay.choice1.text = questionList[indexQuestionOnClient].choice1;
            uiGamePlay.choice2.text = questionList[indexQuestionOnClient].choice2;
            uiGamePlay.choice3.text = questionList[indexQuestionOnClient].choice3;
            uiGamePlay.choice4.text = questionList[indexQuestionOnClient].choice4;
            uiGamePlay.choice5.text = questionList[indexQuestionOnClient].choice5;
            // The sixth button always gets the answer text; the shuffle below moves it among the
            // positions.
            uiGamePlay.choice6.text = questionList[indexQuestionOnClient].answer;

            for (int i = 0; i < 6; i++)
            {
                uniqueNumbers2.Add(i);
            }

            // Builds a random permutation of 0 to 5 by drawing and removing one remaining value
            // per step; drawing 2 first leaves [0,1,3,4,5]. Button i then moves to position
            // finishedList2[i]. The % 6 leaves values 0 to 5 unchanged.
            for (int i = 0; i < 6; i++)
            {
                int ranNum = uniqueNumbers2[Random.Range(0, uniqueNumbers2.Count)] % 6;
                finishedList2.Add(ranNum);
                uniqueNumbers2.Remove(ranNum);

                uiGamePlay.NewPositionButton(i, finishedList2[i]);

            }

        }
        else
        {
            print("(indexQuestionOnClient <= 9)  else");
        }
    }

    [Command]
    public void CmdGiveUp()
    {
    }

    public Sprite SortImageListByName(string _nameImage)
    {
        // Linear search by sprite name that skips null entries; returns null if the image never
        // loaded.
        foreach (Sprite point in imageList)
        {
            if (point != null && point.name == _nameImage)
            {
                return point;
            }
        }
        return null;
    }

    public void RemovePlayer()
    {
        Destroy(this.gameObject);
    }

    public void CreateXML()
    {
        // Logs the XML of a freshly initialized GameDataProfile.
        GameDataProfile gd = new GameDataProfile();
        gd.Init();

        Debug.Log(gd.GetXML());
    }

    #region playerExit
    [Command]
    public void CmdPlayerExitAlone()
    {
        // Runs on the server. Other clients mark this player as given up, the room is cleared,
        // observers are rebuilt and the master server drops the player.
        RpcTellOtherPlayerGiveUp();
        playerRoom.InitNewRoom(null);
        GetComponent<NetworkIdentity>().RebuildObservers(false);
        NetworkMasterServer.instance.RemovePlayerGiveUp(this.gameObject);

    }

    [ClientRpc]
    public void RpcTellOtherPlayerGiveUp()
    {
        playerSocre.ChangeColorPlayerGiverUP();
    }

    public void PlayerExitAlone()
    {
        // Destroys the first tagged player object that is not the local player; it reads a
        // PlayerGamePlay component, so each tagged object needs one.
        GameObject[] players = GameObject.FindGameObjectsWithTag("Player");

        foreach (var pl in players)
        {
            if (!pl.GetComponent<PlayerGamePlay>().isLocalPlayer)
            {
                pl.GetComponent<PlayerGamePlay>().RemovePlayer();
                break;
            }
        }
    }
    #endregion playerExit
}
