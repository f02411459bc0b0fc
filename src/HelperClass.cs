using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Facebook.MiniJSON;

/// <summary>
/// Shared helpers: text preparation for the UI, a digit parse, and the ranking requests that
/// fill PlayerRanking rows.
/// </summary>
public static class HelperClass {

	/// <summary>
	/// Breaks _str at spaces so that no line is longer than the limit; isOverLine tells whether a
	/// break was needed. Line breaks already in the text are kept.
	/// </summary>
	public static string ProcessText(Text _text, string _str, int _limit, out bool isOverLine)
	{
		isOverLine = false;
		if (string.IsNullOrEmpty (_str))
			return string.Empty;

		// The limit counts characters. A single word longer than a line is never cut.
		StringBuilder result = new StringBuilder ();
		string[] lines = _str.Split ('\n');
		for (int l = 0; l < lines.Length; l++) {
			if (l > 0)
				result.Append ('\n');

			int lineLength = 0;
			string[] words = lines [l].Split (' ');
			for (int w = 0; w < words.Length; w++) {
				if (w > 0) {
					if (lineLength > 0 && lineLength + 1 + words [w].Length > _limit) {
						result.Append ('\n');
						lineLength = 0;
						isOverLine = true;
					} else {
						result.Append (' ');
						lineLength++;
					}
				}
				result.Append (words [w]);
				lineLength += words [w].Length;
			}
		}
		return result.ToString ();
	}

	/// <summary>
	/// The text as it is shown: null becomes empty and a written "\n" becomes a line break.
	/// </summary>
	public static string ProcessNewString(string _str)
	{
		if (string.IsNullOrEmpty (_str))
			return string.Empty;

		return _str.Replace ("\\n", "\n");
	}

	/// <summary>
	/// Reads only digits with no sign and no overflow check, for example "120" gives 120.
	/// </summary>
	public static int IntParseFast(string value)
	{
		int result = 0;
		for (int i = 0; i < value.Length; i++)
		{
			char letter = value[i];
			result = 10 * result + (int)(char.GetNumericValue(letter));
		}
		return result;
	}

	/// <summary>
	/// Posts type=world_ranking and fills the rows in the order the server ranks them.
	/// </summary>
	public static IEnumerator GetWorldRanking(string _fbId, List<PlayerRanking> _rows)
	{
		WWWForm form = new WWWForm ();
		form.AddField ("type", "world_ranking");
		form.AddField ("id_facebook", _fbId);
		return LoadRanking (form, _rows);
	}

	/// <summary>
	/// Posts type=friend_ranking with the ids joined by commas and fills the rows like the world
	/// ranking.
	/// </summary>
	public static IEnumerator GetFriendRanking(List<string> _ids, List<PlayerRanking> _rows)
	{
		WWWForm form = new WWWForm ();
		form.AddField ("type", "friend_ranking");
		form.AddField ("id_facebook", FacebookManager.Instance.faceBookId);
		form.AddField ("friends", string.Join (",", _ids.ToArray ()));
		return LoadRanking (form, _rows);
	}

	static IEnumerator LoadRanking(WWWForm form, List<PlayerRanking> _rows)
	{
		using (WWW www = new WWW (URLManager.instance.mainURL, form)) {
			yield return www;
			if (www.error != null) {
				Debug.Log ("can not load ranking :" + www.error);
				GoogleAnalyticsV4.instance.LogEvent ("Error", "LoadRanking", www.error, 1);
			} else {
				SetRanking (www.text, _rows);
			}
		}
	}

	/// <summary>
	/// Posts type=reset_time and hands the seconds until the ranking resets to FacebookManager.
	/// </summary>
	public static IEnumerator GetCountdownResetTime()
	{
		WWWForm form = new WWWForm ();
		form.AddField ("type", "reset_time");

		using (WWW www = new WWW (URLManager.instance.mainURL, form)) {
			yield return www;
			if (www.error != null) {
				Debug.Log ("can not load reset time :" + www.error);
				GoogleAnalyticsV4.instance.LogEvent ("Error", "GetCountdownResetTime", www.error, 1);
			} else {
				var dict = Json.Deserialize (www.text) as Dictionary<string, object>;
				var subDict = (Dictionary<string, object>)((List<object>)dict ["data"]) [0];
				FacebookManager.Instance.countdownSec = float.Parse (subDict ["second"].ToString ());
			}
		}
	}

	/// <summary>
	/// Row i gets entry i of "data"; rows without an entry are hidden. my_score (with digit
	/// grouping) and my_rank go to the signed-in player's texts.
	/// </summary>
	static void SetRanking(string _json, List<PlayerRanking> _rows)
	{
		var dict = Json.Deserialize (_json) as Dictionary<string, object>;
		if (dict == null || !dict.ContainsKey ("data")) {
			Debug.Log ("invalid ranking data");
			return;
		}

		List<object> dataArray = (List<object>)dict ["data"];
		for (int i = 0; i < _rows.Count; i++) {
			if (i < dataArray.Count) {
				var subDict = (Dictionary<string, object>)dataArray [i];
				// Shown first: the row ignores Facebook replies while it is inactive.
				_rows [i].gameObject.SetActive (true);
				_rows [i].SetupData (GetValue (subDict, "id_facebook"), GetValue (subDict, "nickname"),
				                     GetValue (subDict, "subject1"), GetValue (subDict, "subject2"), GetValue (subDict, "subject3"),
				                     GetValue (subDict, "score1"), GetValue (subDict, "score2"), GetValue (subDict, "score3"),
				                     GetValue (subDict, "rank1"), GetValue (subDict, "rank2"), GetValue (subDict, "rank3"));
			} else {
				_rows [i].gameObject.SetActive (false);
			}
		}

		FacebookManager.Instance.playerScore.text = int.Parse (dict ["my_score"].ToString ()).ToString ("N0");
		FacebookManager.Instance.playerRank.text = dict ["my_rank"].ToString ();
	}

	/// <summary>
	/// The value of _key as a string, or empty when the entry has no such key or it is null.
	/// </summary>
	public static string GetValue(Dictionary<string, object> _dict, string _key)
	{
		if (_dict.ContainsKey (_key) && _dict [_key] != null)
			return _dict [_key].ToString ();
		return string.Empty;
	}
}
