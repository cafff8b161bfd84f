/*
 * Shows the end screen with its result text and stops play by marking both the console and
 * GameManager as over.
 */
using UnityEngine;

public class GameOverManager : MonoBehaviour {
	
    // Variables
    GameObject GameOver;

	// Use this for initialization
	void Start () {
        GameOver = GameObject.Find("GameOverScreen");
        GameOver.SetActive(false);
	}
	
    /// <summary>
    /// victoryIndex 0 means the crew is dead, 1 stranded, 2 back home and 3 a platform found. Any
    /// other value leaves the text empty. GameManager passes 0, 1 and 3, and SolarSystemManager
    /// passes 2.
    /// </summary>
    public void GG(int victoryIndex)
    {
        GameOver.SetActive(true);
        // Hides both console panels and makes the console buttons ignore presses.
        gameObject.GetComponent<ConsoleManager>().GameOver();
        gameObject.GetComponent<GameManager>().gameOver = true;

        UnityEngine.UI.Text text = GameOver.GetComponent<UnityEngine.UI.Text>();
        string resultText = string.Empty;

        switch(victoryIndex)
        {
            case 0: // crew dead
                resultText = "   DEFEAT:\nYou failed to keep your crew alive.";
                break;
            case 1: // fuel / no planets
                resultText = "   DEFEAT:\nNot enough fuel to warp, and no more fuel to scavenge, you drift endlessly awaiting your inevitable demise.";
                break;
            case 2: // fuel / no planets / at home
                resultText = "   VICTORY:\nYou arrive back home at Earth. Your mission may have failed, but at least you made it home alive.";
                break;
            case 3: // Victory, sent probe to maximum system
                resultText = "   VICTORY:\nYou've found a habitable planet with signs of life. Your mission is a success and you may just make it out of this alive.";
                break;
        }

        text.text = resultText;

    }

	// Update is called once per frame
	void Update () {
	
	}
}
