/*
 * Fills one ranking row. SetupData or SetupLoginPlayerData writes the nickname, score, rank and up
 * to three game icons, then asks the Facebook Graph API for the name and picture. GetInfoCallback
 * writes the name and, while the row is open, starts DownloadPlayerImage on the returned picture
 * URL. isOpenObject follows OnEnable and OnDisable, and the setup and callback paths check it
 * before starting work. The icon slots are copied from IconGameLink children of
 * GetGameIcon.instance.iconGrid.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Facebook.Unity;
using System.IO;

public class PlayerRanking : MonoBehaviour {

	public string urlImage { get; set; }

	public bool isAlreadyLoadImage { get; set; }
	public bool isOpenObject { get; set; }

	public string fbId;
	public Image playerImage;

	public Image iconImage1;
	public Image iconImage2;
	public Image iconImage3;

	public GameObject iconRank1;
	public GameObject iconRank2;
	public GameObject iconRank3;

	public Text iconText1;
	public Text iconText2;
	public Text iconText3;
	
	public IconGameLink icon1;
	public IconGameLink icon2;
	public IconGameLink icon3;

	public Text playerName;
	public Text playerNickName;
	public Text playerScore;
	public Text playerRank;	
	public GameObject hilight;
	Sprite playerImage2;
	private string dataPath;

	void OnEnable()
	{
		isOpenObject = true;
	}

	void OnDisable()
	{
		isOpenObject = false;
	}

	public void Awake(){
		// Builds a Data folder path under the platform's persistent data directory.
		dataPath = Path.Combine(Application.persistentDataPath, "Data");
	}

	/// <summary>
	/// A match needs the id both in GetGameIcon.instance.iconList and on an IconGameLink child of
	/// iconGrid; the slot then copies that child's id, type and sprite. With no match the slot
	/// keeps what it showed before, and with several matching children the last one wins.
	/// </summary>
	public void setPictureicon1(string id){
		print("setPicture :" + id);
		for (int i = 0;i<GetGameIcon.instance.iconList.Count;i++)
		{
			if(GetGameIcon.instance.iconList[i]._id == id )
			{
				
				for (int j = 0;j<GetGameIcon.instance.iconGrid.transform.childCount;j++)
				{
					
					if(GetGameIcon.instance.iconGrid.transform.GetChild(j).GetComponent<IconGameLink>().id == GetGameIcon.instance.iconList[i]._id)
					{
						print("id");
						print(GetGameIcon.instance.iconGrid.transform.GetChild(j).GetComponent<IconGameLink>().id);
						icon1.id = GetGameIcon.instance.iconGrid.transform.GetChild(j).GetComponent<IconGameLink>().id;
						icon1.type = GetGameIcon.instance.iconGrid.transform.GetChild(j).GetComponent<IconGameLink>().type;
						iconImage1.sprite = GetGameIcon.instance.iconGrid.transform.GetChild(j).GetComponent<IconGameLink>().imageTexture.sprite;
					}
				}
			}
		}
	}
	/// <summary>
	/// Same lookup as setPictureicon1, filling the second icon slot.
	/// </summary>
	public void setPictureicon2(string id){
		print("setPicture :" + id);
		for (int i = 0;i<GetGameIcon.instance.iconList.Count;i++)
		{
			if(GetGameIcon.instance.iconList[i]._id == id )
			{				
				for (int j = 0;j<GetGameIcon.instance.iconGrid.transform.childCount;j++)
				{					
					if(GetGameIcon.instance.iconGrid.transform.GetChild(j).GetComponent<IconGameLink>().id == GetGameIcon.instance.iconList[i]._id)
					{
						print("id");
						print(GetGameIcon.instance.iconGrid.transform.GetChild(j).GetComponent<IconGameLink>().id);
						icon2.id = GetGameIcon.instance.iconGrid.transform.GetChild(j).GetComponent<IconGameLink>().id;
						icon2.type = GetGameIcon.instance.iconGrid.transform.GetChild(j).GetComponent<IconGameLink>().type;
						iconImage2.sprite = GetGameIcon.instance.iconGrid.transform.GetChild(j).GetComponent<IconGameLink>().imageTexture.sprite;
					}
				}
			}
		}
	}
	/// <summary>
	/// Same lookup again for the third slot, without the log output.
	/// </summary>
	public void setPictureicon3(string id){
		print("setPicture :" + id);
		for (int i = 0;i<GetGameIcon.instance.iconList.Count;i++)
		{
			if(GetGameIcon.instance.iconList[i]._id == id )
			{				
				for (int j = 0;j<GetGameIcon.instance.iconGrid.transform.childCount;j++)
				{ 
					if(GetGameIcon.instance.iconGrid.transform.GetChild(j).GetComponent<IconGameLink>().id == GetGameIcon.instance.iconList[i]._id)
					{
						icon3.id = GetGameIcon.instance.iconGrid.transform.GetChild(j).GetComponent<IconGameLink>().id;
						icon3.type = GetGameIcon.instance.iconGrid.transform.GetChild(j).GetComponent<IconGameLink>().type;
						iconImage3.sprite = GetGameIcon.instance.iconGrid.transform.GetChild(j).GetComponent<IconGameLink>().imageTexture.sprite;
					}
				}
			}
		}
	}

	public void SetupLoginPlayerData( string pScore , string pRank)
	{
		print("?fields=name,picture");
		// A rank of "0" is shown as "-".
		if (pRank == "0") {
			pRank = "-";
		}
		fbId = FacebookManager.Instance.faceBookId;
		// Nothing is written while the row is disabled or has no score label.
		if (playerScore != null && isOpenObject)
		{
			// pScore must parse as an integer; N0 adds group separators, so 12345 becomes "12,345"
			// in a culture that uses commas.
			int a = int.Parse(pScore);
			playerScore.text = a.ToString("N0");
			playerRank.text = pRank;
			// The flag is set and the old sprite cleared before the Graph request, whose reply
			// goes to GetInfoCallback.
			isAlreadyLoadImage = true;
			playerImage.sprite = null;
			FB.API( fbId + "?fields=name,picture", HttpMethod.GET, GetInfoCallback );
		}
	}

	/// <summary>
	/// The string parameters iconImage1 to iconImage3 hide the Image fields of the same names, so
	/// here they are icon ids passed to the lookups.
	/// </summary>
	public void SetupData(string id , string pNickName , string iconImage1 , string iconImage2 , string iconImage3 
	                      , string icon1Score , string icon2Score , string icon3Score , string rank1 , string rank2 , string rank3 )
	{
		fbId = id;
		// isOpenObject is forced on, so only a null nickname skips the setup.
		isOpenObject = true;
		if ( pNickName != null && isOpenObject)
		{
			print("SetupData");
			setPictureicon1(iconImage1);
			setPictureicon2(iconImage2);
			setPictureicon3(iconImage3);

			int a = 0; int b = 0; int c = 0;
			// Empty rank strings count as 0; non-empty ones must parse as integers.
			if( !string.IsNullOrEmpty(rank1) ) {
				a = int.Parse(rank1);
			}
			if( !string.IsNullOrEmpty(rank2) ) {
				b = int.Parse(rank2);
			}
			if( !string.IsNullOrEmpty(rank3) ) {
				c = int.Parse(rank3);
			}

			// Ranks 1 to 98 show the badge with the number, while 0, negatives and 99 or more hide
			// it and show "<99". For example, rank1 "5" shows "5", but "120" or an empty string
			// hides the badge.
			if (a < 99 && a > 0) {
				iconRank1.SetActive (true);
				iconText1.text = rank1 ;
			} else {
				iconRank1.SetActive (false);
				iconText1.text = "<99";
			}
			if (b < 99 && b > 0) {
				iconRank2.SetActive (true);
				iconText2.text = rank2 ;
			} else {
				iconRank2.SetActive (false);
				iconText2.text = "<99";
			}
			if (c < 99 && c > 0) {
				iconRank3.SetActive (true);
				iconText3.text = rank3 ;
			} else {
				iconRank3.SetActive (false);
				iconText3.text = "<99";
			}


			urlImage = string.Empty; 
			isAlreadyLoadImage = false;
			playerNickName.text = pNickName;
	
			// Requests the name and a picture 256 pixels high; GetInfoCallback handles the reply.
			FB.API( fbId + "?fields=name,picture.height(256)", HttpMethod.GET, GetInfoCallback);
		}
	}
	

	void GetInfoCallback(IResult iresult) {
		print ("Get Info Callback " + iresult);
		// A row that was disabled while the request was pending ignores the reply.
		if (!gameObject.active) {
			return;
		}
		IDictionary<string, object> info = iresult.ResultDictionary;
		// Without a name the label is set to spaces and no picture is loaded.
		if (info != null && info.ContainsKey("name") || info != null && info.ContainsKey("name") )
		{
			string pName = info["name"].ToString();
			playerName.text = pName;

			Dictionary<string, object> picture = info["picture"] as Dictionary<string, object>;
			if (picture != null)
			{
				Dictionary<string, object> data = picture["data"] as Dictionary<string, object>;
				if (data != null) {
					urlImage = data["url"].ToString ();
					print ("urlImage" + urlImage);
					// The download starts only while the row is open.
					if(isOpenObject)
						StartCoroutine( DownloadPlayerImage( ) );
				}
			}
		} else {
			playerName.text = "  " ;
		}
	}
	
	void DisplayProfilePic(IGraphResult result)
	{
		// A null texture leaves the current sprite in place.
		if( result.Texture != null)
		{
			playerImage.sprite = Sprite.Create( result.Texture, new Rect( 0, 0, result.Texture.width, result.Texture.height ), new Vector2( 0.5f, 0.5f ) );
		}
	}

	public void DownLoadFacebookImage( )
	{
		// Coroutines cannot start on an inactive object, so a hidden row skips the download.
		if (!gameObject.active) {
			return;
		}
		StartCoroutine( DownloadPlayerImage() );
	}
	
	IEnumerator DownloadPlayerImage( )
	{
		print("DownloadPlayerImage");
		isAlreadyLoadImage = true;
		// The old picture is cleared first so it does not stay on screen while the new one loads;
		// after an error the sprite stays empty.
		playerImage.sprite = null;
		using (WWW www = new WWW(urlImage))
		{
			while (!www.isDone)
			{
				yield return null;
			}
			if (www.error != null)
			{
				print (www.error);
				isAlreadyLoadImage = false;
				yield break;
			}
			print("playerImage" ); 
			Texture2D texture = www.texture;
			playerImage.sprite = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (0.5f, 0.5f));
		}
	}
}
