/*
 * Shows a player's Facebook picture and name in a UI row, and can get the picture in three ways.
 * OnEnable runs DownloadImage against the Graph picture URL when isLoadNet is set. SetUpProfile
 * asks FB.API for a small square picture and hands it to DisplayProfilePic. SetUpProfileByFbId
 * asks for first_name and a picture URL, and GetInfoCallback then runs DownloadPlayerImage. The
 * download coroutines and OnDisable share the isAlreadyLoadImage flag, and FixedUpdate keeps
 * ShowGiveup in step with whether playerInProfile is set.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using Fan1000;
using Facebook.Unity;

public class PlayerFBProfile : MonoBehaviour {
	
	public string urlImage { get; set; }
	public bool isAlreadyLoadImage { get; set; }
	public bool isOpenObject { get; set; }
	
	public string fbId;
	public Image playerImage;
	
	public Text playerName;
	public Text playerScore;
	public Text playerNickName;
	public Sprite imageDefaults;
	public float playerScoreFloat;
	public string playerUniqueName;
	public bool localPlayer;
	
	public bool isRanking;
	public int playerRank;
	
	public GameObject ShowCorrect;
	public GameObject ShowWrong;
	public GameObject ShowGiveup;
	public GameObject playerInProfile;

	public bool isLoadNet;

	/// <summary>
	/// The picture is fetched only when isLoadNet is set; DownloadImage returns early while
	/// isAlreadyLoadImage is true, so a second enable fetches again only if the picture was cleared.
	/// </summary>
	void OnEnable()
	{
		if(isLoadNet)
		{
			StartCoroutine( DownloadImage( fbId ) );
		}
	}
	
	void OnDisable()
	{
		// Only the isLoadNet path resets state here, so rows filled through SetUpProfile keep
		// their sprite across a disable.
		if(isLoadNet)
		{
			isOpenObject = false;
			// The sprite and the flag are reset only when the picture object is active; an
			// inactive one keeps both.
			if (playerImage.gameObject.activeSelf)
			{
				playerImage.sprite = null;
				isAlreadyLoadImage = false;
			}
		}
	}
	
	public void SetUpScore( )
	{
		print("fbId"+fbId);
	}

	public void SetUpProfile( string _fbId)
	{
		fbId = _fbId;
		isOpenObject = true;
		// isOpenObject was set on the line before, so only an empty id skips the request.
		if (isOpenObject && !string.IsNullOrEmpty( _fbId ) )
		{
			urlImage = string.Empty;
			// The reply's texture goes to DisplayProfilePic, which does not read urlImage.
			FB.API( fbId + "/picture?type=square&height=52&width=52", HttpMethod.GET, DisplayProfilePic );		
		}
	}

	public IEnumerator SetUpProfileByFbId()
	{
		print(" IEnumerator in game SetUpProfile");
		isOpenObject = true;
		if (isOpenObject && !string.IsNullOrEmpty (fbId))
		{
			FB.API( fbId + "?fields=first_name,picture.height(52)", HttpMethod.GET, GetInfoCallback );	
		}
		else
		{
			playerImage.sprite = imageDefaults;
			playerName.text = string.Empty;
			playerNickName.text = string.Empty;
		}
		// The request finishes later through GetInfoCallback; the coroutine only yields once after
		// issuing it.
		yield return null;
	}
	
	void GetInfoCallback(IResult iresult)
	{
		print ("Get Info Callback " + iresult);
		IDictionary<string, object> info = iresult.ResultDictionary;
		// A reply without first_name leaves the name and the picture unchanged.
		if (info != null && info.ContainsKey("first_name"))
		{
			string pName = info["first_name"].ToString();
			playerName.text = pName;
			print ("name");
			// The picture URL sits at picture.data.url; a level that is missing or not an object
			// stops before any download starts.
			Dictionary<string, object> picture = info["picture"] as Dictionary<string, object>;
			if (picture != null)
			{
				Dictionary<string, object> data = picture["data"] as Dictionary<string, object>;
				if (data != null) {
					urlImage = data["url"].ToString ();
					StartCoroutine( DownloadPlayerImage( urlImage ) );
				}
			}
		}
	}
	
	void DisplayProfilePic(IGraphResult result)
	{
		// A null texture falls back to imageDefaults; otherwise the sprite covers the whole
		// texture with a centred pivot.
		if( result.Texture != null)
		{
			if (result.Texture != null)
			{
				playerImage.sprite = Sprite.Create( result.Texture, new Rect( 0, 0, result.Texture.width, result.Texture.height ), new Vector2( 0.5f, 0.5f ) );
			}
		} else {
			playerImage.sprite = imageDefaults;
		}
	}
	
	IEnumerator DownloadPlayerImage( string _urlImage)
	{
		// The emptiness test reads the urlImage property, which GetInfoCallback sets to the same
		// string it passes in.
		if (string.IsNullOrEmpty(urlImage))
		{
			playerImage.sprite = imageDefaults;
			yield break;
		}
		// The flag is set before the first yield to mark the picture as loading; a failed request
		// clears it again.
		isAlreadyLoadImage = true;
		using (WWW www = new WWW(_urlImage))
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
			Texture2D texture = www.texture;
			playerImage.sprite = Sprite.Create( texture, new Rect( 0, 0, texture.width, texture.height ), new Vector2( 0.5f, 0.5f ) );
		}
	}

	IEnumerator DownloadImage( string _fbID )
	{
		// An empty id or "0" shows imageDefaults without making a request.
		if (!string.IsNullOrEmpty(_fbID)&& _fbID != "0")
		{
			string m_urlImage = "https://graph.facebook.com/" + _fbID + "/picture?type=large";
			// A later run returns here while the flag from an earlier run is still set, so one
			// picture is not fetched twice.
			if (isAlreadyLoadImage)
			{
				yield break;
			}

			isAlreadyLoadImage = true;


			// The image and its parent are switched on before the fetch, so the picture is visible
			// once it arrives.
			playerImage.transform.parent.gameObject.SetActive(true);
			playerImage.gameObject.SetActive(true);


			using (WWW www = new WWW(m_urlImage))
			{
				while (!www.isDone)
				{
					yield return null;
				}
				if (www.error != null)
				{
					print (www.error);
					isAlreadyLoadImage = false;
					playerImage.sprite = imageDefaults;

					yield break;
				}		
				Texture2D texture = www.texture;
				// Unlike the other sprites here, this one uses a bottom-left pivot and 128 pixels
				// per unit instead of the default 100.
				playerImage.sprite = Sprite.Create( texture, new Rect( 0, 0, texture.width, texture.height), new Vector2(0.0f,0.0f),128f );

			}
		}
		else
		{
			
			playerImage.sprite = imageDefaults;
		}


	}

	void FixedUpdate()
	{
		// Ranking rows leave ShowGiveup alone; other rows show it exactly while playerInProfile is
		// null, and the activeSelf checks avoid calling SetActive on every physics step.
		if (playerInProfile == null)
		{
			if(isRanking){
			}
			else
			{
				if(!ShowGiveup.activeSelf)
					ShowGiveup.SetActive(true);
			}
		}
		else
		{
			if(isRanking){
			}
			else
			{
				if(ShowGiveup.activeSelf)
					ShowGiveup.SetActive(false);
			}
		}
	}
}
