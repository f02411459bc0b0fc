/*
 * Fetches the logged-in player's current nickname once per GetNickName call, shows it in one Text
 * field and passes it to FacebookManager. No throttle or retry is applied: a missing login, an
 * empty Facebook id or a network error ends the request without any change.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook;
using Facebook.MiniJSON;
using Facebook.Unity;

using UnityEngine.UI;

public class GetNickNameOneTime : MonoBehaviour {

	public Text playerNickName;

	public void GetNickName(){
		StartCoroutine (LoadNickName ());

	}
	public IEnumerator LoadNickName(){
		
		if(!FB.IsLoggedIn)
			yield break;
		if (string.IsNullOrEmpty (FacebookManager.Instance.faceBookId))
			yield break;
		
		string url = URLManager.instance.mainURL; 
		
		WWWForm form = new WWWForm();
		
		form.AddField("type", "get_nickname");
		form.AddField("id_facebook", FacebookManager.Instance.faceBookId);
		
		using (WWW www = new WWW(url, form))
		{

			yield return www;
			

                if (www.error != null)
                {
                    yield break;
                }
                else
                {
                    var dict = Json.Deserialize(www.text) as Dictionary<string, object>;

                    if (dict != null && dict.ContainsKey("data"))
                    {
                        List<object> dataArray = ((List<object>)dict["data"]);
                                                
                        for (int i = 0; i < dataArray.Count; i++)
                        {
                            var subDict = (Dictionary<string, object>)dataArray[i];
                            

                            // Each element carrying current_nickname overwrites the text, so the
                            // last one wins; when the value is empty, FacebookManager gets the
                            // fixed fallback name while the Text stays empty.
                            if (subDict.ContainsKey("current_nickname"))
                            {
								playerNickName.text = subDict["current_nickname"].ToString ();
								if(string.IsNullOrEmpty(playerNickName.text.ToString())){
								FacebookManager.Instance.SetUpNewPlayerNickName ("ผู้เล่นใหม่");
								}else{
									FacebookManager.Instance.SetUpNewPlayerNickName (playerNickName.text.ToString ());
								}
                            }

                            
                        }
                    }
					else
					{
					// A reply without a data array also sends the fallback name and leaves the
					// Text unchanged.
					FacebookManager.Instance.SetUpNewPlayerNickName ("ผู้เล่นใหม่");
					
					}
                    
                }
            
        }
	
	}

}
