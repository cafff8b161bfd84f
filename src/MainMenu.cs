/*
 * Loads the game scene and swaps the menu between its buttons and an instructions overlay. The
 * five objects are assigned as public fields.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour {

    public GameObject playButton;
    public GameObject credit;
    public GameObject helpButton;
    public GameObject InstBackdrop;
    public GameObject Inst;

	// Use this for initialization
	void Start () {
	
	}

    public void NewGame()
    {
        Application.LoadLevel("GameScene");
    }

    /// <summary>
    /// Hides the play, help and credit objects so that only the instructions show; HideInstructions
    /// brings all three back.
    /// </summary>
    public void ShowInstructions()
    {
        playButton.SetActive(false);
        helpButton.SetActive(false);
        credit.SetActive(false);

        InstBackdrop.SetActive(true);
        Inst.SetActive(true);
    }

    public void HideInstructions()
    {
        playButton.SetActive(true);
        helpButton.SetActive(true);

        InstBackdrop.SetActive(false);
        Inst.SetActive(false);

        credit.SetActive(true);
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
