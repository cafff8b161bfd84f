/*
 * Drives the game's scenes through Host one 1/64-second frame at a time and checks what the loaded
 * scene shows: slider values, the text of active Text objects, which objects GameObject.Find still
 * reaches, and the sounds recorded in AudioSource.Played. Most tests begin with NewGame, which
 * loads GameScene and steps one frame so Start and a first Update have run. Helpers reach the
 * managers on the Managers object to set state directly, such as the current system's planets or
 * the fuel, and then click buttons by name as a player would.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is static: one scene at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// Throws where the object is hidden, since Find only returns objects active in the hierarchy.
    /// </summary>
    static float Value(string name) { return GameObject.Find(name).GetComponent<Slider>().value; }

    /// <summary>
    /// The text of an active Text, or null where it is hidden.
    /// </summary>
    static string Shown(string name) { return GameObject.Find(name)?.GetComponent<Text>().text; }

    /// <summary>
    /// Counts the info panel's lines that begin with "Planet ", one per planet it lists; this
    /// throws while the panel is hidden.
    /// </summary>
    static int ListedPlanets() { return Shown("SolarSystemInfo").Split('\n').Count(line => line.StartsWith("Planet ")); }

    /// <summary>
    /// Counts the probe buttons the game left switched on, out of the eight Host makes under
    /// SendArray.
    /// </summary>
    static int ProbeButtons() { return GameObject.Find("SendArray").transform.Cast<Transform>().Count(t => t.gameObject.activeSelf); }

    static SolarSystemManager Systems() { return GameObject.Find("Managers").GetComponent<SolarSystemManager>(); }

    /// <summary>
    /// Steps frames until the condition holds, at most the given seconds; returns the time taken.
    /// </summary>
    static float Until(Func<bool> condition, float seconds)
    {
        float waited = 0f;
        // The condition is checked before each one-frame step, so a condition already true returns
        // 0; with seconds 2 at most 128 frames are stepped before the assert fails the test.
        for (; !condition() && waited < seconds; waited += Host.Frame)
            Host.Wait(Host.Frame);
        Assert.True(condition());
        // The time is counted in whole frames, which is why callers allow a tenth of a second of
        // slack.
        return waited;
    }

    /// <summary>
    /// Gives the current system these planets of one size, and shows its info.
    /// </summary>
    static List<Planet> SetPlanets(int size, params int[] distances)
    {
        // The manager's own list is changed in place, so the game sees the new planets at once;
        // Init takes distance first, then size.
        List<Planet> planets = Systems().SolarSystems[Systems().currentSystem].Planets;
        planets.Clear();
        foreach (int distance in distances)
        {
            Planet planet = new Planet();
            planet.Init(distance, size);
            planets.Add(planet);
        }
        // The tab click costs one frame and redraws the info panel from the new list.
        Host.Click("SystemInfoTab");
        return planets;
    }

    static void ProbeReturns(string button)
    {
        Host.Click(button);
        // One frame lets the timer leave WAIT for a countdown; without it Until could see the old
        // WAIT and return at once.
        Host.Wait(Host.Frame);
        Until(() => Shown("ProbeTimer") == "WAIT", 200f);
    }

    static bool Visible(string name) { return GameObject.Find(name) != null; }

    static bool Pressable(string name) { return GameObject.Find(name).GetComponent<Button>().interactable; }

    static string Ending() { return Shown("GameOverScreen"); }

    static GameManager Game() { return GameObject.Find("Managers").GetComponent<GameManager>(); }

    /// <summary>
    /// The fuel or food found in the last probe report, shown or not.
    /// </summary>
    static int Report(string what)
    {
        // Engine.Objects is searched instead of Find so the report can be read while its panel is
        // hidden.
        string results = Engine.Objects.First(o => o.name == "ProbeResults").GetComponent<Text>().text;
        // A report line such as "75 fuel acquired" gives 75, its first word.
        return int.Parse(results.Split('\n').First(line => line.EndsWith(" " + what + " acquired")).Split(' ')[0]);
    }

    /// <summary>
    /// With no planet left and under 100 fuel, converting fuel strands the crew.
    /// </summary>
    static void Strand()
    {
        // SetPlanets with no distances empties the system; its tab click takes one frame before
        // the conversion.
        SetPlanets(1);
        Host.Click("ConvertFuel");
    }

    static void Warp(string button)
    {
        // Refilling to 250 before each warp keeps a long run of warps from being limited by fuel.
        Game().fuel = 250;
        Host.Click(button);
    }

    // Per tier: planets from, to, sizes from, to, distances from, to.
    static readonly int[][] Tiers = { new[] { 0, 0, 0, 0, 0, 0 }, new[] { 1, 3, 1, 2, 30, 60 }, new[] { 2, 5, 1, 3, 30, 120 }, new[] { 3, 7, 2, 4, 60, 120 }, new[] { 5, 8, 2, 5, 90, 180 } };

    /// <summary>
    /// The least and most planets, sizes and distances of these systems, in the order of Tiers.
    /// </summary>
    static int[] Bounds(IEnumerable<SolarSystem> systems)
    {
        List<Planet> planets = systems.SelectMany(system => system.Planets).ToList();
        // DefaultIfEmpty makes systems with no planets report 0 for sizes and distances instead of
        // throwing, matching tier 0's row of zeros.
        IEnumerable<int> sizes = planets.Select(p => p.size).DefaultIfEmpty(), distances = planets.Select(p => p.distance).DefaultIfEmpty();
        return new[] { systems.Min(x => x.Planets.Count), systems.Max(x => x.Planets.Count), sizes.Min(), sizes.Max(), distances.Min(), distances.Max() };
    }

    static void NewGame()
    {
        Host.Load("GameScene");
        // Played is cleared so each test sees only the sounds its own actions cause.
        Host.Wait(Host.Frame);
        AudioSource.Played.Clear();
    }

    [Fact]
    public void GameStartsWithStoresAndTheStartingSystem()
    {
        NewGame();
        // Starting stores: fuel 50, food 100, energy 50.
        Assert.Equal(new[] { 50f, 100f, 50f }, new[] { Value("FuelSlider"), Value("FoodSlider"), Value("EnergySlider") });
        Assert.Equal("WAIT", Shown("ProbeTimer"));
        int planets = ListedPlanets();
        // The starting system has Tier 1's 1 to 3 planets, each with its own probe button.
        Assert.InRange(planets, 1, 3);
        Assert.Equal(planets, ProbeButtons());
    }

    [Fact]
    public void EachProbeButtonProbesThePlanetListedBesideIt()
    {
        NewGame();
        // Three size-1 planets 1, 2 and 3 seconds out; each return of Probe1 explores the first
        // unexplored planet, so the same button reaches the next one.
        List<Planet> planets = SetPlanets(1, 1, 2, 3);
        ProbeReturns("Probe1");
        ProbeReturns("Probe1");
        Assert.Equal(new[] { true, true, false }, planets.Select(p => p.explored));
        ProbeReturns("Probe1");
        Host.Click("SystemInfoTab");
        Assert.EndsWith("No more planets to explore in this system.", Shown("SolarSystemInfo"));
    }

    [Fact]
    public void ProbeTimerCountsDownThroughWholeSecondsOverAMinute()
    {
        NewGame();
        // A 96-second probe shows whole seconds left, rounded down: 96 - 0.75 = 95.25 shows 1:35;
        // after 35 s, 61 left shows 1:01; after 53.5 s, 42.5 shows 0:42; after 88.75 s, 7.25 shows
        // 0:07, seconds padded to two digits.
        SetPlanets(1, 96);
        Host.Click("Probe1");
        Host.Wait(0.75f);
        Assert.Equal("1:35", Shown("ProbeTimer"));
        Host.Wait(34.25f);
        Assert.Equal("1:01", Shown("ProbeTimer"));
        Host.Wait(18.5f);
        Assert.Equal("0:42", Shown("ProbeTimer"));
        Host.Wait(35.25f);
        Assert.Equal("0:07", Shown("ProbeTimer"));
        Until(() => Shown("ProbeTimer") == "WAIT", 8f);
    }

    [Fact]
    public void MenuHelpShowsInstructionsBackRestoresAndPlayLoadsTheGame()
    {
        string[] menu = { "PlayButton", "HelpButton", "Credit" }, instructions = { "InstBackdrop", "Instructions", "BackButton" };
        Host.Load("MenuScene");
        Host.Click("HelpButton");
        Assert.All(menu, name => Assert.False(Visible(name)));
        Assert.All(instructions, name => Assert.True(Visible(name)));
        Host.Click("BackButton");
        Assert.All(menu, name => Assert.True(Visible(name)));
        Assert.All(instructions, name => Assert.False(Visible(name)));
        Host.Click("PlayButton");
        // The extra frame lets the scene change asked for by the click take place before the
        // game's timer is read.
        Host.Wait(Host.Frame);
        Assert.Equal("WAIT", Shown("ProbeTimer"));
    }

    [Fact]
    public void ConsoleTabsSwitchPanelsUntilTheGameIsOver()
    {
        NewGame();
        Host.Click("ProbeTab");
        // The probe tab shows the results and hides the info; the status tab hides both.
        Assert.Equal((false, true), (Visible("SolarSystemInfo"), Visible("ProbeResults")));
        Host.Click("StatusTab");
        Assert.Equal((false, false), (Visible("SolarSystemInfo"), Visible("ProbeResults")));
        // The planet is marked explored after SetPlanets has drawn the info, so the first check
        // still sees it and the next tab click redraws the panel without it.
        SetPlanets(2, 7)[0].explored = true;
        Assert.Contains("Planet 1: Tier 2, 7s", Shown("SolarSystemInfo"));
        Host.Click("SystemInfoTab");
        Assert.EndsWith("No more planets to explore in this system.", Shown("SolarSystemInfo"));
        Assert.False(Visible("ProbeResults"));
        Strand();

        // A click would leave for the menu first, so the tabs' handlers are called as they are.
        ConsoleManager console = GameObject.Find("Managers").GetComponent<ConsoleManager>();
        console.SSIPressed();
        console.ProbePressed();
        // Once the game is over, neither handler shows its panel.
        Assert.Equal((false, false), (Visible("SolarSystemInfo"), Visible("ProbeResults")));
    }

    [Fact]
    public void ProbeFliesThePlanetsDistanceAndReportsItsLoot()
    {
        NewGame();
        int planets = ProbeButtons();
        // The starting system sits at index 5 of the list; Probe1 sends a probe to its first
        // planet.
        Planet first = Systems().SolarSystems[5].Planets[0];
        Host.Click("Probe1");
        Assert.Equal(new[] { "ProbeSend" }, AudioSource.Played);
        // While a probe is out every probe button is hidden.
        Assert.Equal(0, ProbeButtons());
        Host.Wait(1f);
        // A planet 45 seconds out shows 0:44 after one second; Tier 1 distances stay under a
        // minute.
        Assert.Equal("0:" + (first.distance - 1), Shown("ProbeTimer"));
        // The probe returns within a tenth of a second of the distance minus the second already
        // waited.
        Assert.InRange(Until(() => Shown("ProbeTimer") == "WAIT", first.distance), first.distance - 1.1f, first.distance - 0.9f);
        Assert.Contains("ProbeReport", AudioSource.Played);
        Host.Wait(Host.Frame);
        // One more frame lets the slider catch up; 50 plus at most 100 fuel from a size-1 or
        // size-2 planet stays below the 250 cap.
        Assert.Equal(50 + Report("fuel"), Value("FuelSlider"));
        Assert.Equal(planets - 1, ProbeButtons());
    }

    [Fact]
    public void ProbeLootFollowsTheSizeTableUpToTheCapAndOnlyLargePlanetsFindThePlatform()
    {
        // Per size: fuel from, to, food from, to.
        int[,] table = { { 50, 75, 20, 35 }, { 50, 100, 35, 75 }, { 75, 125, 40, 100 }, { 100, 150, 75, 150 }, { 100, 200, 100, 200 } };
        for (int size = 1; size <= 5; size++)
        {
            bool platform = false;
            // Sizes above 3 get up to eight games of eight probes each to find the platform,
            // stopping at the first ending; sizes 1 to 3 get one game and must never find it.
            for (int game = 0; game < (size > 3 ? 8 : 1) && !platform; game++)
            {
                NewGame();
                SetPlanets(size, 1, 1, 1, 1, 1, 1, 1, 1);
                for (int probe = 0; probe < 8 && !platform; probe++)
                {
                    int fuel = Game().fuel;
                    ProbeReturns("Probe1");
                    Assert.InRange(Report("fuel"), table[size - 1, 0], table[size - 1, 1]);
                    Assert.InRange(Report("food"), table[size - 1, 2], table[size - 1, 3]);
                    // Fuel is capped at 250: 200 fuel plus a 75 find leaves 250.
                    Assert.Equal(Math.Min(250, fuel + Report("fuel")), Game().fuel);
                    platform = Ending() != null;
                }
            }
            Assert.Equal(size > 3, platform);
        }
        Assert.StartsWith("   VICTORY:\nYou've found a habitable planet", Ending());
    }

    [Fact]
    public void ConvertFuelTradesOneForFiveUpToTheCapAndStrandsWithNothingLeft()
    {
        NewGame();
        Host.Click("ConvertFuel");
        Host.Wait(Host.Frame);
        // One conversion trades 1 fuel for 5 energy: 50 and 50 become 49 and 55.
        Assert.Equal((49f, 55f), (Value("FuelSlider"), Value("EnergySlider")));
        // 39 more conversions take energy from 55 to 250 (55 + 39 × 5) and fuel to 10; the
        // fortieth finds energy at the cap and does nothing.
        for (int i = 0; i < 40; i++)
            Host.Click("ConvertFuel");
        Host.Wait(Host.Frame);
        Assert.Equal((10f, 250f), (Value("FuelSlider"), Value("EnergySlider")));
        // Raising the shields spends energy below the cap, so one more conversion runs: fuel 9,
        // energy back at 250.
        Host.Click("ShieldsButton");
        Host.Click("ConvertFuel");
        Host.Wait(Host.Frame);
        Assert.Equal((9f, 250f), (Value("FuelSlider"), Value("EnergySlider")));

        // At the cap nothing is done, not even the stranded check; below it, with no planet left.
        Strand();
        Assert.Null(Ending());
        // Lowering and raising the shields again spends energy below the cap, so the conversion
        // runs and, with no planet left, strands the crew.
        Host.Click("ShieldsButton");
        Host.Click("ShieldsButton");
        Host.Click("ConvertFuel");
        Assert.StartsWith("   DEFEAT:\nNot enough fuel to warp", Ending());

        // Not while a probe is out; its report strands them.
        NewGame();
        // One planet 2 seconds out and no fuel: while the probe is out the conversion changes
        // nothing and no ending comes, but the report, with under 100 fuel and no planet left,
        // strands the crew.
        SetPlanets(1, 2);
        Game().fuel = 0;
        Host.Click("Probe1");
        Host.Click("ConvertFuel");
        Host.Wait(Host.Frame);
        Assert.Equal((0f, 50f, null), (Value("FuelSlider"), Value("EnergySlider"), Ending()));
        Until(() => Ending() != null, 3f);
        Assert.StartsWith("   DEFEAT:\nNot enough fuel to warp", Ending());
    }

    [Fact]
    public void ShieldsCostEnergyToRaiseAndEachTickAndDropWhenItRunsShort()
    {
        NewGame();
        Text label = GameObject.Find("ShieldsButton").transform.FindChild("Text").GetComponent<Text>();
        ParticleSystem shield = GameObject.Find("ShieldPS").GetComponent<ParticleSystem>();
        Host.Click("ShieldsButton");
        Host.Wait(Host.Frame);
        // Raising costs 2 energy, turns the label green and starts the particle effect.
        Assert.Equal((48f, Color.green, true), (Value("EnergySlider"), label.color, shield.isPlaying));
        Host.Click("ShieldsButton");
        Host.Wait(Host.Frame);
        // Lowering gives no energy back.
        Assert.Equal((48f, Color.red, false), (Value("EnergySlider"), label.color, shield.isPlaying));
        Assert.Equal(new[] { "ShieldsUp", "ShieldsDown" }, AudioSource.Played);
        Host.Click("ShieldsButton");
        Host.Wait(Host.Frame);
        // Raising again takes 48 to 46; the first tick, within two seconds, takes 2 more, leaving
        // 44.
        Until(() => Value("EnergySlider") < 46f, 2f);
        Assert.Equal(44f, Value("EnergySlider"));
        // The shields stay up until energy runs short; one frame later the slider reads 0.
        Until(() => label.color == Color.red, 30f);
        Assert.False(shield.isPlaying);
        Host.Wait(Host.Frame);
        Assert.Equal(0f, Value("EnergySlider"));
        // With no energy the button cannot raise them.
        Host.Click("ShieldsButton");
        Assert.Equal(Color.red, label.color);
    }

    [Fact]
    public void StarvingCrewLoseHealthEachTickDieOneByOneAndAllDeadEndsTheGame()
    {
        NewGame();
        // Filling energy to the cap keeps the shields up for the long wait ahead.
        for (int i = 0; i < 40; i++)
            Host.Click("ConvertFuel");
        // Food falls by 1 a tick and reaches 0 within 110 seconds.
        Until(() => Value("FoodSlider") < 100f, 2f);
        Assert.Equal(99f, Value("FoodSlider"));
        Until(() => Value("FoodSlider") == 0f, 110f);

        // Shields keep radiation out, so only hunger harms them.
        Host.Click("ShieldsButton");
        float soldier = Value("SoldierHealth");
        Until(() => Value("SoldierHealth") != soldier, 2f);
        // Hunger takes 1 health a tick.
        Assert.Equal(soldier - 1, Value("SoldierHealth"));
        Until(() => Visible("ResearchDead"), 70f);
        float researcher = Value("ResearcherHealth");
        Host.Wait(3f);
        // A dead crew member's health stops changing while the others live on.
        Assert.Equal((researcher, false), (Value("ResearcherHealth"), Visible("SoldierDead")));
        Until(() => Ending() != null, 110f);
        Assert.All(new[] { "SoldierDead", "EngiDead", "MedDead", "ResearchDead" }, name => Assert.True(Visible(name)));
        Assert.StartsWith("   DEFEAT:\nYou failed to keep your crew alive.", Ending());
    }

    [Fact]
    public void RadiationWarnsThenHarmsTheUnshieldedCrewTwoATickThenClearsAndComesBack()
    {
        foreach (bool shielded in new[] { true, false })
        {
            NewGame();
            // The first warning comes 15 to 45 seconds into a game; the bounds allow a frame of
            // slack.
            Assert.InRange(Until(() => Visible("Warning"), 46f), 14.9f, 45f);
            Assert.Equal("Warning: Radiation", Shown("WarningText"));
            Assert.Contains("Warn", AudioSource.Played);
            if (shielded)
                Host.Click("ShieldsButton");
            // Danger follows the warning about 3 seconds later and replaces it.
            Assert.InRange(Until(() => Visible("Danger"), 4f), 2.9f, 3.1f);
            Assert.Equal(("Danger: Radiation", false), (Shown("WarningText"), Visible("Warning")));
            float soldier = Value("SoldierHealth");
            int harmed = 0;
            // Any change in the soldier's health while danger lasts must be a drop of exactly 2.
            for (; Visible("Danger"); Host.Wait(Host.Frame))
                if (Value("SoldierHealth") != soldier)
                {
                    Assert.Equal(soldier -= 2, Value("SoldierHealth"));
                    harmed++;
                }
            Assert.Equal(!shielded, harmed > 0);
            Assert.Equal(("", false), (Shown("WarningText"), Visible("Warning")));
        }
        // After danger clears, another warning comes 15 to 45 seconds later.
        Assert.InRange(Until(() => Visible("Warning"), 46f), 14.9f, 45f);
    }

    [Fact]
    public void WarpsCostFuelReachNewSystemsFurtherOutKeepExploredPlanetsAndReachHome()
    {
        NewGame();
        Image fill = GameObject.Find("Fill").GetComponent<Image>();
        // With 50 fuel, under the 100 a warp costs, both warps are disabled and the fill is red.
        Assert.Equal((false, false, Color.red), (Pressable("WarpForward"), Pressable("WarpHome"), fill.color));
        SetPlanets(1, 1, 2);
        // A size-1 probe finds at least 50 fuel, bringing the store to at least 100.
        ProbeReturns("Probe1");
        Assert.Equal((true, true, Color.green), (Pressable("WarpForward"), Pressable("WarpHome"), fill.color));
        int fuel = Game().fuel;
        AudioSource.Played.Clear();
        Host.Click("WarpForward");
        Host.Wait(Host.Frame);
        // The counter shows 6, the index of the new system, which is also the number of warps home
        // that remain.
        Assert.Equal((fuel - 100f, "6", true), (Value("FuelSlider"), Shown("WarpsHomeCounter"), GameObject.Find("WarpPS").GetComponent<ParticleSystem>().isPlaying));
        Assert.Equal(new[] { "Warp" }, AudioSource.Played);
        Assert.Equal(Systems().SolarSystems[6].Planets.Count, ListedPlanets());

        Warp("WarpHome");
        // Back at index 5 only the unexplored 2-second planet is listed.
        Assert.Equal("   System Info:\nPlanet 1: Tier 1, 2s\n", Shown("SolarSystemInfo"));
        // Seven forward warps from index 5 reach 12, so the list holds 13 systems.
        for (int system = 6; system <= 12; system++)
            Warp("WarpForward");
        Assert.Equal(13, Systems().SolarSystems.Count);
        for (int system = 6; system <= 12; system++)
        {
            // Indexes 6 and 7 are Tier 2, 8 to 10 Tier 3, and 11 and 12 Tier 4.
            int tier = system < 8 ? 2 : system < 11 ? 3 : 4;
            int[] bounds = Bounds(new[] { Systems().SolarSystems[system] }), expected = Tiers[tier];
            // Even positions are minimums, which must not fall below the tier's; odd positions are
            // maximums, which must not exceed it.
            Assert.All(Enumerable.Range(0, 6), i => Assert.True(i % 2 == 0 ? bounds[i] >= expected[i] : bounds[i] <= expected[i]));
        }

        for (int system = 12; system > 0; system--)
            Warp("WarpHome");
        // From index 12, twelve warps home reach index 0; one more frame lets the ending appear.
        Host.Wait(Host.Frame);
        Assert.StartsWith("   VICTORY:\nYou arrive back home at Earth.", Ending());
    }

    [Fact]
    public void AnEndingStaysUntilAKeyOrAClickThenTheMenuStartsAFreshGame()
    {
        Host.Load("MenuScene");
        // The first pass ends the game with a key press, the second with a click on the ending
        // text; each must bring back the menu.
        foreach (bool key in new[] { true, false })
        {
            Host.Click("PlayButton");
            // Two frames give the scene change and the new game's first Update time to happen, so
            // the second pass also starts from fresh stores.
            Host.Wait(2 * Host.Frame);
            Assert.Equal((50f, 100f, "WAIT", null), (Value("FuelSlider"), Value("FoodSlider"), Shown("ProbeTimer"), Ending()));
            Strand();
            // The ending stays through a second of frames with no input.
            Host.Wait(1f);
            Assert.StartsWith("   DEFEAT:\nNot enough fuel to warp", Ending());
            if (key)
                Host.Key();
            else
                Host.Click("GameOverScreen");
            Assert.True(Visible("PlayButton"));
        }
    }

    [Fact]
    public void BackdropTurnsALittleEachFrame()
    {
        NewGame();
        Transform space = GameObject.Find("Space").transform;
        Vector3 before = space.eulerAngles;
        Host.Wait(1f);
        // 64 frames at 0.05 degrees a frame on x and 0.025 on y give 3.2 and 1.6 degrees, checked
        // to three decimal places.
        Assert.Equal(before.x + 64 * 0.05f, space.eulerAngles.x, 3);
        Assert.Equal(before.y + 64 * 0.025f, space.eulerAngles.y, 3);
    }

    [Fact]
    public void SolarSystemTiersSetPlanetCountsSizesAndDistances()
    {
        for (int tier = 0; tier <= 4; tier++)
        {
            // With 500 systems a tier every bound in Tiers is very likely reached, so the exact
            // minimums and maximums must match.
            SolarSystem[] systems = new SolarSystem[500];
            for (int i = 0; i < systems.Length; i++)
            {
                systems[i] = new SolarSystem();
                systems[i].Init(tier);
            }
            Assert.Equal(Tiers[tier], Bounds(systems));
        }
    }
}
