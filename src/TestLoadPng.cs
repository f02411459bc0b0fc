/*
 * Downloads remote images and shows them as sprites on UI Images. Start launches one coroutine for
 * each of the first two URL and Image pairs. Each coroutine waits for its download, loads the
 * bytes into a texture, wraps it in a centred sprite named after the URL and assigns it, or logs
 * the error.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class TestLoadPng : MonoBehaviour {

    public string url1;
	public Image bigImageSprite1;

	public string url2;
	public Image bigImageSprite2;

	public string url3;
	public Image bigImageSprite3;
	public void Start()
	{

		StartCoroutine( downloadImg1( url1 ) );
		StartCoroutine( downloadImg2( url2 ) );
	}

	// big texture
	IEnumerator downloadImg1( string _url )
	{
		
		// A 1x1 placeholder; LoadImageIntoTexture resizes it to the downloaded image, so the
		// sprite's Rect uses the real size, e.g. 512x256.
		Texture2D texture = new Texture2D(1,1);
		print (" downloadImg1  _url"+_url);
		WWW www = new WWW( _url );
		
		yield return www;
		print (" yield return www  " +www.error);
		if( www.error == null )
		{
			www.LoadImageIntoTexture( texture );
			Sprite image = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
			image.name = _url;
			bigImageSprite1.sprite = image;

		}
		else
		{
			print( "BIG error :" + www.error);
		}	
		// Runs after success and after an error alike, releasing the request either way.
		www.Dispose();
	}

	IEnumerator downloadImg2( string _url )
	{

		Texture2D texture = new Texture2D(1,1);

		print (" downloadImg1  _url"+_url);
		WWW www = new WWW( _url );

		yield return www;
		print (" yield return www  " +www.error);
		if( www.error == null )
		{
			www.LoadImageIntoTexture( texture );
			Sprite image = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
			image.name = _url;
			bigImageSprite2.sprite = image;

		}
		else
		{
			print( "BIG error :" + www.error);
		}	
		www.Dispose();
	}
	IEnumerator downloadImg3( string _url )
	{

		Texture2D texture = new Texture2D(1,1);
		WWW www = new WWW( _url );

		yield return www;
		if( www.error == null )
		{
			www.LoadImageIntoTexture( texture );
			Sprite image = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
			image.name = _url;
			bigImageSprite3.sprite = image;

		}
		else
		{
			print( "BIG error :" + www.error);
		}	
		www.Dispose();
	}

}
