/*
 * Connects a UNet client to a server and exchanges a version handshake. Awake stores the
 * singleton, builds the NetworkClient and keeps the object across scenes. When the Connect
 * callback fires, OnConnected sends a NetInit. A reply arriving under the same message id is read
 * by ReceiveNetInitResult and compared with the client's net version. NetInit and Result define
 * the wire format for the handshake and for a result code.
 */
using UnityEngine;
using UnityEngine.Networking;

public class NetInit : MessageBase
{
	public short sNetVersion;
	public short sMajorVersion;
	public short sMinorVersion;
	public short sPatchVersion;
	/// <summary>
	/// Each field is written as a packed unsigned 32-bit value, so small versions take one byte; a
	/// negative short becomes a large uint and reads back as the same short in Deserialize.
	/// </summary>
	public override void Serialize (NetworkWriter writer)
	{
		writer.WritePackedUInt32 ((uint)sNetVersion);
		writer.WritePackedUInt32 ((uint)sMajorVersion);
		writer.WritePackedUInt32 ((uint)sMinorVersion);
		writer.WritePackedUInt32 ((uint)sPatchVersion);
	}

	/// <summary>
	/// Fields must be read in the order Serialize wrote them.
	/// </summary>
	public override void Deserialize (NetworkReader reader)
	{
		sNetVersion = (short)reader.ReadPackedUInt32 ();
		sMajorVersion = (short)reader.ReadPackedUInt32 ();
		sMinorVersion = (short)reader.ReadPackedUInt32 ();
		sPatchVersion = (short)reader.ReadPackedUInt32 ();
	}
}
public class Result : MessageBase 
{
	public int iResult;
	public override void Serialize (NetworkWriter writer)
	{
		writer.WritePackedUInt32 ((uint)iResult);
	}
	public override void Deserialize (NetworkReader reader)
	{
		iResult = (int)reader.ReadPackedUInt32 ();
	}
}

public class TestClientSide : NetworkBehaviour {
	public const short sNetVersion = 12;
	public const int INIT_MSG_ID = 1000;
	public const int RESULT_MSG_ID = 0;
	public const short INIT_MSG_IDD = 100;
	public static TestClientSide Instance;
	public NetworkClient client;
	public int iServerPort = 4000;
	public string sHostName = "localhost";

	/// <summary>
	/// The client is created during Awake; the init message goes once its connection completes.
	/// </summary>
	void Awake ()
	{
		Instance = this;
		InitialiseClient ();
		DontDestroyOnLoad (this.gameObject);
	}

	// Use this for initialization
	public void InitialiseClient () {
		Debug.Log ("InitialiseClient");
		client = new NetworkClient();
		client.Connect(sHostName, iServerPort);
		client.RegisterHandler(MsgType.Connect, OnConnected);
		// The handshake uses sNetVersion (12) as its message id, both here and in SendNetInitMsg.
		client.RegisterHandler(sNetVersion, ReceiveNetInitResult);
	}
	public void SendNetInitMsg()
	{
		Debug.Log("SendNetInitMsg");
		NetInit initMsg = new NetInit();

		client.Send(sNetVersion, initMsg);
	}

	public void ReceiveNetInitResult(NetworkMessage netMsg)
	{
		Debug.Log("ReceiveNetInitResult");
		NetInit initMsg = netMsg.ReadMessage<NetInit>();
		if(initMsg.sNetVersion != sNetVersion)
		{
			Debug.Log("NeedtoUpdateCLIENT:NETWORKVERSION");
		}
	}

	void OnConnected(NetworkMessage netMsg)
	{
		Debug.Log("Client connected");
		SendNetInitMsg();
	}
	void OnConnectedToServer()
	{
		Debug.Log("Connected to server");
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
