/*
 * Holds test routines for quiz rooms. On each enable it shuffles the numbers 0 to 5 three times
 * through a chain of lists, and Update logs a random value every frame. Two coroutines query the
 * quiz and ranking servers and log what they return, and randomRoomID builds a random room code
 * from roomIdCharacters. OnEnable clears the shuffle lists first, so every enable starts from
 * empty lists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;
using Fan1000;
using UnityEngine.UI;
using System;

public class PlayerListGame : MonoBehaviour {
	public float score;
	public string theTime;
	public Text uiTime;
	public List<int> numbers;
	public List<int> number = new List<int>();
	public int[] randomNumbers;


	void OnEnable(){
		// Random.Range with int bounds excludes the maximum, so both values lie in 0 to 4.
		int ranNum = UnityEngine.Random.Range(0,5);
		print ("ranNum" +ranNum%1024+"_A");
		int r = UnityEngine.Random.Range (0,5);
		uniqueNumbers2.Clear();
		finishedList2.Clear();
		finishedList3.Clear();
		finishedList4.Clear();
		// uniqueNumbers2 starts as [0,1,2,3,4,5].
		for(int i=0;i<6;i++){
			uniqueNumbers2.Add(i);
		}
		for(int i=0;i<6;i++){
			// Each pass takes a random remaining value and removes it by value. For example,
			// drawing index 2 from [0..5] adds 2 and leaves [0,1,3,4,5], so finishedList2 ends as
			// a permutation of all six numbers.
			int temp = uniqueNumbers2[UnityEngine.Random.Range(0, uniqueNumbers2.Count)];
			finishedList2.Add(temp);
			uniqueNumbers2.Remove(temp);
		}
		for(int j=0;j<6;j++){
			// The values are already 0 to 5, so % 6 leaves them unchanged and Remove finds each
			// one; finishedList2 empties as finishedList3 fills.
			int temp = finishedList2[UnityEngine.Random.Range(0, finishedList2.Count)] % 6;
			finishedList3.Add(temp);
			finishedList2.Remove(temp);
		}
		for(int i=0;i<6;i++){
			// A third shuffle moves every value into finishedList4 and leaves finishedList3 empty.
			int temp = finishedList3[UnityEngine.Random.Range(0, finishedList3.Count)];
			finishedList4.Add(temp);
			finishedList3.Remove(temp);
		}
	}

	void Update(){
		int ranNum = UnityEngine.Random.Range(0,5);
		print ("ranNum" +ranNum+"_B");
	}
	void Start(){
	}

	/// <summary>
	/// Field initialisers give these lists a value before OnEnable runs, so the Clear calls there
	/// never meet null.
	/// </summary>
	public List<int> uniqueNumbers2 = new List<int>();

	public List<int> finishedList2 = new List<int>();
	public List<int> finishedList3 = new List<int>();
	public List<int> finishedList4 = new List<int>();

	public IEnumerator SetUpRoomOnline( string _roomType, string _roomId )
	{
		string url = "https://quiz-server.example/fan.php?type=question_data&subject=" + _roomType + "room_id=" + _roomId;
		
		url = "http://10.1.85.194/fan/fan.php?type=question_data&subject=5&room_id=ASedrgfiopllpodernVB";
		using (WWW www = new WWW( url ))
		{
			// Yielding the WWW object resumes the coroutine once the request is done.
			yield return www;
			if (www.error != null) {
				Debug.Log (" SetUpRoomOnline " + www.error);
			} else {
				Debug.Log(" No error ");
				Debug.Log("Json : " + www.text );
				
				// Only a JSON object that has a data key is read; anything else logs Null.
				Dictionary<string,object> dict = Json.Deserialize( www.text ) as Dictionary<string,object>;
				if( dict != null && dict.ContainsKey("data") )			
				{
					List<object> dataArray = (List<object>)dict["data"];
					for (int i = 0; i < dataArray.Count; i++) 
					{
						// Each data entry must be a JSON object, or the cast throws and ends the
						// coroutine; only the question value itself is logged, and other keys log
						// just their names.
						Dictionary<string, object> subDict = (Dictionary<string, object>)dataArray[i];
						if( subDict.ContainsKey("type") )
						{
							Debug.Log(" type ");
						}
						if( subDict.ContainsKey("id") )
						{
							Debug.Log(" id ");
						}
						if( subDict.ContainsKey("image") )
						{
							Debug.Log(" image ");
						}
						if( subDict.ContainsKey("question") )
						{
							Debug.Log(" question " + subDict["question"].ToString());
						}
						if( subDict.ContainsKey("answer") )
						{
							Debug.Log(" answer ");
						}
						if( subDict.ContainsKey("choice1") )
						{
							Debug.Log(" choice1 ");
						}
						if( subDict.ContainsKey("choice2") )
						{
							Debug.Log(" choice2 ");
						}
						if( subDict.ContainsKey("choice3") )
						{
							Debug.Log(" choice3 ");
						}
						if( subDict.ContainsKey("choice4") )
						{
							Debug.Log(" choice4 ");
						}
						if( subDict.ContainsKey("choice5") )
						{
							Debug.Log(" choice5 ");
						}
					}
				}
				else
				{
					Debug.Log("Null");
				}
			}
		}
	}
	string roomIdCharacters = "0123456789abcdefghijklmnopqrstuvwxABCDEFGHIJKLMNOPQRSTUVWXYZ";
	public string randomRoomID()
	{
		string randomDigits = string.Empty;
		for (int i = 0; i < 10; i++)
		{
			// Each of the 10 characters is drawn on its own, so characters can repeat.
			int idx = UnityEngine.Random.Range(0, roomIdCharacters.Length);
			randomDigits += roomIdCharacters[idx];
		}
		return randomDigits;
	}
	int maxNum = 20;
	public IEnumerator GetPlayerScore()
	{
		string url = "https://ranking-server.example/quiz/quiz_ranking.php";
		
		WWWForm form = new WWWForm();
		
		form.AddField("type","my_data");
		form.AddField("id_facebook","1234567890");
		
		using (WWW www = new WWW( url, form ))
		{
			// The loop polls each frame until the POST completes; an error is logged and ends the
			// coroutine.
			while(!www.isDone)
			{
				yield return null;
			}
			if (www.error != null)
			{
				Debug.Log ( www.error );
				yield break;
			}
			// The reply is parsed as a JSON array, and the raw text is logged after parsing.
			List<object> pScore = Json.Deserialize (www.text) as List<object>;
			Debug.Log( "www.text" +  www.text );			
		}
	}
}
