using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The end-of-match ranking: one PlayerProfileScore row per player of the match, highest score
/// first.
/// </summary>
public class RankingPlayerProfileScore : MonoBehaviour {

	public static RankingPlayerProfileScore instance = null;

	public List<PlayerProfileScore> profile = new List<PlayerProfileScore>();

	void Awake(){
		instance = this;
	}

	/// <summary>
	/// Each row takes the player's name, score (grouped digits) and the picture already shown on
	/// the player's seat; rows beyond the number of players are hidden.
	/// </summary>
	public void GetShowScorePlayer(){
		List<PlayerScore> players = new List<PlayerScore>();
		foreach (GameObject player in GameObject.FindGameObjectsWithTag("Player")) {
			players.Add(player.GetComponent<PlayerScore>());
		}
		players.Sort((a, b) => b.playerScoreFloat.CompareTo(a.playerScoreFloat));

		GameObject[] seats = {
			UIManagerGamePlay.instance.playerScoreZone1,
			UIManagerGamePlay.instance.playerScoreZone2,
			UIManagerGamePlay.instance.playerScoreZone3,
			UIManagerGamePlay.instance.playerScoreZone4
		};

		for (int i = 0; i < profile.Count; i++) {
			if (i < players.Count) {
				PlayerID playerID = players[i].GetComponent<PlayerID>();
				int position = players[i].GetComponent<PlayerRoom>().playerPosition;

				profile[i].gameObject.SetActive(true);
				profile[i].playerUniqueName = playerID.playerUniqueName;
				profile[i].profileName.text = playerID.playerRealName;
				profile[i].profileScore.text = ((int)players[i].playerScoreFloat).ToString("N0");
				if (position >= 0 && position < seats.Length) {
					profile[i].profileImage.sprite = seats[position].GetComponent<PlayerFBProfile>().playerImage.sprite;
				}
			} else {
				profile[i].gameObject.SetActive(false);
			}
		}
	}
}
