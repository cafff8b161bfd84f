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
}
