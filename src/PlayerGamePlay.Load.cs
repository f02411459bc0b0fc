/*
 * Fetches the questions of one room from the main server and starts loading their pictures.
 * InvokeClickJoint reopens the join gate on NetworkMasterClient. LoadQuestionForGamePlay posts the
 * room's subject and id, clears questionList and imageList, and rebuilds questionList from the
 * returned rows in server order. It then calls setPicture once per question and only after that
 * sets IstartCheckLoad and starts StartCheckLoadAllDone.
 */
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
            // Both early exits leave questionList and imageList as they were and never start
            // StartCheckLoadAllDone.
            if (dict == null || !dict.ContainsKey("data"))
            {
                Debug.Log("LoadQuestionForGamePlay : no data");
                yield break;
            }

            questionList.Clear();
            imageList.Clear();
            // The data field must be a JSON array of objects. Any other shape makes a cast throw,
            // which ends the coroutine after both lists have already been cleared.
            List<object> dataArray = (List<object>)dict["data"];
            for (int i = 0; i < dataArray.Count; i++)
            {
                Dictionary<string, object> subDict = (Dictionary<string, object>)dataArray[i];
                questionList.Add(new QuestionList(HelperClass.GetValue(subDict, "type"), HelperClass.GetValue(subDict, "id"), HelperClass.GetValue(subDict, "image"),
                    HelperClass.GetValue(subDict, "question"), HelperClass.GetValue(subDict, "answer"), HelperClass.GetValue(subDict, "choice1"), HelperClass.GetValue(subDict, "choice2"),
                    HelperClass.GetValue(subDict, "choice3"), HelperClass.GetValue(subDict, "choice4"), HelperClass.GetValue(subDict, "choice5")));
            }
        }

        for (int i = 0; i < questionList.Count; i++)
        {
            setPicture(questionList[i].image);
        }

        IstartCheckLoad = true;
        StartCoroutine(StartCheckLoadAllDone());
    }
}
