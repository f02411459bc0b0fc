using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class TestAddScire : MonoBehaviour {

	void OnEnable () {
	}

	/// <summary>
	/// Posts one score for a fixed profile id and subject; the float is sent with a dot for decimals,
	/// whatever the device's culture.
	/// </summary>
	public IEnumerator AddScore (ObscuredFloat _newScore){
		string url = "https://quiz.example/fan.php?";  
		WWWForm form = new WWWForm(); 
		form.AddField("type", "add_score"); 
		form.AddField("id_facebook", "100000000000001"); 
		form.AddField("score", ((float)_newScore).ToString(System.Globalization.CultureInfo.InvariantCulture)); 
		form.AddField("subject", "Topic_004");
		using (WWW www = new WWW(url,form))  
		{ 
			// The coroutine pauses here until the request completes; error is null only on
			// success.
			yield return www;   
			if (www.error != null) { 
				print(www.error);
			}else{  
				print (www.text);
			} 
		}
	}
}
