/*
 * Drives one game's topic panel: title, wrapped descriptions, cached icon image, the player's
 * score and rank, and a list of top players. SetupIconData fills it from a GetGameIcon entry. Each
 * time the panel is enabled, GetTopRanking refreshes it, using two timestamps to choose between a
 * full ranking request (at most every ten minutes) and a score-only request (at most every five).
 * Replies write the score and rank into Texts and push the score to UIManagerGamePlay, and
 * CheckSocreFormat then adds group separators to any plain integer text.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.IO;
using Facebook.MiniJSON;
using Facebook.Unity;


public class GetTopic : MonoBehaviour
{

	/// <summary>
	/// Matched by GetGameIcon against topic ids to find this panel.
	/// </summary>
	public string gameID;

	/// <summary>
	/// Top-player slots filled in order from the ranking reply; the reply must not carry more
	/// id_facebook entries than there are slots.
	/// </summary>
	public List<TopPlayerProfile> profile = new List<TopPlayerProfile> ();
	public Text playerScoreText;
	public string currentJointGameType;
	public Text showRank;
	public string playerRank;

	/// <summary>
	/// Score kept as text so it can be pushed to UIManagerGamePlay when the panel opens.
	/// </summary>
	public string playerScore = "0";

	public Text topicname1;
	public Text topicname2;
	public Text detail;
	public Text detail2;

	public Image imageTexture;

	private string dataPath;
	private string imageUrl;

	private string currentTopicName;

	/// <summary>
	/// Earliest times for the next ranking and score-only requests; both start at now, so the first
	/// enable loads the ranking.
	/// </summary>
	public System.DateTime nextUpdate1 { get; private set; }
	public System.DateTime nextUpdate2 { get; private set; }

	public GameObject profileTop;
	public GameObject facebookLogin;

	public void Awake ()
	{
		playerScore = "0";
		nextUpdate1 = DateTime.UtcNow;
		nextUpdate2 = DateTime.UtcNow;
	}

	/// <summary>
	/// Refreshes the data and swaps the profile area for a login prompt when no Facebook session is
	/// active.
	/// </summary>
	void OnEnable ()
	{
		GetTopRanking ();

		if (FB.IsLoggedIn) {
			profileTop.SetActive (true);
			facebookLogin.SetActive (false);
		} else {
			profileTop.SetActive (false);
			facebookLogin.SetActive (true);
		}
	}

	public void SetupIconData (string id, string name, string _detail, string _detail2, string _imageURL, string _data)
	{

		currentTopicName = name;
		dataPath = _data;
		gameID = id;
		topicname1.text = name;
		topicname2.text = name;
		imageUrl = _imageURL;
		setPicture (imageUrl);

		// Width passed to HelperClass.ProcessText for wrapping; the overflow flags it returns are
		// not used.
		int wordPurLine = 600;
		bool isOverLine;

		detail.text = HelperClass.ProcessText (detail, _detail, wordPurLine, out isOverLine);

		// The second description is optional and is left as it was when empty.
		if (!string.IsNullOrEmpty (_detail2)) {

			bool isOverLine2;
			detail2.text = HelperClass.ProcessText (detail2, _detail2, wordPurLine, out isOverLine2);
		}

	}

	public void AddScoreFormGamePlay (string _addScore)
	{
		if (string.IsNullOrEmpty (_addScore))
			return;

		// Parsed as a float and then truncated, so 1234.7 becomes 1234 and is shown with group
		// separators by N0; text that is not a number makes float.Parse throw.
		int addScore = (int)float.Parse (_addScore);

		playerScoreText.text = addScore.ToString ("N0");
		playerScore = addScore.ToString ();
		UIManagerGamePlay.instance.SetPlayerScoreInTopic (playerScore);
	}


	public void OnClick ()
	{
	}

	public void GetTopRanking ()
	{

		// Reloads the cached image; SetupIconData must have run first, since Path.Combine throws
		// when dataPath or imageUrl is null.
		setPicture (imageUrl);

		UIManagerGamePlay.instance.currentTopicName = currentTopicName;
		
		// At most one request starts per call: the ranking when its gate is open, otherwise the
		// score. Example: enabling at 0, 3, 6 and 10 minutes gives a ranking, a score request,
		// nothing, then a ranking.
		if (nextUpdate1 <= DateTime.UtcNow) {
			StartCoroutine (LoadTopRanking (gameID));
			nextUpdate1 = DateTime.UtcNow.AddMinutes (10);
		}
		else if(nextUpdate2 <= DateTime.UtcNow){
			StartCoroutine (LoadMyScore (gameID));
			nextUpdate2 = DateTime.UtcNow.AddMinutes (5);
		}

		// The held score is pushed at once, before any reply arrives.
		if (FB.IsLoggedIn) {
			
			UIManagerGamePlay.instance.SetPlayerScoreInTopic (playerScore);
			
		}
		
		CheckSocreFormat ();
	}

	/// <summary>
	/// Rewrites the score and rank Texts only when they parse as whole numbers; text that already
	/// has separators, or is "-", stays as it is.
	/// </summary>
	private void CheckSocreFormat(){
		string s = playerScoreText.text;
		bool parsed = false;
		int n;
		parsed = int.TryParse(s, out n);
		if (parsed) {
			playerScoreText.text = n.ToString("N0");
		}
		
		string s2 = showRank.text;
		bool parsed2 = false;
		int n2;
		parsed2 = int.TryParse(s2, out n2);
		if (parsed2) {
			showRank.text = n2.ToString("N0");
		}
	}

	public IEnumerator LoadTopRanking (string _gameID)
	{
		if (FB.IsLoggedIn == true) {
			string url = URLManager.instance.mainURL;
			WWWForm form = new WWWForm ();
			
			form.AddField ("type", "get_topsubject");
			form.AddField ("id_facebook", FacebookManager.Instance.faceBookId);
			form.AddField ("subject", _gameID);
			
			using (WWW www = new WWW (url, form)) {
				yield return www;
				if (www.error != null) {

					GoogleAnalyticsV4.instance.LogEvent("Error", "loading Ranking", www.error, 1);



				} else {
					var dict = Json.Deserialize (www.text) as Dictionary<string, object>;

					if (dict != null && dict.ContainsKey ("data")) {

						List<object> dataArray = ((List<object>)dict ["data"]);
						
						
						int countname = 0;
					
						// Each element may carry a profile id, a score, a nickname and a rank; ids
						// fill profile slots in order, and each id starts that slot's own profile
						// load.
						for (int i = 0; i < dataArray.Count; i++) {

							var subDict = (Dictionary<string, object>)dataArray [i];
							
							if (subDict.ContainsKey ("id_facebook")) {

								profile [countname].fbId = subDict ["id_facebook"].ToString ();
								StartCoroutine (profile [countname].SetUpProfileByFbId ());

								countname++;
							}
							
							if (subDict.ContainsKey ("score") && subDict.ContainsKey ("score")) {
								
								playerScore = subDict ["score"].ToString ();

								if (!string.IsNullOrEmpty (playerScore)) {
									playerScoreText.text = playerScore.ToString ();
									UIManagerGamePlay.instance.SetPlayerScoreInTopic (playerScore);
								} else {
									playerScoreText.text = "0";
									UIManagerGamePlay.instance.playerScoreFloatinSubject = 0;
								}
							}
							
							if (subDict.ContainsKey ("nickname") && subDict.ContainsKey ("id_facebook")) {
								// The nickname goes to the slot this entry's id_facebook just took.
								profile [countname - 1].playerNickName.text = subDict ["nickname"].ToString ();
							}
							
							// A rank that parses to 0 is shown as "-", and so is an empty rank.
							if (subDict.ContainsKey ("rank")) {
								playerRank = subDict ["rank"].ToString ();

								if (!string.IsNullOrEmpty (playerRank)) {
									if(HelperClass.IntParseFast(playerRank) == 0){
										playerRank = "-";
									}
									showRank.text = playerRank;


								} else {
									showRank.text = "-";
									
								}
							}
							
							if (subDict.ContainsKey ("score")) {
								playerScore = subDict ["score"].ToString ();

								if (!string.IsNullOrEmpty (playerScore)) {
									playerScoreText.text = playerScore;
								
									
								} else {
									playerScoreText.text = "0";
								}
							}
						 // Formatting runs after each element is applied.
						 CheckSocreFormat();
						}
						
					} else {
						Debug.Log ("Null");
					}
				} 
			}
		} else {
			// Without a login, score and rank show "-" and no request is made.
			playerScoreText.text = "-";
			showRank.text = "-";
		}
	}

	public IEnumerator LoadMyScore (string _gameID)
	{
		if (FB.IsLoggedIn == true) {

			string url = URLManager.instance.mainURL;
			WWWForm form = new WWWForm ();
			
			form.AddField ("type", "my_score");
			form.AddField ("id_facebook", FacebookManager.Instance.faceBookId);
			form.AddField ("subject", _gameID);

			
			using (WWW www = new WWW (url, form)) {
				yield return www;
				if (www.error != null) {
					GoogleAnalyticsV4.instance.LogEvent("Error", "LoadMyScore", www.error, 1);		
					yield return null;
				} else {
					var dict = Json.Deserialize (www.text) as Dictionary<string, object>;
					
				// Each element with a score overwrites the one before, so the last is the one
				// shown and pushed.
				if (dict != null && dict.ContainsKey ("data")) {
						List<object> dataArray = ((List<object>)dict ["data"]);
						
						for (int i = 0; i < dataArray.Count; i++) {
							var subDict = (Dictionary<string, object>)dataArray [i];
							
							if (subDict.ContainsKey ("score")) {

								playerScore = subDict ["score"].ToString ();

								UIManagerGamePlay.instance.SetPlayerScoreInTopic (playerScore);

								if (string.IsNullOrEmpty (playerScore)) {
									playerScoreText.text = "0";
								} else {
									playerScoreText.text = playerScore;
								}
								
							}
							
						}

						CheckSocreFormat();
					}
                   
				} 
				
			}
		} else {
			playerScoreText.text = "-";
		}
	}

	/// <summary>
	/// Loads the image file from the data folder into a new sprite when the file exists, otherwise
	/// keeps the current sprite; LoadImage replaces the 64x64 placeholder size with the image's own
	/// size.
	/// </summary>
	public void setPicture (string picturePathAndName)
	{
		if(File.Exists(Path.Combine(dataPath, picturePathAndName))){
			
			byte[] bytes = File.ReadAllBytes( Path.Combine(dataPath, picturePathAndName));
			Texture2D t= new Texture2D(64,64, TextureFormat.ARGB32, false);
			t.LoadImage(bytes);
			Sprite sprite = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f));
			imageTexture.sprite = sprite;
			
		}
	}

}
