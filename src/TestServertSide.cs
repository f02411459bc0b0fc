/*
 * Starts a UNet server listening on port 8888 and logs each client connection. SendNetInitMsg
 * builds a NetInit with net version 14 and version 0.1.4.
 */
using UnityEngine;
using UnityEngine.Networking;
public class TestServertSide : NetworkBehaviour {

	public const int NET_MSG_ID = 1;
	void Start()
	{
		NetworkServer.Listen(8888);
		Debug.Log("Registering server callbacks");
		NetworkServer.RegisterHandler(MsgType.Connect, OnConnected);
	}	
	void OnConnected(NetworkMessage netMsg)
	{
		Debug.Log("Client connected");
	}
	public void SendNetInitMsg(int nc,
		short sPassword, 
		short iNC, 
		short iResult, 
		short iPlayerID)
	{
		Debug.Log("SendNetInitMsg");
		NetInit initMsg = new NetInit();
		// 14 differs from the client's sNetVersion (12), so a client reading this in
		// ReceiveNetInitResult would log that it needs an update.
		initMsg.sNetVersion = 14;
		initMsg.sMajorVersion = 0;
		initMsg.sMinorVersion = 1;
		initMsg.sPatchVersion = 4;
	}
	public void ReceiveNetInitMsg(NetworkMessage netMsg)
	{
	
		Debug.Log("ReceiveNetInitMsg");
		SendNetInitMsg(netMsg.conn.connectionId,1,1,1,1);
	}
	 
	void UNetVersion()
	{

	}
	public override bool OnSerialize (NetworkWriter writer, bool forceAll)
	{
		// return true means data was dirty and was serialized
		return false;
	}

	public override void OnDeserialize (NetworkReader reader, bool initialState)
	{

	}
}
