/*
 * Sends an add_score request for a fixed profile id and subject and logs the reply. The response
 * is parsed as JSON, and each object in its data array has its rank and nickname printed when
 * present.
 */
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;
using UnityEngine;
using UnityEngine.UI;

public class TestLoadAddScore : MonoBehaviour {

	public GameObject Test;

	/// <summary>
	/// Logs the Test object's active state through both properties.
	/// </summary>
	public void OnEnable () {
		print (Test.active);
		print (Test.activeSelf);

	}


    public IEnumerator AddScore (){
		print ("AddScore");
		string url = "https://quiz.example/fan.php?";  
		WWWForm form = new WWWForm(); 
		form.AddField("type", "add_score"); 
		form.AddField("id_facebook", "100000000000001"); 
		form.AddField("subject", "1");
        using (WWW www = new WWW(url, form))
        {
            yield return www;
            if (www.error != null)
            {
				print (www.error);
            }
            else
            {
				var dict = Json.Deserialize (www.text) as Dictionary<string, object>;
				print (www.text);
				if (dict != null && dict.ContainsKey ("data")) {
					// A data value that isn't a list, or an entry that isn't an object, makes
					// these casts throw and ends the coroutine.
					List<object> dataArray = ( List<object>)dict["data"];
					for (int i = 0; i < dataArray.Count; i++) {
						Dictionary<string, object> subDict = (Dictionary<string, object>)dataArray [i];
						if (subDict.ContainsKey ("rank")) {
							string _rank = subDict ["rank"].ToString ();
							print ("_rank" + _rank);
						}
						if (subDict.ContainsKey ("nickname")) {
							string _nickname = subDict ["nickname"].ToString ();
							print ("_rank" + _nickname);
						}
					}

				}
            }
        }
    }

}
