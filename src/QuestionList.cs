/*
 * Holds one quiz question as a record Unity can serialize: its type, id, image name, question
 * text, answer and five choices.
 */
using UnityEngine;

[System.Serializable]
public class QuestionList
{
    public string type;
    public string id;
    public string image;
    public string question;
    public string answer;
    public string choice1;
    public string choice2;
    public string choice3;
    public string choice4;
    public string choice5;
    /// <summary>
    /// The constructor does not set this or gameImage, so a new instance starts with haveImage
    /// false and gameImage null.
    /// </summary>
    public bool haveImage;
    public Sprite gameImage;

    public QuestionList(string _type, string _id, string _image, string _question, string _answer, string _choice1, string _choice2, string _choice3, string _choice4, string _choice5)
    {
        type = _type;
        id = _id;
        image = _image;
        question = _question;
        answer = _answer;
        choice1 = _choice1;
        choice2 = _choice2;
        choice3 = _choice3;
        choice4 = _choice4;
        choice5 = _choice5;
    }
}
