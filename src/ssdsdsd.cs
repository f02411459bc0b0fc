/*
 * Start fills objListOrder with six fixed numbers and sorts them in place. Update rebuilds the
 * list of every object tagged Player on each frame. NewObject spawns a copy of the player prefab.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.Networking;


public class ssdsdsd : MonoBehaviour
{
    public GameObject player;
    public List<int> SortedList;
    public List<GameObject> findPlayerOnServer = new List<GameObject>();
    public List<int> objListOrder = new List<int>();
    private int temobjListOrder;

    // Use this for initialization
    void Start()
    {
        objListOrder.Add(23);
        objListOrder.Add(50);
        objListOrder.Add(12);
        objListOrder.Add(11);
        objListOrder.Add(26);
        objListOrder.Add(3);

        // For each position y, the inner loop swaps in any larger value found anywhere in the
        // list, which leaves the list in ascending order: 3, 11, 12, 23, 26, 50. For example, when
        // y is 0, 50 moves to index 0 first, and later passes push it to the end.
        for (int y = 0; y < objListOrder.Count; y++)
        {
            for (int o = 0; o < objListOrder.Count; o++)
            {
                if (objListOrder[o] > objListOrder[y])
                {
                    temobjListOrder = objListOrder[o];
                    objListOrder[o] = objListOrder[y];
                    objListOrder[y] = temobjListOrder;
                }
            }
        }
    }

    IEnumerator StartCheckLoadAllDone()
    {
        bool doloop = true;
        // Run as a coroutine, each pass prints once and then waits one frame for as long as doloop
        // stays true.
        while (doloop)
        {
            print("ffff");

            yield return null;
        }

        yield return null;

    }

    // Update is called once per frame
    void Update()
    {
        // This assigns a new list each frame, so a reference kept from an earlier frame will not
        // see later changes.
        findPlayerOnServer = GameObject.FindGameObjectsWithTag("Player").ToList();



    }
    public void NewObject()
    {

        Instantiate(player);
    }
}
