/*
 * Switches the console between a solar system info panel, a probe results panel and a plain status
 * view by showing or hiding their objects; once GameOver sets its flag, the three button handlers
 * do nothing.
 */
using UnityEngine;

public class ConsoleManager : MonoBehaviour {
	
    //Variables
    GameObject SSIText;
    GameObject ProbeResults;

    bool gameOver;

	// Use this for initialization
	void Start () {
        SSIText = GameObject.Find("SolarSystemInfo");
        ProbeResults = GameObject.Find("ProbeResults");
        ProbeResults.SetActive(false);
	}
	
    public void SSIPressed()
    {
        if (gameOver)
            return;

        SSIText.SetActive(true);
        // Rewrites the system info text so that the panel shows the current system when it
        // appears.
        GetComponent<SolarSystemManager>().GetSystemInfo();

        ProbeResults.SetActive(false);
    }

    public void StatusPressed()
    {
        if (gameOver)
            return;

        ProbeResults.SetActive(false);
        SSIText.SetActive(false);
    }

    public void ProbePressed()
    {
        if (gameOver)
            return;

        ProbeResults.SetActive(true);
        SSIText.SetActive(false);
    }

    public void GameOver()
    {
        ProbeResults.SetActive(false);
        SSIText.SetActive(false);
        gameOver = true;
    }

	// Update is called once per frame
	void Update () {
	
	}
}
