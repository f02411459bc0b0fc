/*
 * Fills up to four profile slots from the objects tagged Player each time this component is
 * enabled. OnEnable rebuilds the player list from the scene, then SetUpProfilePlayerName sends
 * each player's seat position, 0 to 3, to the same index in the profile and nickName lists. Those
 * lists need at least four entries set in the Inspector.
 */
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine;

public class SetUpProfile : MonoBehaviour {
    public List<GameObject> player = new List<GameObject>();
    public List<SetPlayerProfile> profile = new List<SetPlayerProfile>();
    public List<Text> nickName = new List<Text>();

    public void OnEnable()
    {
        // Clearing first keeps players from an earlier enable from being added twice.
        player.Clear();
        GameObject[] l_goArami = GameObject.FindGameObjectsWithTag("Player");

        foreach (var l_item in l_goArami)
        {
            player.Add(l_item);
        }

        SetUpProfilePlayerName();
    }

    public void SetUpProfilePlayerName()
    {
        // Players whose position is outside 0 to 3 are skipped. Two players with the same position
        // write the same slot, so the later one in the list wins.
        for (int i = 0; i < player.Count; i++)
        {
            // For example, a player at position 2 fills profile[2] and nickName[2].
            if (player[i].GetComponent<PlayerRoom>().playerPosition == 0)
            {
                PlayerID l_playerID = player[i].GetComponent<PlayerID>();
                profile[0].SetUpProfileByFbId(
                    l_playerID.playerFbID,
                    l_playerID.playerRealName,
                    l_playerID.PlayerNickName);
                nickName[0].text = l_playerID.PlayerNickName;
            }
            else if (player[i].GetComponent<PlayerRoom>().playerPosition == 1)
            {
                PlayerID l_playerID = player[i].GetComponent<PlayerID>();
                profile[1].SetUpProfileByFbId(
                    l_playerID.playerFbID,
                    l_playerID.playerRealName,
                    l_playerID.PlayerNickName);
                nickName[1].text = l_playerID.PlayerNickName;
            }
            else if (player[i].GetComponent<PlayerRoom>().playerPosition == 2)
            {
                PlayerID l_playerID = player[i].GetComponent<PlayerID>();
                profile[2].SetUpProfileByFbId(
                    l_playerID.playerFbID,
                    l_playerID.playerRealName,
                    l_playerID.PlayerNickName);
                nickName[2].text = l_playerID.PlayerNickName;
            }
            else if (player[i].GetComponent<PlayerRoom>().playerPosition == 3)
            {
                PlayerID l_playerID = player[i].GetComponent<PlayerID>();
                profile[3].SetUpProfileByFbId(
                    l_playerID.playerFbID,
                    l_playerID.playerRealName,
                    l_playerID.PlayerNickName);
                nickName[3].text = l_playerID.PlayerNickName;
            }
        }
    }
}
