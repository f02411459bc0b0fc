using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook.MiniJSON;
using System.Linq;
using System;
/// <summary>
/// <para>name:NameGame</para>
/// <para>image_default</para>
/// <para>link_default</para>
/// <para>image_android</para>
/// <para>link_android</para>
/// <para>image_ios</para>
/// <para>link_ios</para>
/// </summary>
public class UIPopUp : MonoBehaviour {

	public string gameName;
	public GameObject popUpGrid;
	public GameObject popUpPrefab;
	/// <summary>
	/// The JSON holds a "data" list of game entries with name, platform, image and link keys.
	/// </summary>
	public string popUpUrl = "https://popup.example/game/popup.txt";
	public static string  urlTick;
	public static UIPopUp reference{ get; private set;}

	void Awake(){
		reference = this;
		 // Appending the current tick count makes each request URL unique, so cached copies of the
		 // file are not reused.
		 urlTick = "?p=" + DateTime.UtcNow.ToLocalTime ().Ticks;
		StartCoroutine (LoadPopUp());
	}

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

	}

	void Change(){
	}

	IEnumerator LoadPopUp()
	{
		string tempURl =  (popUpUrl + urlTick);
		using (WWW www = new WWW(tempURl)) {
			print ("01");
			while (!www.isDone) {
				yield return null;
			}
			print ("02");

			if (www.error == null) {
				var dict = Json.Deserialize (www.text) as Dictionary<string, object>;
				if (dict != null && dict.ContainsKey ("data")) {
					print ("03");
					int createCount = 0;
					// iOS runs as IPhonePlayer, while the entries and their keys name it "ios".
					string os = Application.platform == RuntimePlatform.IPhonePlayer ? "ios" : Application.platform.ToString ().ToLower ();
					List<object> dataArray = ( List<object>)dict["data"];
					for (int i = 0; i < dataArray.Count; i++) {
						Dictionary<string, object> subDict = (Dictionary<string, object>)dataArray [i];
						print ("04");
						if (subDict.ContainsKey ("platform")) {
							// Platform is a list separated by '|'; an entry is kept when any part
							// appears, case-insensitively, in the platform name, so "android|ios"
							// matches Android and iOS.
							string [] platform = subDict ["platform"].ToString ().Split ('|');
							int index = Array.FindIndex (platform, t => os.Contains(t.ToLower()));
							if (index == -1)
								continue;
						}
						// Entries without a name or default image, or whose name equals this
						// game's own, are skipped.
						if (subDict.ContainsKey ("name") && subDict.ContainsKey ("image_default") && subDict["name"].ToString() != gameName) {
							
							string image = subDict ["image_default"].ToString();

							// The platform's own image and link override the defaults only when
							// present and non-empty.
							if (subDict.ContainsKey ("image_" + os) && !string.IsNullOrEmpty(subDict ["image_" + os].ToString() )) {
								image = subDict ["image_" + os].ToString();
							}

							// Read without ContainsKey, so an entry lacking link_default throws
							// here.
							string link = subDict ["link_default"].ToString();
							if (subDict.ContainsKey ("link_" + os)&& !string.IsNullOrEmpty(subDict ["link_" + os].ToString() )) {
								link = subDict ["link_" + os].ToString();
							}
							// Children are reused in order, and a new prefab instance is added
							// only when every existing one is filled.
							if (createCount == popUpGrid.transform.childCount) {
								GameObject newPopUp = Instantiate (popUpPrefab);
								newPopUp.transform.SetParent (popUpGrid.transform, false);
							}
							popUpGrid.transform.GetChild (createCount).GetComponent<ButtonGameLink> ().SetupData (image, link); 
							createCount++;
						}
					}
					// Any children left over from an earlier or longer list are destroyed, so the
					// grid holds exactly createCount entries.
					for (int i = createCount; i < popUpGrid.transform.childCount; i++) {
						Destroy (popUpGrid.transform.GetChild (i).gameObject);
					}
					yield return null;
					CheckChild ();
				} else {
					print ("invalid data");
					OpenPopUPoffline ();
				}

			}else{
				print (www.error);
				OpenPopUPoffline ();

			}

		}

	}
	public void OpenPopUPoffline(){

	}

	public void CheckChild (){
		Debug.Log (popUpGrid.transform.childCount);
		// With one child or none, the whole popup object is destroyed.
		if (popUpGrid.transform.childCount <= 1) {
			Destroy (this.gameObject);

		}
	}
}
