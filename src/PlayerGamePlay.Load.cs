using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public partial class PlayerGamePlay
{
    //a join may be sent again
    public void InvokeClickJoint()
    {
        NetworkMasterClient.singleton.clickJoint = true;
    }

    //load the ten questions of the room and their images
    [Client]
    public IEnumerator LoadQuestionForGamePlay(string _roomType, string _roomId)
    {
        string url = URLManager.instance.mainURL;
        WWWForm form = new WWWForm();
        form.AddField("type", "question_data");
        form.AddField("subject", _roomType);
        form.AddField("room_id", _roomId);

        using (WWW www = new WWW(url, form))
        {
            yield return www;

            if (www.error != null)
            {
                Debug.Log(" LoadQuestionForGamePlay " + www.error);
                yield break;
            }

            Dictionary<string, object> dict = Facebook.MiniJSON.Json.Deserialize(www.text) as Dictionary<string, object>;
            if (dict == null || !dict.ContainsKey("data"))
            {
                Debug.Log("LoadQuestionForGamePlay : no data");
                yield break;
            }

            questionList.Clear();
            imageList.Clear();
            List<object> dataArray = (List<object>)dict["data"];
            for (int i = 0; i < dataArray.Count; i++)
            {
                Dictionary<string, object> subDict = (Dictionary<string, object>)dataArray[i];
                questionList.Add(new QuestionList(GetData(subDict, "type"), GetData(subDict, "id"), GetData(subDict, "image"),
                    GetData(subDict, "question"), GetData(subDict, "answer"), GetData(subDict, "choice1"), GetData(subDict, "choice2"),
                    GetData(subDict, "choice3"), GetData(subDict, "choice4"), GetData(subDict, "choice5")));
            }
        }

        for (int i = 0; i < questionList.Count; i++)
        {
            setPicture(questionList[i].image);
        }

        IstartCheckLoad = true;
        StartCoroutine(StartCheckLoadAllDone());
    }

    static string GetData(Dictionary<string, object> _dict, string _key)
    {
        if (_dict.ContainsKey(_key) && _dict[_key] != null)
        {
            return _dict[_key].ToString();
        }
        return string.Empty;
    }
}
