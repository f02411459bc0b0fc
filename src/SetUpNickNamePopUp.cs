/*
 * Fills a popup's three text fields through HelperClass.ProcessText, passing 30 for each, and
 * hides the popup for one fixed nickname.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetUpNickNamePopUp : MonoBehaviour {
    public Text nickName;
    public Text msg_topic;
    public Text msg_score;

    public void SetUpData(string _str, string _str1, string _str2) {
        bool p_bRedraw;
        nickName.text = HelperClass.ProcessText(nickName, _str, 30, out p_bRedraw);
        bool p_bRedraw1;
        msg_topic.text = HelperClass.ProcessText(msg_topic, _str1, 30, out p_bRedraw1);
        bool p_bRedraw2;
        msg_score.text = HelperClass.ProcessText(msg_score, _str2, 30, out p_bRedraw2);
        // The check compares the text ProcessText returned, not the raw _str.
        if (nickName.text == "มือใหม่") {
            gameObject.SetActive(false);
        }
    }

}
