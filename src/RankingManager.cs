/*
 * Drives the leaderboard screen. At startup it collects the PlayerRanking slots under WorldRank,
 * then loops every frame to count down the reset timer shared through FacebookManager and shows it
 * as a single day, hour or minute figure. Button handlers start coroutines that pass the slot
 * lists to HelperClass for world or friend rankings. Friend lookups first gather the player's own
 * id plus friend ids across paged Graph API replies, and the isDoneGetFriend flag tells the
 * waiting ranking coroutines when the asynchronous callbacks are done. Sharing posts the player's
 * name, rank and score to the Facebook feed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using Facebook;
using Facebook.MiniJSON;
using Facebook.Unity;
using Tequila;

public class RankingManager:MonoBehaviour
{
	/// <summary>
	/// Set in Awake; Start reads it back to fill the world list, and other scripts can reach this
	/// component through it.
	/// </summary>
	public static RankingManager instance = null;
	private float countdownSec = 0;
	string urlFbShare = @"ixdevik/ads/icon_post_facebook.png";
	public UnityEngine.UI.Text[] countdownTime = new UnityEngine.UI.Text[0x2];
	public UnityEngine.UI.Text[] timeUnit = new UnityEngine.UI.Text[0x2];
	/// <summary>
	/// Holds the player's own id first, then friend ids in page order; it is rebuilt on every
	/// friend lookup.
	/// </summary>
	public List<string> _friendId = new List<string>();
	public List<PlayerRanking> _worldRanking = new List<PlayerRanking>();
	public List<PlayerRanking> _playerRanking = new List<PlayerRanking>();
	public List<PlayerRanking> _playerGRankingInGame = new List<PlayerRanking>();

	public GameObject WorldRank;
	public GameObject FriendRank;
	public GameObject PlayerGRankingInGame;
	public List<GameObject> RootProfile;
	public List<GameObject> RootRank;
	public List<GameObject> RootName;
	public List<GameObject> RootScore;

	public GameObject _WorldRank;
	public GameObject _RootProfile;
	public GameObject _RootRank;
	public GameObject _RootName;
	public GameObject _RootScore;

	public Sprite dddd;

	/// <summary>
	/// False while a friend lookup is in flight; set true when the last page arrives or a reply has
	/// no readable dictionary.
	/// </summary>
	public bool isDoneGetFriend { get; private set; }
	public DateTime nextUpdateWorldRanking { get; private set; }
	public DateTime nextUpdateFriendRanking { get; private set; }

	void Awake()
	{
		instance = this;
	}

	IEnumerator Start()
	{
		// Only direct children carrying a PlayerRanking join the list, in hierarchy order, which
		// fixes the slot that _worldRanking[3] refers to later.
		for (int i = 0; i < WorldRank.transform.childCount; i++)
		{
		    PlayerRanking ranking = WorldRank.transform.GetChild(i).GetComponent<PlayerRanking>();
		    if (ranking != null)
		    {
				RankingManager.instance._worldRanking.Add(ranking);
		    }
		}
		yield return null;

		urlFbShare = urlFbShare;
		// Seconds until the reset time is first requested. It only counts down while positive, so
		// a request fires once per expiry, and a countdown reaching zero rearms it to 5 seconds.
		float delay = 300;
		while (true)
		{
			countdownSec = FacebookManager.Instance.countdownSec;
			if (delay > 0) // after load room
			{
				delay -= Time.deltaTime;
				if(delay <= 0 && countdownSec <= 0) { StartCoroutine(HelperClass.GetCountdownResetTime()); }
			}
			if (countdownSec > 0) // reset time
			{
				// Decrements the value held by FacebookManager as well as the local copy, so the
				// timer keeps running for its other readers.
				countdownSec = FacebookManager.Instance.countdownSec -= Time.deltaTime;
				if (countdownSec <= 0)
				{
					FacebookManager.Instance.playerScore.text = "0";
					FacebookManager.Instance.playerRank.text = "0";
					delay = 5;
				}
				// The cast applies before the division, so seconds are truncated and then
				// integer-divided: 90000 s gives 1 day, 7200 s gives 0 days and then 2 hours, and
				// 59 s falls through to the fixed one-minute display.
				int time = (int)countdownSec / (24 * 60 * 60); // day
				if (time > 0) {
					countdownTime[0].text = time.ToString("D");
					timeUnit[0].text = "วัน";
				}
				else {
					time = (int)countdownSec / (60 * 60); // hour
					if (time > 0) {
						countdownTime[0].text = time.ToString("D");
						timeUnit[0].text = "ชม.";
					}
					else {
						time = (int)countdownSec / 60; // min
						if (time > 0) {
							countdownTime[0].text = time.ToString("D");
							timeUnit[0].text = "นาที";
						}
						else {
							countdownTime[0].text = "1";
							timeUnit[0].text = "นาที";
						}
					}
				}
			}
			else
			{
				// Clears the labels only once rather than rewriting them every frame.
				if (countdownTime[0].text != string.Empty)
				{
					countdownTime[0].text = string.Empty;
					timeUnit[0].text = string.Empty;
				}
			}

			yield return null;
		}
	}

	public void LoadGetTimeReset()
	{
		StartCoroutine(_LoadGetTimeReset());
	}

	IEnumerator _LoadGetTimeReset()
	{
		// Runs a single pass rather than a loop and works on a local copy of the countdown, so it
		// refreshes both label pairs without advancing the shared timer.
		float delay = 300;
			float countdownSec = FacebookManager.Instance.countdownSec;
			if (delay > 0) // after load room
			{
				delay -= Time.deltaTime;
				if(delay <= 0 && countdownSec <= 0) { StartCoroutine(HelperClass.GetCountdownResetTime()); }
			}
			if (countdownSec > 0) // reset time
			{
				countdownSec -= Time.deltaTime;
				if (countdownSec <= 0)
				{
					FacebookManager.Instance.playerScore.text = "0";
					FacebookManager.Instance.playerRank.text = "0";
					delay = 5;
				}
				float fValue = countdownSec;
				int iValue = (int)fValue;
				int time = iValue / (24 * 60 * 60); // day
				if (time > 0) {
					countdownTime[0].text = time.ToString("D");
					timeUnit[0].text = "วัน";
					countdownTime[1].text = time.ToString("D");
					timeUnit[1].text = "วัน";
				}
				else {
					time = iValue / (60 * 60); // hour
					if (time > 0) {
						countdownTime[0].text = time.ToString("D");
						timeUnit[0].text = "ชม.";
						countdownTime[1].text = time.ToString("D");
						timeUnit[1].text = "ชม.";
					}
					else {
						time = iValue / 60; // min
						if (time > 0) {
							countdownTime[0].text = time.ToString("D");
							timeUnit[0].text = "นาที";
							countdownTime[1].text = time.ToString("D");
							timeUnit[1].text = "นาที";
						}
						else {
							countdownTime[0].text = "1";
							timeUnit[0].text = "นาที";
							countdownTime[1].text = "1";
							timeUnit[1].text = "นาที";
						}
					}
				}
			}
			else
			{
				countdownTime[0].text = string.Empty;
				timeUnit[0].text = string.Empty;
				countdownTime[1].text = string.Empty;
				timeUnit[1].text = string.Empty;
			}

		yield return null;
	}

	public void ShowWorldRankingButton()
	{
		StartCoroutine(ShowWorldRanking());
	}

	IEnumerator ShowWorldRanking()
	{
		// Refetches when the ten-minute throttle has passed or the fourth slot still has no name,
		// which covers the first opening; the list needs at least four slots.
		if (DateTime.UtcNow >= nextUpdateWorldRanking || _worldRanking[3].playerName.text == string.Empty)
		{
			nextUpdateWorldRanking = DateTime.UtcNow.AddMinutes(10);
			yield return (StartCoroutine(HelperClass.GetWorldRanking(FacebookManager.Instance.faceBookId, _worldRanking)));
		}
		else
		{
			yield return null;
		}
	}

	public void ShowFriendRankingInGameButton()
	{
		// Resetting the throttle to now makes the check below pass, so every button press
		// refetches.
		nextUpdateFriendRanking = System.DateTime.UtcNow;
		StartCoroutine(ShowFriendRankingInGame());
	}

	IEnumerator ShowFriendRankingInGame()
	{
		if (DateTime.UtcNow >= nextUpdateFriendRanking )
		{
			nextUpdateFriendRanking = DateTime.UtcNow.AddMinutes(10);
			yield return (StartCoroutine(GetFriendId()));
			// GetFriendId finishes once the request is sent, not when replies arrive, so this
			// waits for the callbacks to raise isDoneGetFriend.
			while (!isDoneGetFriend || !Facebook.Unity.FB.IsLoggedIn) { yield return null; }
			yield return (StartCoroutine(HelperClass.GetFriendRanking(_friendId, _playerGRankingInGame)));
		}
		else 
		{
			yield return null;
		}
	}

		public void ShowFriendRankingButton()
		{
			StartCoroutine(ShowFriendRanking());
		}

		IEnumerator ShowFriendRanking()
		{
			yield return (StartCoroutine(GetFriendId()));
			while (!isDoneGetFriend || !Facebook.Unity.FB.IsLoggedIn) { yield return null; }
			yield return (StartCoroutine(HelperClass.GetFriendRanking(_friendId, _playerRanking)));
		}

	IEnumerator GetFriendId()
	{
		while (!Facebook.Unity.FB.IsLoggedIn) { yield return null; }

		// The own id goes first so the player is ranked among friends, and the flag is lowered
		// before the request so waiters cannot read a stale true.
		_friendId.Clear();
		_friendId.Add(FacebookManager.Instance.faceBookId);
		isDoneGetFriend = false;
		Facebook.Unity.FB.API("me/friends", Facebook.Unity.HttpMethod.GET, GetFriendCallBack);
	}

	void GetFriendCallBack(Facebook.Unity.IResult iresult)
	{
		var dict = iresult.ResultDictionary;
	    if (dict != null)
      {
			// An error reply has no "data" key and ends the list with the ids gathered so far.
			List<object> contacts = dict.ContainsKey("data") ? dict["data"] as List<object> : null;
			if (contacts != null) 
			{
				for (int i = 0; i < contacts.Count; i++)
				{
					var entry = contacts[i] as Dictionary<string, object>;
					if (entry != null)
					{
						_friendId.Add(entry["id"].ToString());
					}
				}
			}
			// A next link continues the list on another coroutine and leaves the flag false until
			// the final page.
			if (dict.ContainsKey("paging"))
			{
	       var paging = dict["paging"] as Dictionary<string, object>;
	       if (paging != null)
	       {
	       	if (paging.ContainsKey("next")) { StartCoroutine(GetPagingFriendId(paging["next"].ToString())); }
						else { isDoneGetFriend = true; }
	       }
			}
			else { isDoneGetFriend = true; }
			}
	    else { print("dict is null"); isDoneGetFriend = true; }
	}

	IEnumerator GetPagingFriendId(string url)
	{
		if (string.IsNullOrEmpty(url)) { isDoneGetFriend = true; yield break; }

		// The using block disposes the request once the page is read or an error ends the
		// coroutine.
		using (WWW www = new WWW(url))
    {
			while (!www.isDone) { yield return null; }

	    if (www.error != null) { print(www.error); isDoneGetFriend = true; yield break; }
			var dict = Json.Deserialize(www.text) as Dictionary<string, object>;
	    if (dict != null)      
	    {
			   List<object> data = dict["data"] as List<object>;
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
		       	// Each page starts the fetch for the next one, so pages arrive one after another
		       	// and only the last sets the flag.
		       	if (paging.ContainsKey("next")) { StartCoroutine(GetPagingFriendId(paging["next"].ToString())); }
						else { isDoneGetFriend = true; }
		       }
			   }
			   else { isDoneGetFriend = true; }
	    }
	    else { print("dict is null"); isDoneGetFriend = true; }
		}
	}

	public void ShareWithFriends()
	{
		if (FB.IsLoggedIn)
		{
			// The caption joins the displayed name, rank and score texts, and the picture is the
			// share image path appended to URLManager's base image URL.
			FB.FeedShare(string.Empty, new Uri("https://quiz-mobile.example"),
				FacebookManager.Instance.playerName.text + " อันดับ " + FacebookManager.Instance.playerRank.text + " ได้ " + FacebookManager.Instance.playerScore.text + " คะแนน",
				"QUIZSTUDIO", string.Empty, new Uri(URLManager.instance.imageURL + urlFbShare), string.Empty, ShareCallback);
		}
		else {FacebookManager.Instance.FBloginScore();}
	}
    

	private void ShareCallback(IShareResult result) 
	{
		// A cancelled share is logged through this error branch too.
		if(result.Cancelled || !String.IsNullOrEmpty(result.Error))
		{
			Debug.Log("ShareLink Error: "+result.Error);
		} 
		else if(!String.IsNullOrEmpty(result.PostId)) 
		{
			Debug.Log(result.PostId);
		} 
		else 
		{ Debug.Log("ShareLink success!");}
	}
}
