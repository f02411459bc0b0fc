/*
 * Loads the logged-in player's nicknames from the server and shows them as a choice list, keeping
 * the current nickname in two Text fields and in FacebookManager. GetPlayerNickName is the entry
 * point: it throttles requests to one every two minutes, and for guests it shows guestNickName
 * without sending a request. LoadNickName posts type=get_nickname with the Facebook id, fills one
 * PlayerNickName child per returned nickname and marks the current one. SetNewNickname applies a
 * chosen name locally and to every child in the list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook;
using Facebook.MiniJSON;
using Facebook.Unity;

using System;
using UnityEngine.UI;

public class GetNickName : MonoBehaviour {

	public static GetNickName instance = null;
	public GameObject nicknameGrid;
	public GameObject nicknameWaiting;

	public string guestNickName;
	public string nowNickName;
	public Text nowNickNameText1;
	public Text nowNickNameText2;

	private bool isOpen = true;

	/// <summary>
	/// Set true after any reply without a network error has been processed, whether or not it held
	/// data.
	/// </summary>
	public bool isLoadGetNickNameDone;

	public GetPrefabActive getPrefabActive;

	/// <summary>
	/// Earliest time the next request may start; it is reset to now on failures so the next call
	/// can retry at once.
	/// </summary>
	public System.DateTime nextUpdate { get; private set; }
	/// <summary>
	/// Cleared while the request is in flight and set again when it returns.
	/// </summary>
	bool isLoadNickName { get; set; }

	void Awake(){
		//check if instance already exists
		if (instance == null)
			//if not, set instance to this
			instance = this;
		
		//If instance already exists and it's not this:
		else if (instance != this)
			//Then destroy this. This enforces our singleton pattern.
			Destroy(gameObject);    
		//Sets this to not be destroyed when reloading scene
		DontDestroyOnLoad(gameObject);
		isLoadNickName = true;
		nextUpdate = DateTime.UtcNow;
	}

	void OnEnable(){
	}

	public void GetPlayerNickName(){

		// A started request pushes the gate two minutes ahead, so calls inside that window do
		// nothing; the guest branch does not move the gate, so the guest name is applied on every
		// call.
		if (System.DateTime.UtcNow >= nextUpdate) {
			if (FB.IsLoggedIn) {
				nextUpdate = System.DateTime.UtcNow.AddMinutes(2);
				StartCoroutine (LoadNickName ());
			} else {
				nowNickNameText1.text = guestNickName;
				nowNickNameText2.text = guestNickName;
			}
		}
	}

	/// <summary>
	/// Updates the shown name and FacebookManager, then lets each list child compare itself with
	/// _str to show whether it is selected.
	/// </summary>
	public void SetNewNickname(string _str){
		nowNickName = _str;
		nowNickNameText1.text = _str;
		nowNickNameText2.text = _str;
		FacebookManager.Instance.SetUpNewPlayerNickName (_str);

		for (int t = 0; t < nicknameGrid.transform.childCount; t++) {
			nicknameGrid.transform.GetChild(t).GetComponent<PlayerNickName> ().SetUpSelect (_str);
		}
	}

	public IEnumerator LoadNickName(){

		if (nicknameWaiting != null)
			nicknameWaiting.SetActive (true);

		if(!FB.IsLoggedIn)
			yield break;
		// Without the id yet, the indicator and the wait are cleared so that a later open tries again.
		if (string.IsNullOrEmpty (FacebookManager.Instance.faceBookId)) {
			nextUpdate = DateTime.UtcNow;
			if (nicknameWaiting != null)
				nicknameWaiting.SetActive (false);
			yield break;
		}

		string url = URLManager.instance.mainURL; 

		WWWForm form = new WWWForm();

		form.AddField("type", "get_nickname");
		form.AddField("id_facebook", FacebookManager.Instance.faceBookId);

		using (WWW www = new WWW(url, form))
		{
			// Every child is hidden before the request so old names are not shown while waiting.
			for (int i = 0; i < nicknameGrid.transform.childCount; i++) {
				nicknameGrid.transform.GetChild (i).gameObject.SetActive (false);
			}
			isLoadNickName = false;
		
			yield return www;
			
			isLoadNickName = true;
		
			if (www.error != null)
			{
				GoogleAnalyticsV4.instance.LogEvent("Error", "LoadNickName", www.error, 1);

				// Resetting the gate lets the next GetPlayerNickName call retry immediately.
				nextUpdate = DateTime.UtcNow;

				if (nicknameWaiting != null)
					nicknameWaiting.SetActive (false);

				yield break;
			}
			else
			{
				var dict = Json.Deserialize(www.text) as Dictionary<string, object>;
				
				
				
				if (dict != null && dict.ContainsKey("data"))
				{
					int createCount=0;
					
					List<object> dataArray = ((List<object>)dict["data"]);
					
					
					for(int i=0;i<dataArray.Count;i++){
						
						var subDict = (Dictionary<string,object>)dataArray[i];
					
						string _nickName = null;
						
						if(dataArray.Count == 0){
							yield return null;
						}
						// The last array element is handled apart: elements 0 to Count-2 become
						// list entries in children 0 to Count-2, while the last is read only for
						// current_nickname. Example: 4 elements give 3 list entries, and the
						// fourth supplies the current name.
						if(i<dataArray.Count-1)
						{
							if(subDict.ContainsKey("nickname"))
							{
								_nickName = subDict["nickname"].ToString();
							}
							// A list element may also carry current_nickname; each time it does,
							// it overwrites the shown name.
							if(subDict.ContainsKey("current_nickname"))
							{
								nowNickName = subDict["current_nickname"].ToString();
								nowNickNameText1.text = nowNickName;
								nowNickNameText2.text = nowNickName;

								FacebookManager.Instance.SetUpNewPlayerNickName (nowNickName);
							}

							
							nicknameGrid.transform.GetChild(createCount).gameObject.SetActive(true);
							nicknameGrid.transform.GetChild(createCount).GetComponent<PlayerNickName>().SetUpData(_nickName, false);

							createCount++;
						}else{
							if(subDict.ContainsKey("current_nickname"))
							{
								
								nowNickName = subDict["current_nickname"].ToString();
								nowNickNameText1.text = nowNickName;
								nowNickNameText2.text = nowNickName;
								FacebookManager.Instance.SetUpNewPlayerNickName (nowNickName);
							}

							// Marks as selected the list children whose stored nickname equals the
							// current name.
							for(int j=0;j<dataArray.Count-1;j++){

								if(nicknameGrid.transform.GetChild(j).GetComponent<PlayerNickName>().nickname == nowNickName){
									nicknameGrid.transform.GetChild(j).GetComponent<PlayerNickName>().SetUpData(nowNickName, true);
								}
							}
						}
					}

					// Children beyond the filled ones are hidden.
					for (int i = createCount; i < nicknameGrid.transform.childCount; i++) {
						nicknameGrid.transform.GetChild (i).gameObject.SetActive (false);
					}

					isOpen = false;
					getPrefabActive.SetSetSize();
					
				}
				else{
					// Without data, the nowNickName already held is shown again.
					nowNickNameText1.text = nowNickName;
					nowNickNameText2.text = nowNickName;
				}

				isLoadGetNickNameDone = true;
				if (nicknameWaiting != null)
					nicknameWaiting.SetActive (false);
				getPrefabActive.SetSetSize();
			} 
		}
		if (nicknameWaiting != null)
			nicknameWaiting.SetActive (false);
	}
}
