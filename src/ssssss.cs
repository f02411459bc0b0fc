/*
 * Start passes a formatted total to AddScoreToMenuTopic. FormGamePlay parses a score string and
 * shows it in playerScoreText as a whole number with group separators.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ssssss : MonoBehaviour
{
    public Text playerScoreText;
    public Text NewplayerScoreText;
    public List<GameRoomsNormal> playerName = new List<GameRoomsNormal>();

    // Use this for initialization
    void Start()
    {
        float test = 100000;
        float test2 = 100;
        AddScoreToMenuTopic((test + test2).ToString("N0"));
    }

    public void AddScoreToMenuTopic(string _score)
    {

    }
    public void FormGamePlay(string _addScore)
    {

        if (string.IsNullOrEmpty(_addScore))
        {
            return;
        }
        // The cast truncates toward zero, so "12.7" is shown as "12".
        int s = (int)(float.Parse(_addScore));
        playerScoreText.text = s.ToString("N0");
    }


    // Update is called once per frame
    void Update()
    {

    }
}
