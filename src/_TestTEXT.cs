/*
 * Test behaviour that starts a network client through NetworkManager.singleton on Start and quits
 * the application 240 s later. Each time it is enabled, it recomputes rank for the entries in
 * scorePlayer.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Networking;

[System.Serializable]
public class TestRank {
    public string type;
    public int rank;
    public int score;
}

public class _TestTEXT : MonoBehaviour {

    public Text textText;
    public int index;
    public List<string> str = new List<string>();

    public int max = 25;

    public List<TestRank> scorePlayer = new List<TestRank>();

    public void Start() {
        NetworkManager.singleton.StartClient();
        Invoke("Exit", 240f);
    }

    public void Exit() {
        Application.Quit();
    }

    public void OnEnable() {
        // Rank counts other entries with a lower or equal score; on a tie the compared entry loses
        // one, which is undone only if that entry comes later and is recomputed. Scores 5,10 give
        // ranks 0,1; scores 10,10 also give 0,1.
        for (int i = 0; i < scorePlayer.Count; i++) {
            scorePlayer[i].rank = 0;
            for (int j = 0; j < scorePlayer.Count; j++) {
                if (scorePlayer[i] == scorePlayer[j]) {
                    print("if (scorePlayer[i] == scorePlayer[j])");
                }
                else if (scorePlayer[i].score >= scorePlayer[j].score) {
                    print("else if");
                    scorePlayer[i].rank++;
                    if (scorePlayer[i].score == scorePlayer[j].score) {
                   
                        print("corePlayer[i].score == scorePlayer[j].score");
                        scorePlayer[j].rank--;
                    }
                }
            }
        }
    }


}
