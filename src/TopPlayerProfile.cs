/*
 * Shows one player's picture and name on a ranking row, fetched from the Facebook Graph API or
 * from a direct image URL. SetUpProfile asks Graph for a 128-pixel square picture, and
 * DisplayProfilePic turns the returned texture into the sprite. SetUpProfileByFbId asks for the
 * first name and a picture URL; GetInfoCallback fills in the name and starts DownloadPlayerImage
 * when the object is active. OnEnable restarts that download when urlImage is already known, which
 * covers rows re-enabled after the callback.
 */
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using GameSparks.Api.Responses;
using UnityEngine;
using UnityEngine.UI;
  public class TopPlayerProfile : MonoBehaviour {

		public string urlImage { get; set; }
	public string	fbId;
		/// <summary>
		/// Set while a URL download is running or after it has succeeded; reset when a download
		/// fails.
		/// </summary>
		public bool isAlreadyLoadImage { get; set; }
	public bool isOpenObject { get; set; }
	public Image playerImage;
	public Text playerName;
	public Text playerScore;
	public Text playerNickName;
	public Sprite imageDefaults;
//--------for update scores-----
	[HideInInspector]public float playerScoreFloat;
	[HideInInspector]public string playerUniqueName; 
	[HideInInspector]public bool localPlayer;
	[HideInInspector]public int playerRank;


	public GameObject ShowCorrect;
	public GameObject ShowWrong;
	public GameObject ShowGiveup;
	public GameObject playerInProfile;
	public bool isLoadNet;

	void OnEnable(){

		if (!string.IsNullOrEmpty (urlImage)) {
			
			StartCoroutine (DownloadPlayerImage (urlImage));

		}
		if (isLoadNet) {
			StartCoroutine (DownloadImage (fbId));
		}
	}
		void OnDisable(){

		// With isLoadNet set, disabling the row clears the open flag and, if the Image object is
		// active, its sprite.
		if (isLoadNet) {
			isOpenObject = false;
			if (playerImage.gameObject.activeSelf) {
				playerImage.sprite = null;
			}
		}
	}
	public void SetUpScore(){
			print ("fbId" + fbId);
	}
		// Use this for initialization
		public void SetUpProfile (string _fbId) {
			this.fbId = _fbId;
			isOpenObject = true;
			if (isOpenObject &&!string.IsNullOrEmpty (_fbId)) {
				// Clearing urlImage keeps a later OnEnable from downloading an older URL over the
				// Graph picture.
				urlImage = string.Empty;
			print (" FB.API ");
			FB.API (fbId+"/picture?type=square&height=128&width=128", HttpMethod.GET, DisplayProfilePic);
		}
	}

	public IEnumerator SetUpProfileByFbId(){
		yield return null;
		print (" Ranking SetUpProfileByFbId"+fbId);
		this.isOpenObject = true;
		if (isOpenObject &&!string.IsNullOrEmpty (fbId) ) {
			print (" FB.API ");
			FB.API(fbId+"?fields=first_name,picture.height(128)", HttpMethod.GET, GetInfoCallback); 

		}else{
			// Without an id, the row falls back to the default picture and empty texts.
			playerImage.sprite = imageDefaults;
			playerName.text = string.Empty;
			playerNickName.text = string.Empty;
		}
	}
		 
		private void GetInfoCallback(IResult iresult){

		IDictionary<string,object> result = iresult.ResultDictionary;

		if(result != null && result.ContainsKey("first_name")){
			string _first_name = result ["first_name"].ToString ();
			playerName.text = _first_name;

			// Graph returns the picture as an object whose data member holds the url.
			var infoImage = result["picture"] as Dictionary<string,object>;
			if(infoImage != null){
				var detImage = infoImage["data"] as Dictionary<string,object>;
				if(detImage != null){
					urlImage = detImage ["url"].ToString ();

					if (gameObject.activeSelf) {
						StartCoroutine (DownloadPlayerImage (urlImage));
					}

				}
			}

		}else{
			playerName.text = string.Empty;

		}
	}	

		void DisplayProfilePic(IGraphResult result) {
			if (result.Texture != null&&result.Texture != null) {

				playerImage.sprite = Sprite.Create (result.Texture, new Rect (0, 0, result.Texture.width, result.Texture.height), new Vector2 (0.5f, 0.5f));

			}
	}
	IEnumerator DownloadPlayerImage(string _urlImage ){
		if (string.IsNullOrEmpty (_urlImage)) {
			playerImage.sprite = imageDefaults;
			yield break;
		}
		isAlreadyLoadImage = true;
		using (WWW www = new WWW(urlImage)) {
			// Polls once per frame until the request finishes.
			while (!www.isDone) {
				yield return null;
			}
			if (www.error != null) {
				print (www.error);
				this.isAlreadyLoadImage = false;
				yield break;
			}
			Texture2D texture = www.texture;
			playerImage.sprite = Sprite.Create (texture,new Rect(0,0,texture.width,texture.height),new Vector2(0.5f,0.5f));  
		}  
	}

	IEnumerator DownloadImage(string _fbID ){

		print ("DownloadImage");

		yield break;
	}
}
