// The game's part: loads the plugin as BepInEx does, puts the character in the scene and turns
// typed lines into scene loads, key presses, clicks and slider moves, a frame after each.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Assets._ReusableScripts.CuchiCuchi.Ropa;
using BepInEx.Bootstrap;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Game
{
    /// <summary>
    /// The loader on the character's Ropa child, kept so that Show can list what is worn after each
    /// line.
    /// </summary>
    public static PiezasDeRopaLoader Pieces;

    public static void Main()
    {
        // Start must run before the first Run, because every command looks up objects that Start
        // and the plugin create.
        Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine(Run(line));
        }
    }

    // A clean world with the plugin loaded and the tagged character wearing nothing.
    public static void Start()
    {
        // With the invariant culture, float.TryParse reads "0.5" with a dot and the colour format
        // in Show prints dots, whatever the machine's settings are.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // The world is cleared first, so calling Start again, as each test does, begins with no
        // objects, no scene listeners, no held key and a visible cursor.
        Engine.Reset();
        // The plugin's components are added here, and their Awake runs during that call, before
        // the character exists.
        Chainloader.Start(Assembly.Load("Clothes Editor"));
        var ropa = new GameObject("Ropa");
        // The tag goes on the parent object; the loaders sit on its child Ropa.
        ropa.transform.parent = new GameObject("Character") { tag = "MainFemaleCharacter" }.transform;
        ropa.AddComponent<ConjuntoDeRopaLoader>();
        Pieces = ropa.AddComponent<PiezasDeRopaLoader>();
    }

    // An exception is printed and the game goes on; a line it can't read changes nothing.
    public static string Run(string line)
    {
        // "slide Red 0.2" gives the words slide, Red and 0.2, and the name "Red 0.2"; an empty
        // line gives a first word of "", which falls to the default case.
        var words = line.Trim().Split(' ');
        var name = string.Join(" ", words.Skip(1));
        Action action;
        switch (words[0])
        {
            case "scene" when name != "":
                action = () => SceneManager.LoadScene(name);
                break;
            case "key" when Enum.TryParse(name, out KeyCode key):
                action = () => Engine.Hold(key);
                break;
            case "click" when Control<Button>(name) is Button button:
                action = button.onClick.Invoke;
                break;
            // Any missing link (no button of that name, no child called Select, no Toggle on it)
            // gives null, and the line cannot be read.
            case "select" when Control<Button>(name)?.transform.Find("Select")?.GetComponent<Toggle>() is Toggle toggle:
                action = () => toggle.isOn = true;
                break;
            // The last word is the value and the rest is the control's name: for "slide Material
            // Slider 3" the name is "Material Slider 3", its last space is at index 15, and
            // Substring(0, 16) trimmed gives "Material Slider".
            case "slide" when float.TryParse(words.Last(), out var value) && Control<Slider>(name.Substring(0, name.LastIndexOf(' ') + 1).Trim()) is Slider slider:
                action = () => slider.value = value;
                break;
            default:
                return "cannot read: " + line;
        }
        // Each step has its own try, so an action that throws still gets its frame; a key held by
        // "key" is seen by that frame's Update calls and then released.
        foreach (var step in new[] { action, Engine.Frame })
        {
            try
            {
                step();
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
        return Show();
    }

    /// <summary>
    /// Gives null, or the default, when no active object has the name or the object lacks a T.
    /// </summary>
    static T Control<T>(string name) => GameObject.Find(name) is GameObject found ? found.GetComponent<T>() : default;

    /// <summary>
    /// Each channel gets at most two decimals: 0.5 prints as "0.5" and 1 prints as "1".
    /// </summary>
    static string Show(Color c) => $"({c.r:0.##}, {c.g:0.##}, {c.b:0.##}, {c.a:0.##})";

    static string Show()
    {
        var worn = Pieces.puestas.Select(p => $"{p.id} in material {p.slots[0].materialId}, colour {Show(p.slots[0].nextCopiaData.color)}");
        var seen = $"cursor {(Cursor.visible ? "shown" : "hidden")} | wearing: {string.Join("; ", worn)}";
        var panel = GameObject.Find("ClothesEditorUI");
        // Before EntrevistaBase is loaded there is no panel, and Find also skips an inactive one.
        if (panel == null)
        {
            return "no panel | " + seen;
        }
        var material = GameObject.Find("Material Slider").GetComponent<Slider>();
        return $"panel {(panel.GetComponent<CanvasGroup>().alpha > 0 ? "shown" : "hidden")} | colour {Show(GameObject.Find("Color").GetComponent<Image>().color)}"
            + $" | material {material.value} of 0-{material.maxValue} | camera {GameObject.Find("Camera View").GetComponent<RectTransform>().sizeDelta.y} | " + seen;
    }
}
