/*
 * Runs the ship's survival loop of fuel, food, energy, shields, four crew members, radiation
 * storms and probe trips. Update copies these values into sliders each frame, counts down an
 * active probe and calls ResourceTick about once a second. Two coroutines started from Start
 * alternate between a radiation warning and a storm, and ToggleWarning sets the flag that
 * ResourceTick reads. A probe trip starts in SendProbe and ends in GetProbeResults, and win or
 * loss conditions go to GameOverManager.GG, which sets gameOver and stops this loop.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    // Common Variables
    float probeTimer = 31f;
    /// <summary>
    /// probeTimer starts at 31, above this 30. With no probe active, Update then neither reports
    /// results nor counts down, so the timer text stays at WAIT.
    /// </summary>
    float probeTime = 30f;
    /// <summary>
    /// Seconds gathered toward the next ResourceTick. A resourceTime of 1 gives roughly one tick
    /// per second.
    /// </summary>
    float resourceTimer = 0f;
    float resourceTime = 1f;

    bool shieldsActive = false;

    bool soldierAlive = true;
    bool engiAlive = true;
    bool medAlive = true;
    bool researchAlive = true;

    /// <summary>
    /// Set by GameOverManager.GG. After that, Update only waits for a key or click to load the
    /// menu, and the radiation coroutines stop at their next start.
    /// </summary>
    public bool gameOver = false;

    public int fuel = 50;
    int food = 100;
    int energy = 50;

    int soldierHealth = 100;
    int engiHealth = 80;
    int medHealth = 80;
    int researchHealth = 60;

    int maxResources = 250;

    //Reference Variables
    GameObject shieldButton;
    ParticleSystem shieldPS;

    Text probeTimerText;
    Text ProbeResults;

    Slider fuelBar;
    Slider foodBar;
    Slider energyBar;

    Slider soldierBar;
    Slider engiBar;
    Slider medBar;
    Slider researchBar;

    GameObject soldierDead;
    GameObject engiDead;
    GameObject medDead;
    GameObject researchDead;

    // Radiation Variables
    bool radiation = false;
    GameObject radiationWarning;
    GameObject radiationDanger;
    Text radiationText;

    // Probe Variables
    public bool ProbeActive = false;
    int currentPlanetSize;

    void Start()
    {
        // References
        probeTimerText = GameObject.Find("ProbeTimer").GetComponent<Text>();
        ProbeResults = GameObject.Find("ProbeResults").GetComponent<Text>();

        fuelBar = GameObject.Find("FuelSlider").GetComponent<Slider>();
        foodBar = GameObject.Find("FoodSlider").GetComponent<Slider>();
        energyBar = GameObject.Find("EnergySlider").GetComponent<Slider>();

        soldierBar = GameObject.Find("SoldierHealth").GetComponent<Slider>();
        engiBar = GameObject.Find("EngineerHealth").GetComponent<Slider>();
        medBar = GameObject.Find("MedicHealth").GetComponent<Slider>();
        researchBar = GameObject.Find("ResearcherHealth").GetComponent<Slider>();

        soldierDead = GameObject.Find("SoldierDead");
        engiDead = GameObject.Find("EngiDead");
        medDead = GameObject.Find("MedDead");
        researchDead = GameObject.Find("ResearchDead");

        soldierDead.SetActive(false);
        engiDead.SetActive(false);
        medDead.SetActive(false);
        researchDead.SetActive(false);

        shieldButton = GameObject.Find("ShieldsButton");
        shieldButton.transform.FindChild("Text").GetComponent<Text>().color = Color.red;

        radiationWarning = GameObject.Find("Warning");
        radiationDanger = GameObject.Find("Danger");
        radiationText = GameObject.Find("WarningText").GetComponent<Text>();

        radiationWarning.SetActive(false);
        radiationDanger.SetActive(false);
        radiationText.text = string.Empty;

        shieldPS = GameObject.Find("ShieldPS").GetComponent<ParticleSystem>();

        // Other
        probeTimerText.text = "WAIT";
        gameObject.GetComponent<SolarSystemManager>().GetSystemInfo();
        // Starts the storm cycle. RadiationWarn and RadiationStorm start each other by name, so
        // the cycle runs until gameOver stops one of them.
        StartCoroutine("RadiationWarn");
    }

    public void ConvertFuel()
    {
        // At the energy cap nothing happens, and the stranded check below is skipped as well.
        if (energy == maxResources)
            return;

        if (fuel > 0)
        {
            fuel--;
            // Each unit of fuel gives 5 energy, capped at maxResources, so from 248 energy one
            // conversion lands on 250.
            energy = Mathf.Min(maxResources, energy + 5);
        }

        // Stranded check: with less than the 100 fuel a warp costs, no unexplored planets in this
        // system and no probe out, GG(1) ends the game as a defeat.
        if (fuel < 100 && gameObject.GetComponent<SolarSystemManager>().planetsRemaining < 1 && !ProbeActive)
        {
            gameObject.GetComponent<GameOverManager>().GG(1);
        }
    }

    public void ToggleShields()
    {
        // Turning shields off costs nothing. Turning them on needs at least 2 energy and takes 2
        // at once, and ResourceTick then charges 2 per tick.
        if (shieldsActive)
        {
            shieldsActive = false;
            shieldButton.transform.FindChild("Text").GetComponent<Text>().color = Color.red;
            shieldPS.Stop();
            gameObject.GetComponent<AudioManager>().PlaySound("ShieldsDown");
        }
        else if (energy > 1)
        {
            shieldsActive = true;
            shieldButton.transform.FindChild("Text").GetComponent<Text>().color = Color.green;
            gameObject.GetComponent<AudioManager>().PlaySound("ShieldsUp");
            shieldPS.Play();
            energy -= 2;
        }
    }

    public void SendProbe(int time, int size)
    {
        // Setting the timer below probeTime makes Update count up to time, the planet's distance
        // in seconds, and report when it gets there.
        probeTimer = 0f;
        probeTime = time;
        ProbeActive = true;
        currentPlanetSize = size;
        gameObject.GetComponent<AudioManager>().PlaySound("ProbeSend");
    }

    void GetProbeResults()
    {
        gameObject.GetComponent<AudioManager>().PlaySound("ProbeReport");
        int foodFound = 0;
        int fuelFound = 0;
        bool enemyPlanet = false;
        bool platform = false;

        // Sizes outside 1 to 5 find nothing. Integer Random.Range leaves out its upper bound, so
        // size 1 gives 20 to 35 food and 50 to 75 fuel, and Random.Range(0, 10) < 2 passes 2 times
        // in 10.
        switch(currentPlanetSize)
        {
            case 1: // Barren Planetoid
                foodFound = Random.Range(20, 36);
                fuelFound = Random.Range(50, 76);

                if (Random.Range(0,10) < 2)
                    enemyPlanet = true;

                break;

            case 2: // Rocky Planet
                foodFound = Random.Range(35, 76);
                fuelFound = Random.Range(50, 101);

                if (Random.Range(0, 10) < 3)
                    enemyPlanet = true;

                break;

            case 3: // Standard Planet
                foodFound = Random.Range(40, 101);
                fuelFound = Random.Range(75, 126);

                if (Random.Range(0, 10) < 5)
                    enemyPlanet = true;

                break;

            case 4: // Large Planet
                foodFound = Random.Range(75, 151);
                fuelFound = Random.Range(100, 151);
                
                if (Random.Range(0, 10) < 6)
                    enemyPlanet = true;

                // Only sizes 4 and 5 can find a platform, which ends the game as a victory through
                // GG(3).
                if (Random.Range(0, 10) < 2)
                    platform = true;

                break;

            case 5: // Anomaly Planet
                foodFound = Random.Range(100, 201);
                fuelFound = Random.Range(100, 201);

                if (Random.Range(0, 10) < 8)
                    enemyPlanet = true;

                if (Random.Range(0, 10) < 5)
                    platform = true;

                break;
        }

        // Found amounts are clamped to maxResources, so 230 food plus 40 found stays at 250.
        food = Mathf.Min(maxResources, food + foodFound);
        fuel = Mathf.Min(maxResources, fuel + fuelFound);

        string results = "   Probe Results:\n";
        results += fuelFound + " fuel acquired\n";
        results += foodFound + " food acquired\n";

        ProbeResults.text = results;
        gameObject.GetComponent<ConsoleManager>().ProbePressed();

        if (platform)
        {
            gameObject.GetComponent<GameOverManager>().GG(3);
        }

        // Same stranded check as in ConvertFuel but without the probe test, since this runs as the
        // probe finishes. planetsRemaining was refreshed when the probe was sent.
        if (fuel < 100 && gameObject.GetComponent<SolarSystemManager>().planetsRemaining < 1)
        {
            gameObject.GetComponent<GameOverManager>().GG(1);
        }
    }

    /// <summary>
    /// One warning cycle: a random 15 to 45 second wait, the warning for 3 seconds, then the storm
    /// coroutine takes over.
    /// </summary>
    IEnumerator RadiationWarn()
    {
        if (gameOver)
            yield break;

        // Wait 15 to 45 seconds to do the warning
        yield return new WaitForSeconds(Random.Range(15f, 45f));

        ToggleWarning(1); // Warning On

        // Wait 3 seconds to turn on danger
        yield return new WaitForSeconds(3f);

        StartCoroutine("RadiationStorm");
    }

    /// <summary>
    /// State 0 clears everything, 1 shows the warning and plays its sound, and 2 swaps the warning
    /// for the danger display.
    /// </summary>
    void ToggleWarning(int state)
    {
        switch(state)
        {
            case 0: // Nothing On
                radiation = false;
                radiationWarning.SetActive(false);
                radiationDanger.SetActive(false);
                radiationText.text = string.Empty;
                break;
            case 1: // Warning On
                radiationWarning.SetActive(true);
                gameObject.GetComponent<AudioManager>().PlaySound("Warn");
                radiationText.text = "Warning: Radiation";
                break;
            case 2: // Danger On
                // Only the danger state turns damage on, so during the warning phase ResourceTick
                // does no harm.
                radiation = true;
                radiationWarning.SetActive(false);
                radiationDanger.SetActive(true);
                radiationText.text = "Danger: Radiation";
                break;
        }
    }

    /// <summary>
    /// Holds danger for a random 3 to 10 seconds, clears the display, then starts the next warning
    /// cycle.
    /// </summary>
    IEnumerator RadiationStorm()
    {
        if (gameOver)
            yield break;

        ToggleWarning(2); // Danger On

        // Storm lasts from 3 to 10 seconds
        yield return new WaitForSeconds(Random.Range(3f, 10f));

        ToggleWarning(0); // All off

        StartCoroutine("RadiationWarn");
    }

    /// <summary>
    /// Each tick costs 1 food, or 1 health per crew member once food is out. Shields cost 2 energy
    /// and block radiation; without them a storm costs 2 health each, so an unshielded, starving
    /// crew loses 3 per tick.
    /// </summary>
    void ResourceTick()
    {
        if (food > 0)
        {
            food--;
        }
        else
        {
            soldierHealth--;
            engiHealth--;
            medHealth--;
            researchHealth--;
        }

        if (shieldsActive)
        {
            if (energy > 1)
            {
                energy -= 2;
            }
            else
            {
                // With under 2 energy the shields switch themselves off, which lets radiation
                // reach the crew from the next tick.
                ToggleShields();
            }
        }
        else if (radiation)
        {
            soldierHealth -= 2;
            engiHealth -= 2;
            medHealth -= 2;
            researchHealth -= 2;
        }

        // Health can fall below zero. Any value at or under 0 marks that member dead and shows its
        // dead marker.
        if (soldierHealth <= 0)
        {
            soldierAlive = false;
            soldierDead.SetActive(true);
        }
        if (engiHealth <= 0)
        {
            engiAlive = false;
            engiDead.SetActive(true);
        }
        if (medHealth <= 0) 
        {
            medAlive = false;
            medDead.SetActive(true);
        }
        if (researchHealth <= 0)
        {
            researchAlive = false;
            researchDead.SetActive(true);
        }
    }

    void Update()
    {
        if (gameOver)
        {
            if (Input.anyKeyDown || Input.GetMouseButtonDown(0))
                Application.LoadLevel("MenuScene");

            return;
        }

        // With all four crew dead, the game ends as a defeat. GG sets gameOver, so the next frame
        // takes the early return.
        if (!soldierAlive && !engiAlive && !medAlive && !researchAlive)
        {
            gameObject.GetComponent<GameOverManager>().GG(0);
        }

        // Update Sliders
        fuelBar.value = fuel;
        foodBar.value = food;
        energyBar.value = energy;

        // A dead member's bar is no longer written, so it keeps its last value.
        if (soldierAlive)
            soldierBar.value = soldierHealth;
        if (engiAlive)
            engiBar.value = engiHealth;
        if (medAlive)
            medBar.value = medHealth;
        if (researchAlive)
            researchBar.value = researchHealth;

        // Handle Probe Timer
        if (probeTimer >= probeTime && ProbeActive)
        {
            // Runs once an active probe's countdown has finished. ProbeActive is cleared before
            // GetSystemInfo so that the call shows the probe buttons again.
            GetProbeResults();
            ProbeActive = false;
            probeTimerText.text = "WAIT";
            gameObject.GetComponent<SolarSystemManager>().GetSystemInfo();
        }
        else if (probeTimer < probeTime)
        {
            // The timer moves on before the text is built, so the display shows the time left
            // after this frame.
            probeTimer += Time.deltaTime;
            // Minutes
            if (probeTime - probeTimer > 60f)
            {
                // Seconds are the first characters of the float text, truncated: under 10 one,
                // padded, so 65.2 shows 1:05 (and 61 shows 1:01); else two, so 95.3 shows 1:35.
                if (Mathf.Repeat(probeTime - probeTimer, 60) < 10)
                    probeTimerText.text = Mathf.FloorToInt((probeTime - probeTimer) / 60).ToString() + ":0" + Mathf.Repeat(probeTime - probeTimer, 60).ToString().Substring(0, 1);
                else
                    probeTimerText.text = Mathf.FloorToInt((probeTime - probeTimer) / 60).ToString() + ":" + Mathf.Repeat(probeTime - probeTimer, 60).ToString().Substring(0, 2);
            }

            // < 10
            else if (probeTime - probeTimer < 10f && probeTime - probeTimer > 0f)
            {
                // Under 10 seconds, the first character of the float text is the whole second, so
                // 7.4 left shows 0:07.
                probeTimerText.text = "0:0" + (probeTime - probeTimer).ToString().Substring(0, 1);
            }

            // Really close to 0
            else if (probeTime - probeTimer <= 0f)
            {
                probeTimerText.text = "0:00";
            }

            // < 60
            else
            {
                // Between 10 and 60 seconds, the first two characters are the whole seconds, so
                // 42.8 left shows 0:42.
                probeTimerText.text = "0:" + (probeTime - probeTimer).ToString().Substring(0, 2);
            }
        }

        // Handle Resource Timer
        if (resourceTimer < resourceTime)
        {
            resourceTimer += Time.deltaTime;
        }
        else
        {
            // The frame that reaches resourceTime resets to 0 without adding its delta, so the
            // overshoot is lost and ticks come slightly more than a second apart.
            resourceTimer = 0f;
            ResourceTick();
        }
    }
}
