/*
 * Loads the app's service URLs from remote JSON config files and holds them in public fields that
 * other code reads through URLManager.instance. Awake builds a tick-based query string, keeps one
 * instance across scenes and starts LoadURLManager2. That coroutine fetches the file named by
 * imageURLGamePlay, then starts LoadURLManager, which fetches the iOS or Android file and
 * afterwards tells the splash screen to load the version. Each loader copies whichever known keys
 * appear in the data entries, so missing keys keep earlier values and a later entry overrides an
 * earlier one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Facebook.MiniJSON;
using System;

public class URLManager : MonoBehaviour
{
	public static URLManager instance = null;
	public string mainURL;
	public string subURL ;
	public string imageURL;
	public string imageURLGamePlay;
	public string reportURL;
	public string addQuestionURL;
	public string addQuestionInSubjectURL;
	public string versionControl;
	/// <summary>
	/// Neither loader writes mainURL or urlControl; they keep their inspector values.
	/// </summary>
	public string urlControl;


	public Splashscreen splashscreen;
	private string urlTick;
	string mainURLAndroidtxt = "https://config.example/urlandroid.txt";
	string mainURLiOStxt = "https://config.example/urlios.txt";
	void Awake ()
	{

		// Appended to each request as ?p= plus the local time in ticks, so each launch requests a
		// distinct URL.
		urlTick = "?p=" + System.DateTime.UtcNow.ToLocalTime ().Ticks;
		if (instance == null) {
			instance = this;
		} else
		if (instance != this) {
			Destroy (gameObject);
		}

		DontDestroyOnLoad (gameObject);
		// LoadURLManager2 starts LoadURLManager once it has finished, so the two never overwrite
		// the same fields in a race and the platform file's values are the final ones.
		StartCoroutine (LoadURLManager2());
	}

	public void ReLoadURLManager(){
		// Reuses the urlTick from Awake, so a reload requests the same URL as the first load.
		StartCoroutine (LoadURLManager (  ));
	}

	public IEnumerator LoadURLManager()
	{
		
		// iOS loads its own file; every other platform loads the Android one.
		string loadVersion  = (Application.platform == RuntimePlatform.IPhonePlayer ? mainURLiOStxt : mainURLAndroidtxt) + urlTick;



		using (WWW www = new WWW(loadVersion)) {
			yield return www;

			if (www.error != null) {
				Debug.Log(" "+www.error);
			}else{
				var dict = Json.Deserialize (www.text) as Dictionary<string, object>;					
				if (dict != null && dict.ContainsKey ("data")) {
					// A data value that isn't a list, or an entry that isn't an object, throws
					// here and stops the coroutine before the splash screen is told.
					List<object> dataArray = ( List<object>)dict["data"];
					for (int i = 0; i < dataArray.Count; i++) {
						Dictionary<string, object> subDict = (Dictionary<string, object>)dataArray [i];


						if (subDict.ContainsKey ("subURL")) {
							subURL = subDict["subURL"].ToString();
						}

						if (subDict.ContainsKey ("imageURL")) {
							imageURL = subDict["imageURL"].ToString();
						}
						if (subDict.ContainsKey ("imageURLGamePlay")) {
							imageURLGamePlay = subDict["imageURLGamePlay"].ToString();
						}
						if (subDict.ContainsKey ("reportURL")) {
							reportURL = subDict["reportURL"].ToString();
						}
						if (subDict.ContainsKey ("addQuestionURL")) {
							addQuestionURL = subDict["addQuestionURL"].ToString();
						}
						if (subDict.ContainsKey ("addQuestionInSubjectURL")) {
							addQuestionInSubjectURL = subDict["addQuestionInSubjectURL"].ToString();
						}
						if (subDict.ContainsKey ("versionControl")) {
							versionControl = subDict["versionControl"].ToString();
						}


					}
					}
				}

		}



			// Reached after success, after a request error and after data without a data key
			// alike, so the splash screen continues even when loading failed.
			splashscreen.StartLoadVersion(  );
		
	}


	public IEnumerator LoadURLManager2()
	{
		// Uses whatever imageURLGamePlay holds at Awake, which is the inspector value, before any
		// file has set it.
		string loadVersion  = imageURLGamePlay + urlTick;
		Debug.Log (" LoadURLManager2 : "+  loadVersion);
		using (WWW www = new WWW(loadVersion)) {
			Debug.Log (" WWW www = new WWW (loadVersion) : ");

			yield return www;

			if (www.error != null) {
				Debug.Log ( " LoadURLManager2 : "+ www.error);
			}else{
				// Parses the same keys as LoadURLManager, which runs next and sets the final
				// values.
				var dict = Json.Deserialize (www.text) as Dictionary<string, object>;					
				if (dict != null && dict.ContainsKey ("data")) {
					List<object> dataArray = ( List<object>)dict["data"];
					for (int i = 0; i < dataArray.Count; i++) {
						Dictionary<string, object> subDict = (Dictionary<string, object>)dataArray [i];


						if (subDict.ContainsKey ("subURL")) {
							subURL = subDict["subURL"].ToString();
						}

						if (subDict.ContainsKey ("imageURL")) {
							imageURL = subDict["imageURL"].ToString();
						}
						if (subDict.ContainsKey ("imageURLGamePlay")) {
							imageURLGamePlay = subDict["imageURLGamePlay"].ToString();
						}
						if (subDict.ContainsKey ("reportURL")) {
							reportURL = subDict["reportURL"].ToString();
						}
						if (subDict.ContainsKey ("addQuestionURL")) {
							addQuestionURL = subDict["addQuestionURL"].ToString();
						}
						if (subDict.ContainsKey ("addQuestionInSubjectURL")) {
							addQuestionInSubjectURL = subDict["addQuestionInSubjectURL"].ToString();
						}
						if (subDict.ContainsKey ("versionControl")) {
							versionControl = subDict["versionControl"].ToString();
						}


					}
				}
			}

		}
		// Started whether or not this request succeeded, so the platform file still loads after a
		// failure.
		StartCoroutine (LoadURLManager (  ));
	}
}
