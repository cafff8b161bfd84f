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
    static float Value(string name) { return GameObject.Find(name).GetComponent<Slider>().value; }

    /// <summary>
    /// The text of an active Text, or null where it is hidden.
    /// </summary>
    static string Shown(string name) { return GameObject.Find(name)?.GetComponent<Text>().text; }

    static int ProbeButtons() { return GameObject.Find("SendArray").transform.Cast<Transform>().Count(t => t.gameObject.activeSelf); }

    static SolarSystemManager Systems() { return GameObject.Find("Managers").GetComponent<SolarSystemManager>(); }

    /// <summary>
    /// Steps frames until the condition holds, at most the given seconds; returns the time taken.
    /// </summary>
    static float Until(Func<bool> condition, float seconds)
    {
        float waited = 0f;
        for (; !condition() && waited < seconds; waited += Host.Frame)
            Host.Wait(Host.Frame);
        Assert.True(condition());
        return waited;
    }

    /// <summary>
    /// Gives the current system these planets of one size, and shows its info.
    /// </summary>
    static List<Planet> SetPlanets(int size, params int[] distances)
    {
        List<Planet> planets = Systems().SolarSystems[Systems().currentSystem].Planets;
        planets.Clear();
        foreach (int distance in distances)
        {
            Planet planet = new Planet();
            planet.Init(distance, size);
            planets.Add(planet);
        }
        Host.Click("SystemInfoTab");
        return planets;
    }

    static void ProbeReturns(string button)
    {
        Host.Click(button);
        Host.Wait(Host.Frame);
        Until(() => Shown("ProbeTimer") == "WAIT", 200f);
    }

    static void NewGame()
    {
        Host.Load("GameScene");
        Host.Wait(Host.Frame);
        AudioSource.Played.Clear();
    }

    [Fact]
    public void GameStartsWithStoresAndTheStartingSystem()
    {
        NewGame();
        Assert.Equal(new[] { 50f, 100f, 50f }, new[] { Value("FuelSlider"), Value("FoodSlider"), Value("EnergySlider") });
        Assert.Equal("WAIT", Shown("ProbeTimer"));
        int planets = Shown("SolarSystemInfo").Split('\n').Count(line => line.StartsWith("Planet "));
        Assert.InRange(planets, 1, 3);
        Assert.Equal(planets, ProbeButtons());
    }

    [Fact]
    public void EachProbeButtonProbesThePlanetListedBesideIt()
    {
        NewGame();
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
}
