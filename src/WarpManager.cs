/*
 * Each frame copies the fuel into a slider, shows the current system index as the number of warps
 * left to reach home, and enables or blocks the warp buttons.
 */
using UnityEngine;

public class WarpManager : MonoBehaviour {

    UnityEngine.UI.Text warpsHome;
    UnityEngine.UI.Slider fuelToWarp;
    UnityEngine.UI.Button warpForward, warpHome;

    int remainingWarps;
    int availableFuel;

	// Use this for initialization
	void Start () {
        warpsHome = GameObject.Find("WarpsHomeCounter").GetComponent<UnityEngine.UI.Text>();
        fuelToWarp = GameObject.Find("FueltoWarpSlider").GetComponent<UnityEngine.UI.Slider>();
        warpForward = GameObject.Find("WarpForward").GetComponent<UnityEngine.UI.Button>();
        warpHome = GameObject.Find("WarpHome").GetComponent<UnityEngine.UI.Button>();
	}

    // Update is called once per frame
    void Update()
    {
        availableFuel = gameObject.GetComponent<GameManager>().fuel;
        fuelToWarp.value = availableFuel;
        remainingWarps = gameObject.GetComponent<SolarSystemManager>().currentSystem;
        warpsHome.text = remainingWarps.ToString();

        // A warp costs 100 fuel, so below that both buttons are disabled and the bar turns red.
        if (availableFuel < 100)
        {
            warpForward.interactable = false;
            warpHome.interactable = false;
            fuelToWarp.transform.FindChild("Fill Area").FindChild("Fill").GetComponent<UnityEngine.UI.Image>().color = Color.red;
        }
        else
        {
            // With enough fuel, the buttons are enabled only when no probe is out; during a probe
            // they keep whatever state they had.
            if (!gameObject.GetComponent<GameManager>().ProbeActive)
            {
                warpForward.interactable = true;
                warpHome.interactable = true;
            }
            fuelToWarp.transform.FindChild("Fill Area").FindChild("Fill").GetComponent<UnityEngine.UI.Image>().color = Color.green;
        }
    }
}
