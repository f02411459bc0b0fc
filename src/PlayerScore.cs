/*
 * Tracks one networked player's score and rank and mirrors them onto four on-screen score zones,
 * one per seat position 0 to 3. The server owns the score SyncVar: the local player sends the
 * seconds left on a question through CmdSetPlayerScore, the server adds the points, and each
 * client redraws through the OnScoreChanged hook and UpdateScoreText. Seat binding needs
 * PlayerRoom and PlayerID data, so humans poll for it in a coroutine while bots apply it directly.
 * Start, ScoreInit or RpcScoreInit fill the cached zone fields that the reset and marker methods
 * read. A score above 2000 or a detector callback runs PlayerHack, which reports to a web endpoint
 * and reloads the first scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Networking;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Detectors;

public class PlayerScore : NetworkBehaviour {
// Player Score save on SyncVar
	[SyncVar (hook="OnScoreChanged")]
	public float playerScoreFloat;
    /// <summary>
    /// Final placing, 0 while unknown; GetRank waits for it to become nonzero and maps 1 to 4 onto
    /// a bonus.
    /// </summary>
    [SyncVar(hook = "OnRankChanged")]
    public int playerRank;

    /// <summary>
    /// Bonus from GetRank (1000, 500, 250 or 0), read back through GetBonus.
    /// </summary>
    public ObscuredFloat playerBonus = 0;
    /// <summary>
    /// Obscured running total, summed locally by SetScoreFromGamePlay on non-local objects and
    /// checked against the 2000 limit in Update.
    /// </summary>
    public ObscuredFloat _playerScoreFloat; // ดึงเก็บค่า score ไม่ให้ hacker รู้
    public ObscuredFloat matchPlayerScore;

	PlayerID playId;
	PlayerGamePlay playerGamePlay;
	protected Text _scoreText; // if attached # ( depreciate )
	protected bool _wasInit = false; // N/U ( depreciate )
    public bool isBot { get; set; }

    public NetworkClient client;
    PlayerRoom playerRoom;

    /// <summary>
    /// Cached PlayerFBProfile of each UI score zone; seat position 0 maps to zone 1 up to position
    /// 3 to zone 4.
    /// </summary>
    public PlayerFBProfile playerZone1;
    public PlayerFBProfile playerZone2;
    public PlayerFBProfile playerZone3;
    public PlayerFBProfile playerZone4;
	/// <summary>
	/// Sibling components are fetched first because every seat-based method reads
	/// playerRoom.playerPosition and playId.
	/// </summary>
	void Start(){
		playId = this.gameObject.GetComponent<PlayerID> ();
		playerGamePlay = this.gameObject.GetComponent<PlayerGamePlay> ();
        playerRoom = this.gameObject.GetComponent<PlayerRoom>();

        // A dedicated server skips the UI lookups, so its zone fields stay unset unless ScoreInit
        // or RpcScoreInit runs there.
        if (!isServer)
        {


            playerZone1 = UIManagerGamePlay.instance.playerScoreZone1.GetComponent<PlayerFBProfile>();
            playerZone2 = UIManagerGamePlay.instance.playerScoreZone2.GetComponent<PlayerFBProfile>();
            playerZone3 = UIManagerGamePlay.instance.playerScoreZone3.GetComponent<PlayerFBProfile>();
            playerZone4 = UIManagerGamePlay.instance.playerScoreZone4.GetComponent<PlayerFBProfile>();

            if (isLocalPlayer) // เอาไว้เช็ค hack score
            {
                // Only the owning client registers PlayerHack as the callback the detector invokes
                // on detection.
                ObscuredCheatingDetector.StartDetection(PlayerHack);
            }
        }
	}

    /// <summary>
    /// Zeroes the visible, obscured and rank values at client start so no stale numbers show before
    /// the first sync.
    /// </summary>
    void InitObject()
    {
        _playerScoreFloat = 0;
        playerScoreFloat = 0;
        playerRank = 0;
    }

    public override void OnStartClient()
    {
        base.OnStartClient();

        InitObject();
    }

    /// <summary>
    /// Runs on every client and repeats the setup from Start and ScoreInit, then hides the correct,
    /// wrong and give-up markers on all four zones, not just this player's.
    /// </summary>
    [ClientRpc]
    public void RpcScoreInit()
    {
        playId = this.gameObject.GetComponent<PlayerID>();
        playerGamePlay = this.gameObject.GetComponent<PlayerGamePlay>();
        playerRoom = this.gameObject.GetComponent<PlayerRoom>();

        _playerScoreFloat = 0;
        playerScoreFloat = 0;
        playerRank = 0;

        UpdateScoreText();

        playerZone1 = UIManagerGamePlay.instance.playerScoreZone1.GetComponent<PlayerFBProfile>();
        playerZone2 = UIManagerGamePlay.instance.playerScoreZone2.GetComponent<PlayerFBProfile>();
        playerZone3 = UIManagerGamePlay.instance.playerScoreZone3.GetComponent<PlayerFBProfile>();
        playerZone4 = UIManagerGamePlay.instance.playerScoreZone4.GetComponent<PlayerFBProfile>();

        playerZone1.ShowCorrect.SetActive(false);
        playerZone1.ShowWrong.SetActive(false);
        playerZone1.ShowGiveup.SetActive(false);

        playerZone2.ShowCorrect.SetActive(false);
        playerZone2.ShowWrong.SetActive(false);
        playerZone2.ShowGiveup.SetActive(false);

        playerZone3.ShowCorrect.SetActive(false);
        playerZone3.ShowWrong.SetActive(false);
        playerZone3.ShowGiveup.SetActive(false);

        playerZone4.ShowCorrect.SetActive(false);
        playerZone4.ShowWrong.SetActive(false);
        playerZone4.ShowGiveup.SetActive(false);

        // Seat binding runs now and again after 5 and 20 seconds, since the position or name may
        // still be syncing; the Invoke calls find the method by its name string, so renaming it
        // breaks them silently.
        BotFixScorePosition();
        Invoke("BotFixScorePosition", 5);
        Invoke("BotFixScorePosition", 20);

    }

    /// <summary>
    /// Local counterpart of RpcScoreInit: the score text is redrawn only for the owning player, and
    /// seat binding is chosen by isBot.
    /// </summary>
    public void ScoreInit()
    {
        playId = this.gameObject.GetComponent<PlayerID>();
        playerGamePlay = this.gameObject.GetComponent<PlayerGamePlay>();
        playerRoom = this.gameObject.GetComponent<PlayerRoom>();

        _playerScoreFloat = 0;
        playerScoreFloat = 0;
        playerRank = 0;

        if (isLocalPlayer)
        {


        	UpdateScoreText ();

        }

            // Humans wait in a coroutine for name and ID data, while bots bind straight away
            // because their data is set locally.
            if (!isBot)
            {
                StartCoroutine(FixScorePosition());

            }
            else
            {
                BotFixScorePosition();
            }
        // A second binding pass after 5 seconds, which CallFixPosition skips for bots.
        Invoke("CallFixPosition", 5);

        playerZone1 = UIManagerGamePlay.instance.playerScoreZone1.GetComponent<PlayerFBProfile>();
        playerZone2 = UIManagerGamePlay.instance.playerScoreZone2.GetComponent<PlayerFBProfile>();
        playerZone3 = UIManagerGamePlay.instance.playerScoreZone3.GetComponent<PlayerFBProfile>();
        playerZone4 = UIManagerGamePlay.instance.playerScoreZone4.GetComponent<PlayerFBProfile>();

        playerZone1.ShowCorrect.SetActive(false);
        playerZone1.ShowWrong.SetActive(false);
        playerZone1.ShowGiveup.SetActive(false);

        playerZone2.ShowCorrect.SetActive(false);
        playerZone2.ShowWrong.SetActive(false);
        playerZone2.ShowGiveup.SetActive(false);

        playerZone3.ShowCorrect.SetActive(false);
        playerZone3.ShowWrong.SetActive(false);
        playerZone3.ShowGiveup.SetActive(false);

        playerZone4.ShowCorrect.SetActive(false);
        playerZone4.ShowWrong.SetActive(false);
        playerZone4.ShowGiveup.SetActive(false);

    }

    public void CallFixPosition()
    {
        if (!isBot)
        {
            StartCoroutine(FixScorePosition());
        }
    }
    /// <summary>
    /// Each frame, checks whether the seat position is non-negative and both the ID and the name
    /// are non-null, then writes the name, profile and owning object into the matching zone once
    /// and stops.
    /// </summary>
    [Client]
    public IEnumerator FixScorePosition()
    {
        // The [Client] attribute only logs when called elsewhere, so the explicit check is what
        // ends the coroutine at once on a server or host.
        if (isServer)
            yield break;

        bool doloop = true;

        while (doloop)
        {
            // A position above 3 still passes this test and ends the loop without binding any
            // zone.
            if (playerRoom.playerPosition >= 0 && playId.playerFbID != null && playId.playerRealName != null)
            {
                if (playerRoom.playerPosition == 0)
                {
                    UIManagerGamePlay.instance.playerNameZone1.text = playId.playerRealName;
                    UIManagerGamePlay.instance.playerScoreZone1.GetComponent<PlayerFBProfile>().SetUpProfile(playId.playerFbID);
                    UIManagerGamePlay.instance.playerScoreZone1.GetComponent<PlayerFBProfile>().playerInProfile = gameObject;
                }

                if (playerRoom.playerPosition == 1)
                {
                    UIManagerGamePlay.instance.playerNameZone2.text = playId.playerRealName;
                    UIManagerGamePlay.instance.playerScoreZone2.GetComponent<PlayerFBProfile>().SetUpProfile(playId.playerFbID);
                    UIManagerGamePlay.instance.playerScoreZone2.GetComponent<PlayerFBProfile>().playerInProfile = gameObject;
                }

                if (playerRoom.playerPosition == 2)
                {
                    UIManagerGamePlay.instance.playerNameZone3.text = playId.playerRealName;
                    UIManagerGamePlay.instance.playerScoreZone3.GetComponent<PlayerFBProfile>().SetUpProfile(playId.playerFbID);
                    UIManagerGamePlay.instance.playerScoreZone3.GetComponent<PlayerFBProfile>().playerInProfile = gameObject;
                }

                if (playerRoom.playerPosition == 3)
                {
                    UIManagerGamePlay.instance.playerNameZone4.text = playId.playerRealName;
                    UIManagerGamePlay.instance.playerScoreZone4.GetComponent<PlayerFBProfile>().SetUpProfile(playId.playerFbID);
                    UIManagerGamePlay.instance.playerScoreZone4.GetComponent<PlayerFBProfile>().playerInProfile = gameObject;
                }

                doloop = false;
                yield return null;
            }
            yield return null;
        }
        yield return null;
    }

    /// <summary>
    /// Same binding as FixScorePosition but done at once, with no wait for null ID or name values;
    /// a position outside 0 to 3 changes nothing.
    /// </summary>
    public void BotFixScorePosition()
    {
        if (playerRoom.playerPosition == 0)
        {

            UIManagerGamePlay.instance.playerNameZone1.text = playId.playerRealName;
            UIManagerGamePlay.instance.playerScoreZone1.GetComponent<PlayerFBProfile>().SetUpProfile(playId.playerFbID);
            UIManagerGamePlay.instance.playerScoreZone1.GetComponent<PlayerFBProfile>().playerInProfile = gameObject;

        }

        if (playerRoom.playerPosition == 1)
        {

            UIManagerGamePlay.instance.playerNameZone2.text = playId.playerRealName;
            UIManagerGamePlay.instance.playerScoreZone2.GetComponent<PlayerFBProfile>().SetUpProfile(playId.playerFbID);
            UIManagerGamePlay.instance.playerScoreZone2.GetComponent<PlayerFBProfile>().playerInProfile = gameObject;

        }

        if (playerRoom.playerPosition == 2)
        {

            UIManagerGamePlay.instance.playerNameZone3.text = playId.playerRealName;
            UIManagerGamePlay.instance.playerScoreZone3.GetComponent<PlayerFBProfile>().SetUpProfile(playId.playerFbID);
            UIManagerGamePlay.instance.playerScoreZone3.GetComponent<PlayerFBProfile>().playerInProfile = gameObject;

        }

        if (playerRoom.playerPosition == 3)
        {

            UIManagerGamePlay.instance.playerNameZone4.text = playId.playerRealName;
            UIManagerGamePlay.instance.playerScoreZone4.GetComponent<PlayerFBProfile>().SetUpProfile(playId.playerFbID);
            UIManagerGamePlay.instance.playerScoreZone4.GetComponent<PlayerFBProfile>().playerInProfile = gameObject;

        }
    }

    /// <summary>
    /// Shows the give-up marker on this player's own zone; the cached zone fields must already be
    /// filled.
    /// </summary>
    [Client]
    public void ChangeColorPlayerGiverUP()
    {
        if (playerRoom.playerPosition == 0)
        {
            playerZone1.ShowGiveup.SetActive(true);
        }

        if (playerRoom.playerPosition == 1)
        {
            playerZone2.ShowGiveup.SetActive(true);

        }
        if (playerRoom.playerPosition == 2)
        {
            playerZone3.ShowGiveup.SetActive(true);

        }
        if (playerRoom.playerPosition == 3)
        {
            playerZone4.ShowGiveup.SetActive(true);

        }

    }

    /// <summary>
    /// Tints this player's zone image; a position outside 0 to 3, such as -1, tints zone 1.
    /// </summary>
    [Client]
    public void SetColorScore( Color _color )
    {
        // The object casts skip Unity's overloaded null check, so only a truly null reference
        // returns early, not a destroyed one.
        if ((object)UIManagerGamePlay.instance.playerScoreZone1 == null)
            return;

        if ((object)UIManagerGamePlay.instance.playerScoreZone2 == null)
            return;

        if ((object)UIManagerGamePlay.instance.playerScoreZone3 == null)
            return;

        if ((object)UIManagerGamePlay.instance.playerScoreZone4 == null)
            return;

        if (playerRoom.playerPosition == 0)
        {
            UIManagerGamePlay.instance.playerScoreZone1.GetComponent<Image>().color = _color;
        }
        else if (playerRoom.playerPosition == 1)
        {
            UIManagerGamePlay.instance.playerScoreZone2.GetComponent<Image>().color = _color;
        }
        else if (playerRoom.playerPosition == 2)
        {
            UIManagerGamePlay.instance.playerScoreZone3.GetComponent<Image>().color = _color;
        }
        else if (playerRoom.playerPosition == 3)
        {
            UIManagerGamePlay.instance.playerScoreZone4.GetComponent<Image>().color = _color;
        }
        else
        {
            UIManagerGamePlay.instance.playerScoreZone1.GetComponent<Image>().color = _color;

        }

    }

    /// <summary>
    /// Runs on the server; setting the SyncVar to 0 reaches clients through the hook, while this
    /// UpdateScoreText call returns at once because isServer is true.
    /// </summary>
    [Command]
	public void CmdResetScore()
	{
		playerScoreFloat = 0;
		UpdateScoreText ();
	}

	/// <summary>
	/// Clears the text, stored score and correct and wrong markers of all four zones, leaving
	/// give-up markers as they are; the score SyncVar itself is untouched.
	/// </summary>
	public void ResetScore(){
        UIManagerGamePlay.instance.playerScore1.text = "0";
        playerZone1.playerScoreFloat = 0;

        UIManagerGamePlay.instance.playerScore2.text = "0";
        playerZone2.playerScoreFloat = 0;

        UIManagerGamePlay.instance.playerScore3.text = "0";
        playerZone3.playerScoreFloat = 0;

        UIManagerGamePlay.instance.playerScore4.text = "0";
        playerZone4.playerScoreFloat = 0;

        playerZone1.ShowCorrect.SetActive(false);
        playerZone1.ShowWrong.SetActive(false);

        playerZone2.ShowCorrect.SetActive(false);
        playerZone2.ShowWrong.SetActive(false);

        playerZone3.ShowCorrect.SetActive(false);
        playerZone3.ShowWrong.SetActive(false);

        playerZone4.ShowCorrect.SetActive(false);
        playerZone4.ShowWrong.SetActive(false);

    }

    [Command]
	public void CmdSetPlayerScore(float _realName)
	{
		_realName = Mathf.Clamp(_realName, 0, 13); // the seconds left on a question, 13 at most
		// Each call adds 50 plus 5 points per second, so 10 seconds adds 100 and 20 seconds,
		// clamped to 13, adds 115, the most one call can add.
		playerScoreFloat = playerScoreFloat + ( _realName * 5 + 50 );
	}

	/// <summary>
	/// With a UNet hook the field is not written automatically, so the hook stores the value itself
	/// before redrawing.
	/// </summary>
	void OnScoreChanged(float newValue){
        playerScoreFloat = newValue;
        UpdateScoreText();

    }

    /// <summary>
    /// The owning client sends the value to the server; any other copy sums the same formula into
    /// the obscured total without the 13-second clamp, so 8 seconds adds 90.
    /// </summary>
    public void SetScoreFromGamePlay (ObscuredFloat _score)
	{
		if (this.isLocalPlayer)
        {
            CmdSetPlayerScore(_score);
        }else{


            playerScoreFloat = _playerScoreFloat + (_score * 5 + 50);
            _playerScoreFloat = playerScoreFloat;

        }
    }

    /// <summary>
    /// Only stores the synced rank, which GetRank polls for.
    /// </summary>
    void OnRankChanged(int newValue)
    {
        playerRank = newValue;
    }

	[Command]
	public void CmdSaveScore (int newValue)
	{
	}

    /// <summary>
    /// Truncates the score and formats it with group separators, so 1234.7 shows as 1,234 in a
    /// culture that groups with commas; the same integer goes into the zone's profile.
    /// </summary>
    public void UpdateScoreText()
    {
        if (isServer) return;

        if (playerRoom.playerPosition == 0)
        {
            UIManagerGamePlay.instance.playerScore1.text = ((int)playerScoreFloat).ToString("N0");
            UIManagerGamePlay.instance.playerScoreZone1.GetComponent<PlayerFBProfile>().playerScoreFloat = (int)playerScoreFloat;

        }
        if (playerRoom.playerPosition == 1)
        {
            UIManagerGamePlay.instance.playerScore2.text = ((int)playerScoreFloat).ToString("N0");
            UIManagerGamePlay.instance.playerScoreZone2.GetComponent<PlayerFBProfile>().playerScoreFloat = (int)playerScoreFloat;
        }
        if (playerRoom.playerPosition == 2)
        {
            UIManagerGamePlay.instance.playerScore3.text = ((int)playerScoreFloat).ToString("N0");
            UIManagerGamePlay.instance.playerScoreZone3.GetComponent<PlayerFBProfile>().playerScoreFloat = (int)playerScoreFloat;


        }
        if (playerRoom.playerPosition == 3)
        {
            UIManagerGamePlay.instance.playerScore4.text = ((int)playerScoreFloat).ToString("N0");
            UIManagerGamePlay.instance.playerScoreZone4.GetComponent<PlayerFBProfile>().playerScoreFloat = (int)playerScoreFloat;

        }

    }

    /// <summary>
    /// Checked every frame on the owning client only, and PlayerHack runs on each frame that either
    /// value is over the limit.
    /// </summary>
    public void Update()
    {
        if (isLocalPlayer)
        {


            if (playerScoreFloat > 2000)
            {
                PlayerHack();
            }
            if (_playerScoreFloat > 2000)
            {
                PlayerHack();
            }


        }
    }

    public void SetPlayerRank()
	{
        if (!isLocalPlayer) return;
    }

    /// <summary>
    /// Polls each frame until the rank arrives, adds its bonus to the obscured total and sends that
    /// total through CmdSetPlayerScore, then opens the end-of-game screen; a nonzero rank outside 1
    /// to 4 adds nothing but still ends the wait.
    /// </summary>
    IEnumerator GetRank()
    {
        bool doloop = true;

        playerBonus = 0;

        while (doloop)
        {
            if (playerRank != 0)
            {
                if (playerRank == 1)
                {
                    _playerScoreFloat += 1000;
                    playerBonus = 1000;

                    CmdSetPlayerScore( _playerScoreFloat );
                }
                else if (playerRank == 2)
                {
                    _playerScoreFloat += 500;
                    playerBonus = 500;

                    CmdSetPlayerScore(_playerScoreFloat); 
                }
                else if (playerRank == 3)
                {
                    _playerScoreFloat += 250;
                    playerBonus = 250;

                    CmdSetPlayerScore(_playerScoreFloat);
                }
                else if (playerRank == 4)
                {
                    _playerScoreFloat += 0;
                    playerBonus = 0;

                    CmdSetPlayerScore(_playerScoreFloat);
                }

                doloop = false;
                UIManagerGamePlay.instance.OpenEndGamePlay();
                SaveScoreToServer();
            }
            yield return null;
        }
        yield return null;
    }

    /// <summary>
    /// Only redraws the score text; no request is sent.
    /// </summary>
    public void SaveScoreToServer()
    {

        UpdateScoreText();

    }

    public ObscuredFloat GetMatchPlayerScore()
    {
        return matchPlayerScore;
    }

    public ObscuredFloat GetBonus()
    {
        return playerBonus;
    }


    /// <summary>
    /// Reads the score held by the UI manager rather than any field of this component.
    /// </summary>
    public float GetCurrentScore()
    {
        return UIManagerGamePlay.instance.nowPlayerSocre;
    }

    /// <summary>
    /// Shows a long-lived error popup and starts the report coroutine, which then schedules
    /// RestartGame.
    /// </summary>
    public void PlayerHack()
    {

        UIManagerGamePlay.instance.ErrorPopUp("เสียใจด้วยคุณไม่ได้ไปต่อ ตรวจพบความพยามในการแก้ไขข้อมูล", 120);
        StartCoroutine(TellServerPlayerHack());

    }

    public IEnumerator TellServerPlayerHack()
    {

        // The player's identifier from FacebookManager is sent as a query parameter in a GET
        // request.
        string url = "https://game-server.example/api.php?type=user_hack&id_facebook=" + FacebookManager.Instance.faceBookId;

        using (WWW www = new WWW(url))
        {
            yield return www;

            // The game restarts either way: after 5 seconds if the request failed, or after 10
            // seconds with a popup if it succeeded.
            if (www.error != null)
            {
                Invoke("RestartGame", 5);
            }
            else
            {
                Invoke("RestartGame", 10);
                UIManagerGamePlay.instance.ErrorPopUp("Hack detected!", 120);
            }

        }

    }

    /// <summary>
    /// Loads the scene at build index 0; RestartGame is reached only by name through Invoke.
    /// </summary>
    public void RestartGame() {

        Application.LoadLevel(0);
        Application.LoadLevel(0);
        Application.LoadLevel(0);
        Application.LoadLevel(0);
        Application.LoadLevel(0);
        Application.LoadLevel(0);
        Application.LoadLevel(0);
        Application.LoadLevel(0);

        UIManagerGamePlay.instance.ErrorPopUp("Hack detected!", 3000);

    }

    /// <summary>
    /// Posts the score, rounded to a whole number by the "0" format, with the player ID and game
    /// subject, then logs the rank and nickname of each entry in the reply's data list.
    /// </summary>
    public IEnumerator AddScore(ObscuredFloat add_ScorePlayer)
    {
        print("AddScore");
        string url = URLManager.instance.mainURL;
        WWWForm form = new WWWForm();

        form.AddField("type", "add_score");
        form.AddField("id_facebook", FacebookManager.Instance.faceBookId);
        form.AddField("score", add_ScorePlayer.ToString("0"));
        form.AddField("subject", UIManagerGamePlay.instance.jointGameType);

        using (WWW www = new WWW(url, form))
        {
            yield return www;

            if (www.error == null)
            {
                Debug.Log(" No error ");

                Dictionary<string, object> dict = Facebook.MiniJSON.Json.Deserialize(www.text) as Dictionary<string, object>;
                print(www.text);

                if (dict != null && dict.ContainsKey("data"))
                {
                    // The casts assume data is a list of objects each parsed as a dictionary, and
                    // throw if the reply has any other shape.
                    List<object> dataArray = (List<object>)dict["data"];


                    for (int i = 0; i < dataArray.Count; i++)
                    {

                        Dictionary<string, object> subDict = (Dictionary<string, object>)dataArray[i];

                        if (subDict.ContainsKey("rank"))
                        {
                            string _rank = subDict["rank"].ToString();
                            print("_rank" + _rank);
                        }

                        if (subDict.ContainsKey("nickname"))
                        {
                            string _nickname = subDict["nickname"].ToString();
                            print("_nickname" + _nickname);
                        }

                    }
                }

            }
        }
    }

    void UNetVersion() { }
}
