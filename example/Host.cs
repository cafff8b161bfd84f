// The host's part: builds the two scenes in code as the scene files would hold them, and a
// console that delivers clicks, keys and passing time and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// The length of every frame: 64 frames a second.
    /// </summary>
    public const float Frame = 1f / 64;

    static Host()
    {
        Engine.Scenes["MenuScene"] = BuildMenu;
        Engine.Scenes["GameScene"] = BuildGame;
    }

    public static void Load(string scene) { Engine.Load(scene); }

    /// <summary>
    /// The mouse goes down in the next frame and is released on NAME as it ends, pressing its
    /// Button where NAME is still active in the loaded scene and the Button interactable.
    /// </summary>
    public static void Click(string name)
    {
        GameObject target = GameObject.Find(name);
        Engine.Frame(Frame, false, true);
        Button button = GameObject.Find(name) == target ? target?.GetComponent<Button>() : null;
        if (button != null && button.interactable)
            button.onClick();
    }

    /// <summary>
    /// A key goes down in the next frame.
    /// </summary>
    public static void Key() { Engine.Frame(Frame, true); }

    public static void Wait(float seconds)
    {
        for (int frames = (int)Math.Round(seconds / Frame); frames > 0; frames--)
            Engine.Frame(Frame);
    }

    static void Main()
    {
        Load("MenuScene");
        Console.Write(Screen());
        for (string line; (line = Console.ReadLine()) != null && line.Trim() != "quit";)
        {
            string[] words = line.Trim().Split(' ', 2);
            float seconds = 0f;
            if (words[0] == "click" && words.Length > 1)
                Click(words[1]);
            else if (words[0] == "key")
                Key();
            else if (words[0] == "wait" && words.Length > 1 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                Wait(seconds);
            else
            {
                Console.WriteLine("Commands: click NAME, key, wait SECONDS, quit");
                continue;
            }
            Console.Write(Screen());
        }
    }

    /// <summary>
    /// Each active Text, the sliders, the buttons that can be pressed, the particle systems
    /// playing, the sounds played since the last call and the backdrop's rotation.
    /// </summary>
    public static string Screen()
    {
        StringBuilder screen = new StringBuilder("----\n");
        List<GameObject> shown = Engine.Objects.Where(o => o.activeInHierarchy).ToList();
        foreach (GameObject o in shown)
        {
            Text text = o.GetComponent<Text>();
            if (text != null)
                screen.AppendLine("[" + (o.transform.parent == null ? "" : o.transform.parent.gameObject.name + "/") + o.name + "] " + text.text
                    + (text.color == Color.red ? " (red)" : text.color == Color.green ? " (green)" : ""));
        }
        void Line(string label, IEnumerable<string> items)
        {
            if (items.Any())
                screen.AppendLine(label + ": " + string.Join(", ", items));
        }
        Line("Sliders", shown.Where(o => o.GetComponent<Slider>() != null).Select(o => o.name + " " + o.GetComponent<Slider>().value));
        Line("Buttons", shown.Where(o => o.GetComponent<Button>()?.interactable == true).Select(o => o.name));
        Line("Playing", shown.Where(o => o.GetComponent<ParticleSystem>()?.isPlaying == true).Select(o => o.name));
        Line("Sounds", AudioSource.Played.ToList());
        AudioSource.Played.Clear();
        Line("Backdrop", shown.Where(o => o.GetComponent<SpaceRotation>() != null)
            .Select(o => string.Format(CultureInfo.InvariantCulture, "rotation ({0:0.###}, {1:0.###}, {2:0.###})", o.transform.eulerAngles.x, o.transform.eulerAngles.y, o.transform.eulerAngles.z)));
        return screen.ToString();
    }

    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        GameObject made = new GameObject(name);
        if (parent != null)
            made.transform.SetParent(parent.transform);
        made.SetActive(active);
        return made;
    }

    static GameObject MakeButton(string name, Action onClick, GameObject parent = null)
    {
        GameObject made = Make(name, parent);
        made.AddComponent<Button>().onClick = onClick;
        return made;
    }

    static GameObject MakeText(string name, string text = "", GameObject parent = null, bool active = true)
    {
        GameObject made = Make(name, parent, active);
        made.AddComponent<Text>().text = text;
        return made;
    }

    /// <summary>
    /// MenuScene: the menu's fields set as in the Inspector; the instructions start hidden.
    /// </summary>
    static void BuildMenu()
    {
        MainMenu menu = Make("Menu").AddComponent<MainMenu>();
        menu.playButton = MakeButton("PlayButton", menu.NewGame);
        menu.helpButton = MakeButton("HelpButton", menu.ShowInstructions);
        menu.credit = MakeText("Credit", "A space-survival game");
        menu.InstBackdrop = Make("InstBackdrop", null, false);
        menu.Inst = MakeText("Instructions", "Send probes to planets for food and fuel, convert fuel to energy, raise shields"
            + " in radiation storms, keep the crew alive and warp home; each warp costs 100 fuel.", null, false);
        MakeButton("BackButton", menu.HideInstructions, menu.Inst);
    }

    /// <summary>
    /// GameScene: the managers in an order in which their Starts work, and every object they find
    /// by name, active at first.
    /// </summary>
    static void BuildGame()
    {
        GameObject managers = Make("Managers");
        SolarSystemManager systems = managers.AddComponent<SolarSystemManager>();
        GameManager game = managers.AddComponent<GameManager>();
        ConsoleManager console = managers.AddComponent<ConsoleManager>();
        managers.AddComponent<GameOverManager>();
        managers.AddComponent<AudioManager>();
        managers.AddComponent<WarpManager>();
        Make("Space").AddComponent<SpaceRotation>();

        foreach (string name in new[] { "ProbeTimer", "ProbeResults", "SolarSystemInfo", "GameOverScreen", "WarningText", "WarpsHomeCounter" })
            MakeText(name);
        foreach (string name in new[] { "FuelSlider", "FoodSlider", "EnergySlider", "SoldierHealth", "EngineerHealth", "MedicHealth", "ResearcherHealth" })
            Make(name).AddComponent<Slider>();
        GameObject fuelToWarp = Make("FueltoWarpSlider");
        fuelToWarp.AddComponent<Slider>();
        Make("Fill", Make("Fill Area", fuelToWarp)).AddComponent<Image>();
        foreach (string name in new[] { "SoldierDead", "EngiDead", "MedDead", "ResearchDead", "Warning", "Danger" })
            Make(name);
        MakeText("Text", "Shields", MakeButton("ShieldsButton", game.ToggleShields));
        Make("ShieldPS").AddComponent<ParticleSystem>();
        Make("WarpPS").AddComponent<ParticleSystem>();
        GameObject audioGroup = Make("AudioGroup");
        foreach (string name in new[] { "ShieldsDown", "ShieldsUp", "ProbeSend", "ProbeReport", "Warn", "Warp" })
            Make(name, audioGroup).AddComponent<AudioSource>();

        // A tier-4 system holds up to 8 planets; button i probes the planet listed as Planet i+1.
        GameObject sendArray = Make("SendArray");
        for (int i = 0; i < 8; i++)
        {
            int index = i;
            MakeButton("Probe" + (i + 1), () => systems.SendProbePressed(index), sendArray);
        }
        MakeButton("WarpForward", systems.WarpForward);
        MakeButton("WarpHome", systems.WarpBackward);
        MakeButton("ConvertFuel", game.ConvertFuel);
        MakeButton("SystemInfoTab", console.SSIPressed);
        MakeButton("StatusTab", console.StatusPressed);
        MakeButton("ProbeTab", console.ProbePressed);
    }
}
