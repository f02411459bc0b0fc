/*
 * Switches the quiz UI between the home screen and the game panel's before, during and after
 * phases by toggling GameObjects. Awake keeps one instance in UIManager.instance across scene
 * loads and destroys later copies. Start resets the score text and shows the home screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    public static UIManager instance = null;

    public GameObject homePanel;
    public GameObject gamePanel;


    public GameObject beforeGamePlay;
    public GameObject afterGamePlay;
    public GameObject gamePlay;
    public Text gameTime;
    public Text score;
    public Text question;
    public Text choice1;
    public Text choice2;
    public Text choice3;
    public Text choice4;
    public Text choice5;
    public Text choice6;



    /// <summary>
    /// Six slots by default; the inspector may resize it.
    /// </summary>
    public GameObject[] buttonsChoice = new GameObject[6];
    public Sprite choiceNormal;
    public Sprite choiceCorrect;
    public Sprite choiceWrong;
    // Use this for initialization
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
       if (instance != this)
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
    }
    void Start()
    {

        score.text = "0";

        ShowHome();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ShowHome()
    {
        homePanel.SetActive(true);
        gamePanel.SetActive(false);

    }

    public void ShowGame()
    {
        homePanel.SetActive(false);
        gamePanel.SetActive(true);
        // Entering the game panel always starts at the before phase.
        beforeGamePlay.SetActive(true);
        afterGamePlay.SetActive(false);
        gamePlay.SetActive(false);

    }

    public void ShowGamePlay()
    {
        beforeGamePlay.SetActive(false);
        afterGamePlay.SetActive(false);
        gamePlay.SetActive(true);

    }

    public void ShowEndGamePlay()
    {
        beforeGamePlay.SetActive(false);
        gamePlay.SetActive(false);
        afterGamePlay.SetActive(true);

    }


    /// <summary>
    /// Swaps the world positions of two choice buttons, then resets every button to the normal
    /// sprite; e.g. num 0 and btnum 3 trade places. Both indices must be below the array length,
    /// and every entry needs an Image.
    /// </summary>
    public void NewPositionButton(int num,int btnum)
    {
        Vector3 temp = buttonsChoice[btnum].transform.position;
        buttonsChoice[btnum].transform.position = buttonsChoice[num].transform.position;
        buttonsChoice[num].transform.position = temp;
        for ( int i = 0; i < buttonsChoice.Length; i++ )
        {
            buttonsChoice[i].GetComponent<Image> ().sprite = choiceNormal;
        }
    }
}
