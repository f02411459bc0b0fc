using UnityEngine;

/// <summary>
/// Logs newNumber at Awake, OnEnable and Start, which Unity calls in that order for an enabled
/// object.
/// </summary>
public class TestNumber : MonoBehaviour {

	public int newNumber;
	// Use this for initialization
	void Awake () {
		// Keeps this object across scene loads, so Awake runs only once while it survives.
		DontDestroyOnLoad(this.transform.gameObject);
		print ("Awake"+newNumber);
	}
	void Start () {
		print ("Start"+newNumber);
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	void OnEnable () {
		print ("OnEnable"+newNumber);

	}
}
