using UnityEngine;
using UnityEngine.Networking;

//client of the room server
public class NetworkMasterClient : MonoBehaviour
{
    public static NetworkMasterClient singleton;

    //a join may be sent
    public bool clickJoint = true;
    public GameObject playerGamePlay;

    void Awake()
    {
        singleton = this;
    }

    //start the game client
    public void InitializeClient()
    {
        if (NetworkManager.singleton.client != null)
        {
            Debug.Log("Already connected");
            return;
        }
        NetworkManager.singleton.StartClient();
    }

    //stop the game client
    public void ResetClient()
    {
        NetworkManager.singleton.StopClient();
        clickJoint = true;
    }
}
