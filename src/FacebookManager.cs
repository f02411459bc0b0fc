/*
 * Connects the game to Facebook through the Facebook Unity SDK. It initializes the SDK, handles
 * Facebook, guest and logout flows, loads the player's profile and picture, shares a score to the
 * feed and builds a friend ranking. Most login paths end in DealWithFBMenus, which picks the menu
 * UIManagerGamePlay shows and, when logged in, requests the profile. The profile's callback fills
 * the name fields, starts the picture download and clears isWaitFB. The friend ranking is a
 * coroutine chain: GetFriendId seeds _friendId, the paging callbacks append ids until
 * isDoneGetFriend is raised, and ShowFriendRanking hands the list to HelperClass.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.Networking;
using Facebook.MiniJSON;

/// <summary>
/// Awake stores the most recently awakened component in Instance, which DealWithFBMenus itself uses
/// to reach GuestLogin.
/// </summary>
public class FacebookManager : MonoBehaviour
{
    [Header("FaceBook Data")]
    public string faceBookId;

    public string faceBookName;
    public string faceBookFirstName;

    /// <summary>
    /// Nickname forwarded to the networked player. FixedUpdate refills it whenever it is empty, and
    /// SetUpNewPlayerNickName forwards a new value only when it differs from this one.
    /// </summary>
    public string faceBookPlayerNickName;

    [Header("Guest Data")]
    public string guestName;

    /// <summary>
    /// Fallback nickname that FixedUpdate applies whenever faceBookPlayerNickName is empty.
    /// </summary>
    public string guestNickName = "มือใหม่";
    [Header("Text FaceBook")]
    public Text playerName;

    public Text playerScore;
    public Text playerID;

    public Text playerRank;

    public Text playerNickName;
    public Image playerImage;

    public string playerNickNameStr;
    public Sprite defaultProfilePic;

    public Text scoreTest;

    public int fbScore;

    public GetNickNameOneTime getNickName;

    /// <summary>
    /// Set in Awake, so a second instance replaces the first.
    /// </summary>
    public static FacebookManager Instance { get; private set; }

    public float countdownSec { get; set; }

    [Header("Friend List")]
    public List<string> _friendId = new List<string>();

    /// <summary>
    /// Ranking rows found among the FriendRank children. Awake clears the list, and StartFB only
    /// appends, so each StartFB call adds the rows again.
    /// </summary>
    public List<PlayerRanking> _playerRanking = new List<PlayerRanking>();
    public bool isGuest { get; set; }
    /// <summary>
    /// True after SDK init finds no session. GetInfoCallback, GuestLogin and a logged-out
    /// CheckFacebookLogin set it back to false.
    /// </summary>
    public bool isWaitFB { get; set; }
    /// <summary>
    /// Lowered by GetFriendId and raised when a page has no next link, a request fails or a result
    /// is empty. ShowFriendRanking polls it.
    /// </summary>
    public bool isDoneGetFriend { get; private set; }
    /// <summary>
    /// Earliest UTC time at which GetShowFriendRanking fetches friends again. Awake sets it one
    /// second ahead, and logout resets it to now.
    /// </summary>
    public System.DateTime nextFriendsListTime { get; private set; }

    [Header("Temp String")]
    public string playerCurrentScore;

    public Text playerPointScore;

    public Text topicPlayer;

    public GameObject FriendRank;
    public CheckFacebookLogin checkFacebookLogin;
    public CountChildActive countChildActive;

    void Awake()
    {
        Instance = this;

        _friendId.Clear();
        _playerRanking.Clear();

        this.nextFriendsListTime = System.DateTime.UtcNow.AddSeconds(1d);
    }

    public void SetUpNewPlayerNickName(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return;
        }

        // The command is sent only when a local networked player exists and the name actually
        // changed. Otherwise the name is stored locally only, so setting the same name twice sends
        // it once.
        if (UIManagerGamePlay.instance.localPlayerObject != null && faceBookPlayerNickName != str)
        {
            UIManagerGamePlay.instance.localPlayerObject.GetComponent<PlayerID>().CallCmdGetPlayerNickName(str);
        }
        faceBookPlayerNickName = str;
    }

    public void StartFB()
    {
        // SetInit runs when the SDK reports it is ready and routes to DealWithFBMenus. OnHideUnity
        // pauses the game while a Facebook view covers it.
        FB.Init(SetInit, OnHideUnity);

        // Only children carrying a PlayerRanking are kept, in hierarchy order.
        for (int i = 0; i < FriendRank.transform.childCount; i++)
        {
            PlayerRanking pr = FriendRank.transform.GetChild(i).GetComponent<PlayerRanking>();
            if (pr != null)
            {
                _playerRanking.Add(pr);
            }
        }
    }

    private void SetInit()
    {
        // isWaitFB ends up true only when init finishes without an active session.
        if (FB.IsLoggedIn)
        {
            isWaitFB = false;
        }
        else
        {
            isWaitFB = true;
        }

        DealWithFBMenus(FB.IsLoggedIn);
    }

    private void OnHideUnity(bool isGameShown)
    {
        // A time scale of 0 freezes time-scaled updates while the game is hidden, and 1 restores
        // normal speed.
        if (!isGameShown)
        {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
    }

    public void DeepLinkCallback(IAppLinkResult result)
    {
        Debug.Log("app url = " + result.Url);
    }

    public void InviteFriend()
    {
        FacebookDelegate<IAppInviteResult> callback = this.HandleResult;
        FB.Mobile.AppInvite(new System.Uri("https://fb.me/APP_LINK_ID"), null, callback);
    }

    protected void HandleResult(IResult result)
    {
    }

    public void FBlogin()
    {
        if (!FB.IsLoggedIn)
        {
            // All three login entry points request these same four read permissions and differ
            // only in their callback.
            var perms = new List<string>()
            {
                "public_profile",
                "email",
                "user_friends",
                "user_games_activity"
            };
            FB.LogInWithReadPermissions(perms, AuthCallBack);
        }
    }

    private void AuthCallBack(IResult result)
    {
        // The login buttons are shown again before the error check, so they return on failure as
        // well as on success.
        UIManagerGamePlay.instance.loginButtons.SetActive(true);
        if (result.Error != null)
        {
            Debug.Log(result.Error);
            UIManagerGamePlay.instance.ErrorPopUp(result.Error, 10);
        }
        else
        {
            if (FB.IsLoggedIn)
            {
                // A guest who logs in with Facebook has the stored name cleared and the
                // guest-to-Facebook coroutine started. The guest flag is then dropped, so
                // DealWithFBMenus treats them as a Facebook player.
                if (this.isGuest)
                {
                    faceBookName = string.Empty;
                    StartCoroutine(UIManagerGamePlay.instance.GetGuestLogInFacebook());
                    this.isGuest = false;
                }
            }
            else
            {
                Debug.Log("FB is not logged in");
            }

            DealWithFBMenus(FB.IsLoggedIn);
        }
    }

    private void DealWithFBMenus(bool isLoggedIn)
    {
        UIManagerGamePlay.instance.loginButtons.SetActive(true);

        // When the splash screen's brokenarrow flag is set, Facebook state is ignored and the
        // player becomes "Guest". The analytics calls below are skipped in that case.
        if (Splashscreen.Instance.brokenarrow)
        {
            FacebookManager.Instance.GuestLogin("Guest");
            return;
        }

        // The profile request asks for id, names and a picture 128 pixels high. The home menu
        // opens at once, and GetInfoCallback fills the fields later. A logged-out guest gets
        // neither branch, only the login event.
        if (isLoggedIn)
        {
            FB.API("me?fields=id,first_name,name,picture.height(128)", Facebook.Unity.HttpMethod.GET, this.GetInfoCallback);
            UIManagerGamePlay.instance.MainMenuStartHome();
            UIManagerGamePlay.instance.GuestLoginToFbPanel.SetActive(false);

            GoogleAnalyticsV4.instance.LogScreen("Menu Scene");
        }
        else if (!isGuest)
        {
            UIManagerGamePlay.instance.OpenLogInPanel();
            GoogleAnalyticsV4.instance.LogScreen("Menu Scene");
        }
        // Logged on every path past the brokenarrow check, including logged-out ones.
        GoogleAnalyticsV4.instance.LogEvent("Login", "Facebook", "Facebook", 1);
    }

    public void ReConnectManager()
    {
        // With a session, the cached name is restored. Without one, LoginNow opens home and
        // re-runs the login check. Both branches hide the reconnect panel.
        if (FB.IsLoggedIn)
        {
            playerName.text = faceBookName;

            UIManagerGamePlay.instance.MainMenuStartHome();
            UIManagerGamePlay.instance.reConnect.SetActive(false);
        }
        else
        {
            LoginNow();
            UIManagerGamePlay.instance.reConnect.SetActive(false);
        }
    }

    public void FBloginScore()
    {
        if (!FB.IsLoggedIn)
        {
            var perms = new List<string>()
            {
                "public_profile",
                "email",
                "user_friends",
                "user_games_activity"
            };
            FB.LogInWithReadPermissions(perms, AuthCallBackScore);
        }
    }

    public void FBloginRanking()
    {
        if (!FB.IsLoggedIn)
        {
            var perms = new List<string>()
            {
                "public_profile",
                "email",
                "user_friends",
                "user_games_activity"
            };
            FB.LogInWithReadPermissions(perms, AuthCallBacRacking);
        }
    }

    /// <summary>
    /// Only the profile is refetched on success, with no menu change. The login check runs even
    /// after an error.
    /// </summary>
    private void AuthCallBacRacking(IResult result)
    {
        if (result.Error != null)
        {
            Debug.Log(result.Error);
        }
        else
        {
            if (FB.IsLoggedIn)
            {
                Debug.Log("FB is logged in");
            }
            else
            {
                Debug.Log("FB is not logged in");
            }

            DealWithFBMenusScore(FB.IsLoggedIn);
        }
        checkFacebookLogin.CheckFbLogint();
    }

    /// <summary>
    /// Unlike AuthCallBack, this leaves the login buttons and guest state alone, then applies the
    /// full menu handling.
    /// </summary>
    private void AuthCallBackScore(IResult result)
    {
        if (result.Error != null)
        {
            Debug.Log(result.Error);
        }
        else
        {
            if (FB.IsLoggedIn)
            {
                Debug.Log("FB is logged in");
            }
            else
            {
                Debug.Log("FB is not logged in");
            }

            DealWithFBMenus(FB.IsLoggedIn);
        }
    }

    private void DealWithFBMenusScore(bool isLoggedIn)
    {
        if (isLoggedIn)
        {
            FB.API("me?fields=id,first_name,name,picture.height(128)", Facebook.Unity.HttpMethod.GET, this.GetInfoCallback);
        }
    }

    public void CheckFacebookLogin()
    {
        if (FB.IsLoggedIn)
        {
            // isWaitFB is left unchanged here until GetInfoCallback clears it.
            FB.API("me?fields=id,first_name,name,picture.height(128)", Facebook.Unity.HttpMethod.GET, this.GetInfoCallback);
        }
        else
        {
            isWaitFB = false;
        }
    }

    private void DisplayProfilePic(IGraphResult result)
    {
        if (result.Texture != null)
        {
            // The sprite covers the whole texture, with its pivot at the centre.
            playerImage.sprite = Sprite.Create(result.Texture, new Rect(0, 0, result.Texture.width, result.Texture.height), new Vector2(0.5f, 0.5f));
        }
    }

    #region Login & Logout

    public void LoginNow()
    {
        UIManagerGamePlay.instance.MainMenuStartHome();
        checkFacebookLogin.CheckFbLogint();
    }

    public void FBLogOut()
    {
        // State is reset only when a session exists, but the login check runs either way.
        if (FB.IsLoggedIn)
        {
            FB.LogOut();

            UIManagerGamePlay.instance.LogOut();
            this.isGuest = false;
            faceBookId = string.Empty;
            UIManagerGamePlay.instance.OpenLogInPanel();

            // Resetting to now lets the next GetShowFriendRanking fetch at once instead of reusing
            // the list gathered for the logged-out account.
            nextFriendsListTime = System.DateTime.UtcNow;
        }
        checkFacebookLogin.CheckFbLogint();
    }

    public void GuestLogin(string _guestName)
    {
        isWaitFB = false;
        this.isGuest = true;
        this.guestName = _guestName;
        playerName.text = "Log in with Facebook";
        playerNickName.text = string.Empty;
        // The nickname is assigned directly rather than through SetUpNewPlayerNickName, so no
        // network command is sent here.
        faceBookPlayerNickName = "มือใหม่";
        playerImage.sprite = defaultProfilePic;
        LoginNow();
        GoogleAnalyticsV4.instance.LogEvent("Login", "Guest", "Guest", 1);
        checkFacebookLogin.CheckFbLogint();
    }

    #endregion Login & Logout

    #region Get/Download Player Data

    private void GetInfoCallback(IResult iresult)
    {
        IDictionary<string, object> result = iresult.ResultDictionary;
        if (result != null)
        {
            // A missing id, name or first_name key makes the indexer throw KeyNotFoundException
            // before isWaitFB is cleared.
            faceBookId = result["id"].ToString();

            faceBookName = result["name"].ToString();
            faceBookFirstName = result["first_name"].ToString();
            playerName.text = faceBookName;
            getNickName.GetNickName();
            // The picture URL sits at picture.data.url. If either level is missing, the download
            // is skipped and the current sprite stays.
            var picture = result["picture"] as Dictionary<string, object>;
            if (picture != null)
            {
                var data = picture["data"] as Dictionary<string, object>;
                if (data != null)
                {
                    StartCoroutine(DownloadPlayerImage(data["url"].ToString()));
                }
            }
        }
        isWaitFB = false;
    }

    /// <summary>
    /// Polls the request each frame. On error it logs and keeps the current sprite, and the using
    /// block disposes the request after the sprite is built.
    /// </summary>
    private IEnumerator DownloadPlayerImage(string url)
    {
        if (string.IsNullOrEmpty(url))
        {
            yield break;
        }

        using (WWW www = new WWW(url))
        {
            while (!www.isDone)
            {
                yield return null;
            }

            if (www.error != null)
            {
                print(www.error);
                yield break;
            }
            Texture2D texture = www.texture;
            playerImage.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }
    }

    #endregion Get/Download Player Data

    #region Wait until

    /// <summary>
    /// Polls each frame until the session ends, then calls CheckFacebookLogin, which clears
    /// isWaitFB.
    /// </summary>
    private IEnumerator WaitLogout()
    {
        while (true)
        {
            if (!FB.IsLoggedIn)
            {
                break;
            }
            yield return null;
        }
        CheckFacebookLogin();
    }

    #endregion Wait until

    #region Show Friends And Share

    public void ShareWithFriends()
    {
        if (FB.IsLoggedIn)
        {
           	// The caption joins the player name, topic text and score text. The image URL is
           	// URLManager's imageURL plus jointGameType plus ".png", so type 3 gives imageURL +
           	// "3.png".
           	FB.FeedShare(
				string.Empty,
				new System.Uri("https://quiz-mobile.example"),
				playerName.text.ToString() + " แข่งแฟนพันธุ์แท้ " + topicPlayer.text.ToString() + " ได้ " + playerPointScore.text.ToString() + " คะแนน",
							 "QUIZSTUDIO",
							 " มาดูกันว่า คุณจะเป็นสุดยอดแฟนพันธุ์แท้ของหมวดที่คุณชื่นชอบได้หรือไม่",
				new System.Uri(URLManager.instance.imageURL + UIManagerGamePlay.instance.jointGameType + ".png"),
				string.Empty,
				ShareCallback
            );
        }
        else
        {
            // Without a session this starts the ranking login, and the share is not retried
            // afterwards.
            FBloginRanking();
        }
    }

    public void GetShowFriendRanking()
    {
        // Friends are fetched at most once every 10 minutes. For example, a fetch at minute 0
        // allows the next from minute 10; opening earlier only shows the existing rows and hides
        // the waiting panel.
        if (System.DateTime.UtcNow >= this.nextFriendsListTime)
        {
            StartCoroutine(ShowFriendRanking());
            UIManagerGamePlay.instance.OpenFriendsList();

            this.nextFriendsListTime = System.DateTime.UtcNow.AddMinutes(10);
        }
        else
        {
            UIManagerGamePlay.instance.OpenFriendsList();
            UIManagerGamePlay.instance.HidenWaitingPanel();
        }
    }

    private void ShareCallback(IShareResult result)
    {
        if (result.Cancelled || !String.IsNullOrEmpty(result.Error))
        {
            Debug.Log("ShareLink Error: " + result.Error);
        }
        else if (!String.IsNullOrEmpty(result.PostId))
        {
            // Print post identifier of the shared content
            Debug.Log(result.PostId);
        }
        else
        {
            // Share succeeded without postID
            Debug.Log("ShareLink success!");
        }
    }

    private IEnumerator ShowFriendRanking()
    {
        // GetFriendId returns right after issuing its request, so this loop waits for paging to
        // finish, and it also stalls while logged out.
        yield return StartCoroutine(GetFriendId());

        while (!isDoneGetFriend || !FB.IsLoggedIn)
        {
            yield return null;
        }

        // Removes the own id seeded at index 0, so only friends are ranked.
        for (int i = 0; i < _friendId.Count; i++)
        {
            if (_friendId[i] == faceBookId)
            {
                _friendId.Remove(faceBookId);
                break;
            }
        }

        // After HelperClass fills the rows, countChildActive resizes the list and the waiting
        // panel is hidden.
        yield return StartCoroutine(HelperClass.GetFriendRanking(_friendId, _playerRanking));
        countChildActive.SetSetSize();
        UIManagerGamePlay.instance.HidenWaitingPanel();
    }

    /// <summary>
    /// Waits for a login, then clears the list and starts it with the player's own id. It also
    /// lowers isDoneGetFriend, which only the paging callbacks raise again.
    /// </summary>
    private IEnumerator GetFriendId()
    {
        while (!FB.IsLoggedIn)
        {
            yield return null;
        }

        _friendId.Clear();
        _friendId.Add(faceBookId);

        isDoneGetFriend = false;
        FB.API("me/friends", Facebook.Unity.HttpMethod.GET, this.GetFriendCallBack);
    }

    private void GetFriendCallBack(IResult iresult)
    {
        IDictionary<string, object> result = iresult.ResultDictionary;
        if (result != null)
        {
            // Each page's "data" array holds friend objects, and their ids are appended. Entries
            // that are not objects are skipped.
            var data = result.ContainsKey("data") ? result["data"] as List<object> : null;
            if (data != null)
            {
                for (int i = 0; i < data.Count; i++)
                {
                    var friend = data[i] as Dictionary<string, object>;
                    if (friend != null)
                    {
                        _friendId.Add(friend["id"].ToString());
                    }
                }
            }
            // A "next" link chains a coroutine for the following page. The done flag is raised on
            // the last page, when paging is absent, or when the result is null.
            if (result.ContainsKey("paging"))
            {
                var paging = result["paging"] as Dictionary<string, object>;
                if (paging != null)
                {
                    if (paging.ContainsKey("next"))
                    {
                        StartCoroutine(GetPagingFriendId(paging["next"].ToString()));
                    }
                    else
                    {
                        isDoneGetFriend = true;
                    }
                }
            }
            else
            {
                isDoneGetFriend = true;
            }
        }
        else
        {
            print("dict is null");
            isDoneGetFriend = true;
        }
    }

    /// <summary>
    /// Fetches the full next-page URL with WWW and parses it with MiniJSON. Each further page
    /// starts a new coroutine, so pages append to _friendId in order.
    /// </summary>
    private IEnumerator GetPagingFriendId(string url)
    {
        if (string.IsNullOrEmpty(url))
        {
            isDoneGetFriend = true;
            yield break;
        }
        using (WWW www = new WWW(url))
        {
            while (!www.isDone)
            {
                yield return null;
            }

            if (www.error != null)
            {
                print(www.error);
                isDoneGetFriend = true;
                yield break;
            }

            // Same parsing as GetFriendCallBack, except that "data" is indexed without a
            // ContainsKey check.
            var dict = Json.Deserialize(www.text) as Dictionary<string, object>;
            if (dict != null)
            {
                var data = dict["data"] as List<object>;
                if (data != null)
                {
                    for (int i = 0; i < data.Count; i++)
                    {
                        var friend = data[i] as Dictionary<string, object>;
                        if (friend != null)
                        {
                            _friendId.Add(friend["id"].ToString());
                        }
                    }
                }
                if (dict.ContainsKey("paging"))
                {
                    var paging = dict["paging"] as Dictionary<string, object>;
                    if (paging != null)
                    {
                        if (paging.ContainsKey("next"))
                        {
                            StartCoroutine(GetPagingFriendId(paging["next"].ToString()));
                        }
                        else
                        {
                            isDoneGetFriend = true;
                        }
                    }
                }
                else
                {
                    isDoneGetFriend = true;
                }
            }
            else
            {
                isDoneGetFriend = true;
            }
        }
    }

    #endregion Show Friends And Share

    /// <summary>
    /// Runs every physics step. When the nickname is empty, it first writes a placeholder so that
    /// SetUpNewPlayerNickName sees a change from guestNickName and forwards it to any local
    /// networked player.
    /// </summary>
    public void FixedUpdate()
    {
        if (string.IsNullOrEmpty(faceBookPlayerNickName))
        {
            faceBookPlayerNickName = "guestNickName";
            SetUpNewPlayerNickName(guestNickName);
        }
    }
}
