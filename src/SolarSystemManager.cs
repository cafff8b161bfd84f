/*
 * Keeps the list of solar systems and the current index, lists the current system's unexplored
 * planets with matching probe buttons, sends probes and warps between systems. Index 0 is the
 * empty home system, and play starts at the last of six; reaching index 0 ends the game as a
 * victory. GetSystemInfo also stores planetsRemaining for GameManager's stranded check.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;

public class SolarSystemManager : MonoBehaviour
{
    public List<SolarSystem> SolarSystems = new List<SolarSystem>();

    Text SolarSystemInfo;
    GameObject ProbeArray;
    ParticleSystem warpPS;

    public int currentSystem = 5;
    public int planetsRemaining = 1;

    void Start()
    {
        SolarSystemInfo = GameObject.Find("SolarSystemInfo").GetComponent<Text>();
        ProbeArray = GameObject.Find("SendArray");
        warpPS = GameObject.Find("WarpPS").GetComponent<ParticleSystem>();
        // Six systems: home at index 0, then tiers 1, 2, 1, 1 and 1, which matches currentSystem
        // starting at 5.
        GenerateSolarSystem(0);
        GenerateSolarSystem(1);
        GenerateSolarSystem(2);
        GenerateSolarSystem(1);
        GenerateSolarSystem(1);
        GenerateSolarSystem(1);

        GetSystemInfo();
    }

    void GenerateSolarSystem(int tier)
    {
        SolarSystem newSystem = new SolarSystem();
        newSystem.Init(tier);
        SolarSystems.Add(newSystem);
    }

    public void SendProbePressed(int index)
    {
        // The index counts only unexplored planets in list order, the same order in which
        // GetSystemInfo numbers them and turns on buttons, so button i probes shown planet i+1.
        Planet planet = SolarSystems[currentSystem].Planets.FindAll(p => !p.explored)[index];

        gameObject.GetComponent<GameManager>().SendProbe(planet.distance, planet.size);
        planet.explored = true;

        GetSystemInfo();
    }

    public void WarpForward()
    {
        gameObject.GetComponent<GameManager>().fuel -= 100;

        // A new system is made only when warping past the last one, and its tier rises with the
        // index: 2 below 7, 3 below 10, then 4.
        if (currentSystem == SolarSystems.Count - 1)
        {
            if (currentSystem < 7)
                GenerateSolarSystem(2);
            else if (currentSystem < 10)
                GenerateSolarSystem(3);
            else
                GenerateSolarSystem(4);
        }

        currentSystem += 1;
        gameObject.GetComponent<ConsoleManager>().SSIPressed();

        gameObject.GetComponent<AudioManager>().PlaySound("Warp");
        warpPS.Play();
    }

    public void WarpBackward()
    {
        gameObject.GetComponent<GameManager>().fuel -= 100;

        currentSystem -= 1;

        gameObject.GetComponent<ConsoleManager>().SSIPressed();
        warpPS.Play();
        gameObject.GetComponent<AudioManager>().PlaySound("Warp");
    }

    public void GetSystemInfo()
    {
        string resultString = "   System Info:\n";
        int count = 1;

        foreach (Planet planet in SolarSystems[currentSystem].Planets)
        {
            if (!planet.explored)
            {
                resultString += "Planet " + count + ": Tier " + planet.size + ", " + planet.distance + "s\n";
                count++;
            }
        }

        if (count == 1)
        {
            resultString += "No more planets to explore in this system.";
        }

        // count starts at 1, so with three unexplored planets it ends at 4 and planetsRemaining is
        // 3.
        planetsRemaining = count - 1;
        SolarSystemInfo.text = resultString;

        foreach (Transform pButton in ProbeArray.transform)
        {
			pButton.gameObject.SetActive(false);
        }

        // While a probe is out, every button stays hidden; GameManager calls this again when the
        // probe returns.
        if (gameObject.GetComponent<GameManager>().ProbeActive)
            return;

        for (int i = 0; i < count-1; ++i)
        {
            ProbeArray.transform.GetChild(i).gameObject.SetActive(true);
        }
    }

    void Update()
    {
        if (currentSystem < 1)
            gameObject.GetComponent<GameOverManager>().GG(2);
    }
}
