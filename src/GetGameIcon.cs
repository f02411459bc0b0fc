/*
 * Fetches the game list from the main server, turns each JSON entry into an IconList record and
 * lays the records onto two pre-built child grids. LoadIcon posts type=get_icon, retries after a
 * network error, fills iconList, sets isLoadIconDone and then starts SetIcon. SetIcon pairs entry
 * i with child i of iconGrid (an IconGameLink, shown) and of menuGrid (a GetTopic, hidden), and
 * hides the spare children. The menu methods later walk the first iconList.Count menu children and
 * match them by GetTopic.gameID. They depend on SetIcon having run and on both grids having at
 * least as many children as there are entries.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook;
using Facebook.MiniJSON;
using System;
using System.IO;
using UnityEngine.UI;


/// <summary>
/// Plain serializable record of one game entry; _server and _port carry field defaults, but the
/// constructor assigns every field, so the values LoadIcon passes are what entries hold.
/// </summary>
[System.Serializable]
public class IconList{

	public string _id;
	public string _name;
	public string _descriptionl;
	public string _descriptionl2;
	public string _image;
	public string _image_big;
	public string _server = string.Empty;
	public int _port = 1717;
	public int _sort;
	public string _flag;

	public IconList(string m_id ,string m_name,string m_d ,string m_d2 ,string m_image,string m_image_big ,int m_sort ,string m_flag , string m_server , int m_port){
		_id 				= m_id;
		_name 				= m_name;
		_descriptionl 		= m_d;
		_descriptionl2 		= m_d2;
		_image 				= m_image;
		_image_big 			= m_image_big;
		_server 			= m_server;
		_port 				= m_port;
		_sort 				= m_sort;
		_flag 				= m_flag;
	}
}

public class GetGameIcon : MonoBehaviour {

	/// <summary>
	/// Shared instance set in Awake; other scripts reach the icon list and the menu methods through
	/// it.
	/// </summary>
	public static GetGameIcon instance = null;
	
	[Header("Seting")]
	public string 	loadIconUrl;
	public GameObject iconGrid;
	public GameObject menuGrid;

	/// <summary>
	/// Becomes true only after a response with a data array has been parsed; SetIcon lays out the
	/// grids only when it is true.
	/// </summary>
	public bool isLoadIconDone{ get; private set; }
	
	/// <summary>
	/// Folder under persistentDataPath passed to each icon and topic so they can load images stored
	/// there.
	/// </summary>
	private string dataPath;

	/// <summary>
	/// Entries are appended on each successful LoadIcon and are not cleared in this class.
	/// </summary>
	public List<IconList> iconList = new List<IconList>();

	public void Awake(){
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
		isLoadIconDone = false;

		// Resolves to persistentDataPath/Data; nothing here creates the folder.
		dataPath = Path.Combine(Application.persistentDataPath, "Data");
	}

	public IEnumerator LoadIcon(){

		// Posts to the shared main URL with the single field type=get_icon.
		string url = URLManager.instance.mainURL; 

		WWWForm form = new WWWForm();

		form.AddField("type", "get_icon");


		using (WWW www = new WWW(url, form))
		{
			while(!www.isDone)
			{
				// Keep the UI responsive while the download is in progress
				yield return null;
			}
			// On error the message is logged and sent to analytics, then after one frame a new
			// LoadIcon coroutine starts, so attempts repeat until a request comes back without
			// error, with no limit on their number.
			if (www.error != null)
			{
				Debug.Log ("can not load :" + www.error);

				GoogleAnalyticsV4.instance.LogEvent("Error", "LoadIcon", www.error, 1);

				yield return null;
				StartCoroutine(LoadIcon());
				
			}
			else
			{
				// A body that is not a JSON object, or one without "data", leaves the list
				// untouched, isLoadIconDone false and SetIcon not started.
				var dict = Json.Deserialize(www.text) as Dictionary<string, object>;
				print(www.text);
				
				if (dict != null && dict.ContainsKey("data"))
				{
					int createCount=0;
					
					List<object> dataArray = ((List<object>)dict["data"]);
					
					for(int i=0;i<dataArray.Count;i++){
						string _id = null;
						string _name = null;
						string _descriptionl = null;
						string _descriptionl2 = null;
						string _image = null;
						string _image_big = null;
						// Per-entry defaults: this host and port 1717 stay unless the entry has a
						// non-empty url_server or a server_port; the string fields stay null when
						// their key is missing.
						string _server 	= "gameserver.example";
						int _port 		= 1717;
						int _sort = 0;
						string _flag = null;
						
						var subDict = (Dictionary<string,object>)dataArray[i];

						if (subDict.ContainsKey("id"))
						{
							_id = subDict["id"].ToString();
						}
						if (subDict.ContainsKey("name"))
						{
							_name = subDict["name"].ToString();
						}
						if (subDict.ContainsKey("description"))
						{
							_descriptionl = subDict["description"].ToString();
						}
						if (subDict.ContainsKey("description2"))
						{
							_descriptionl2 = subDict["description2"].ToString();
						}
						if (subDict.ContainsKey("image"))
						{
							_image = subDict["image"].ToString();
						}
						// sort and server_port may arrive as any JSON type, so they are turned
						// into text and parsed with the shared helper.
						if (subDict.ContainsKey("sort"))
						{
							var s_sort = subDict["sort"].ToString();
							_sort = IntParseFast(s_sort);
						}
						if (subDict.ContainsKey("flag"))
						{
							_flag = subDict["flag"].ToString();
						}
						if (subDict.ContainsKey("image_big"))
						{
							_image_big = subDict["image_big"].ToString();
						}
						if (subDict.ContainsKey("server_port"))
						{
							var s_gamePort = subDict["server_port"].ToString();
							_port = IntParseFast(s_gamePort);
						}
						// An empty url_server keeps the default host rather than blanking it.
						if (subDict.ContainsKey("url_server"))
						{
							if(!string.IsNullOrEmpty(subDict["url_server"].ToString()))
							_server = subDict["url_server"].ToString();
						}
						iconList.Add(new IconList(_id,_name, _descriptionl,_descriptionl2, _image, _image_big,_sort ,_flag, _server, _port));
					}
					
					isLoadIconDone = true;
					// SetIcon is started only here, once the list is complete.
					StartCoroutine(SetIcon());
				}
				
			} 
		}
	}

	public IEnumerator SetIcon(){
		
		if (isLoadIconDone) {
			
			// Entry i goes to child i of both grids, so each grid needs at least iconList.Count
			// children or GetChild throws. Example: 3 entries and 8 children show icons 0 to 2 and
			// hide 3 to 7.
			int createCount = 0;
			for (int i = 0; i < iconList.Count; i++) {
				iconGrid.transform.GetChild (createCount).gameObject.SetActive (true);
				iconGrid.transform.GetChild (createCount).GetComponent<IconGameLink> ().SetupIconData (iconList[i]._id,iconList[i]._name, iconList[i]._descriptionl, iconList[i]._image , iconList[i]._image_big , iconList[i]._sort , iconList[i]._flag , iconList[i]._server , iconList[i]._port , dataPath);
				
				// Topic panels get both descriptions; icon panels also get the big image, sort,
				// flag and server address. Each topic panel is configured and then hidden until
				// OpenMenuTopic shows it.
				menuGrid.transform.GetChild (createCount).GetComponent<GetTopic> ().SetupIconData (iconList[i]._id,iconList[i]._name, iconList[i]._descriptionl,iconList[i]._descriptionl2, iconList[i]._image , dataPath);
				menuGrid.transform.GetChild (createCount).gameObject.SetActive (false);
				
				createCount++;
			}
		
			for (int i = createCount; i < iconGrid.transform.childCount; i++) {
				iconGrid.transform.GetChild (i).gameObject.SetActive (false);
			}
			
			for (int i = createCount; i < menuGrid.transform.childCount; i++) {
				menuGrid.transform.GetChild (i).gameObject.SetActive (false);
			}
		}
		
		else {
			print ("DD");
		}

		yield return null;
	}

	/// <summary>
	/// Hides only the first iconList.Count menu panels, which are the ones SetIcon filled.
	/// </summary>
	public void CloseAllMenu(){
		for (int t = 0; t < iconList.Count; t++) {
			menuGrid.transform.GetChild (t).gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Shows the panel whose gameID matches and hides the rest; the shown panel's title and score
	/// Text objects are handed to FacebookManager. With no match every panel is hidden and
	/// FacebookManager is left unchanged.
	/// </summary>
	public void OpenMenuTopic(string topicID){
		for (int t = 0; t < iconList.Count; t++) {
			if(menuGrid.transform.GetChild (t).GetComponent<GetTopic> ().gameID == topicID){
				menuGrid.transform.GetChild (t).gameObject.SetActive (true);
				FacebookManager.Instance.topicPlayer = menuGrid.transform.GetChild (t).GetComponent<GetTopic> ().topicname1;
				FacebookManager.Instance.playerPointScore = menuGrid.transform.GetChild (t).GetComponent<GetTopic> ().playerScoreText;
				
			}
			
			else{
				menuGrid.transform.GetChild (t).gameObject.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Targets panels whose gameID equals the joined game type held by UIManagerGamePlay; every
	/// matching panel receives the score.
	/// </summary>
	public void AddScoreToMenuTopic(string _score){
		for (int t = 0; t < iconList.Count; t++) {
			if(menuGrid.transform.GetChild (t).GetComponent<GetTopic> ().gameID == UIManagerGamePlay.instance.jointGameType){
				menuGrid.transform.GetChild (t).GetComponent<GetTopic> ().AddScoreFormGamePlay (_score);
			}
		}
	}

	/// <summary>
	/// Unlike OpenMenuTopic, this records the topic as the joined game type and shows the first
	/// matching panel without hiding the others, then stops.
	/// </summary>
	public void SetScoreInTopic(string topicID){
		for (int t = 0; t < iconList.Count; t++) {
			if(menuGrid.transform.GetChild (t).GetComponent<GetTopic> ().gameID == topicID){
				UIManagerGamePlay.instance.jointGameType = topicID;
				menuGrid.transform.GetChild (t).gameObject.SetActive (true);
				
				return;
			}
			

		}
	}

	/// <summary>
	/// Delegates to the shared HelperClass parser.
	/// </summary>
	int IntParseFast(string value)
	{
		return HelperClass.IntParseFast(value);
	}
}
