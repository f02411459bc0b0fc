using UnityEngine;
using System.Collections.Generic;

//one room on the server : its id, its topic and the seated player objects
[System.Serializable]
public class GameRoomsNormal
{
    public string roomID;
    public string roomType;
    public List<GameObject> playerName = new List<GameObject>();
}
