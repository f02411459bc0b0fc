/*
 * Shows a nickname in two UI text boxes and can post a nickname-setting form to a server. The
 * object survives scene loads. Each time it is enabled, box1 shows test1, and box2 shows test1
 * after HelperClass.ProcessNewString, a result also kept in test2. SaveNickName is a coroutine, so
 * it must be run with StartCoroutine; it sends fixed field values and only logs the reply.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class NickNameSaver : MonoBehaviour {

    public Text box1;
    public Text box2;

    public string test1;
    public string test2;


    void Awake() {
        DontDestroyOnLoad(transform.gameObject);
    }

    public void OnEnable() {
        box1.text = test1;
        test2 = HelperClass.ProcessNewString(test1);
        box2.text = test2;
    }

    public IEnumerator SaveNickName() {
        string url = "http://game-server.example/save.php?";

        WWWForm form = new WWWForm();
        form.AddField("type", "set_nickname");
        form.AddField("id_facebook", "100000000000000");
        form.AddField("nickname", "FFFFFFFFFFF");

        using (WWW www = new WWW(url, form)) {
            yield return www;
            Debug.Log("returned data" + www.text);
            print("yield return www");
            print(www.isDone);
            while (!www.isDone) {
                Debug.Log(www.error);
                yield return null;
            }
            print("3");
            // A non-null error means the request failed; either branch only logs and yields one
            // frame.
            if (www.error != null) {
                Debug.Log("request error: " + www.error);
                yield return null;
            }
            else {
                Debug.Log("request success");
                Debug.Log("returned data" + www.text);
                yield return null;
            }
            print("4");
        }
    }

    // Update is called once per frame
    void Update() {

    }
}
