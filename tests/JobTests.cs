// Each job from a clean world, through the plugin as the Chainloader loads it and the example drives it.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

public class JobTests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so each test begins from the world that
    /// Game.Start has just reset.
    /// </summary>
    public JobTests() => Game.Start();

    /// <summary>
    /// Throws NullReferenceException when no active object has the name.
    /// </summary>
    static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    /// <summary>
    /// The scene is loaded and N is pressed first, so the extra lines act on an open panel.
    /// </summary>
    static CanvasGroup Open(params string[] lines)
    {
        foreach (var line in new[] { "scene EntrevistaBase", "key N" }.Concat(lines))
        {
            Game.Run(line);
        }
        return GameObject.Find("ClothesEditorUI").GetComponent<CanvasGroup>();
    }

    /// <summary>
    /// Single throws unless exactly one piece is worn, and only the first material slot of that
    /// piece is compared.
    /// </summary>
    static (int, int, Color) Worn() => Game.Pieces.puestas.Select(p => (p.id, p.slots[0].materialId, p.slots[0].nextCopiaData.color)).Single();

    [Fact]
    public void EntrevistaBaseBuildsOneHiddenWiredPanel()
    {
        Game.Run("scene Oficina");
        Assert.Null(GameObject.Find("ClothesEditor"));
        Game.Run("scene EntrevistaBase");
        // Loading the scene a second time must not add a second ClothesEditor.
        Game.Run("scene EntrevistaBase");
        Assert.Single(GameObject.live, g => g.name == "ClothesEditor");
        var panel = GameObject.Find("ClothesEditorUI");
        var group = panel.GetComponent<CanvasGroup>();
        Assert.Equal((0f, false), (group.alpha, group.blocksRaycasts));
        var events = panel.GetComponentsInChildren<Button>().Select(b => (UnityEventBase)b.onClick)
            .Concat(panel.GetComponentsInChildren<Toggle>().Select(t => t.onValueChanged))
            .Concat(panel.GetComponentsInChildren<Slider>().Select(s => s.onValueChanged));
        // Thirteen button, toggle and slider events must have exactly one listener each; if the
        // second load had wired them again, they would have two.
        Assert.Equal(13, events.Count(e => e.listeners.Count == 1));
    }

    [Fact]
    public void HotkeyShowsAndHidesPanelAndCursor()
    {
        var group = Open();
        Assert.Equal((1f, true, true), (group.alpha, group.blocksRaycasts, Cursor.visible));
        // The cursor is hidden by hand, so the next assertion shows that a scene load makes it
        // visible again.
        Cursor.visible = false;
        Game.Run("scene Oficina");
        Assert.True(Cursor.visible);
        Game.Run("key N");
        Assert.Equal((0f, false, false), (group.alpha, group.blocksRaycasts, Cursor.visible));
    }

    [Fact]
    public void PieceButtonPutsOnInFirstMaterialWhiteThenTakesOff()
    {
        Open("click Falda-2");
        // Garment 2's first catalogue material is 20, and the new piece starts white.
        Assert.Equal((2, 20, Color.white), Worn());
        Game.Run("click Falda-2");
        Assert.Empty(Game.Pieces.puestas);
    }

    [Fact]
    public void SelectingPieceSetsMaterialRange()
    {
        // Camiseta-1 is garment 1, which has four materials, so index 3 is in range.
        Open("select Camiseta-1", "slide Material Slider 3");
        var slider = Find<Slider>("Material Slider");
        Assert.Equal(3, slider.value);
        Game.Run("select Zapatos-3");
        // Zapatos-3 is garment 3, which has three materials, so the top index is 2.
        Assert.Equal((2f, 0f), (slider.maxValue, slider.value));
    }

    [Fact]
    public void ColourSlidersSetOneChannelEach()
    {
        Open("slide Red 0.2", "slide Green 0.4", "slide Blue 0.6", "slide Alpha 0.8");
        Assert.Equal(new Color(0.2f, 0.4f, 0.6f, 0.8f), Find<Image>("Color").color);
    }

    [Fact]
    public void ResizeSliderSetsCameraViewHeight()
    {
        Open("slide Resize Slider 50");
        Assert.Equal(200, Find<RectTransform>("Camera View").sizeDelta.y);
    }

    [Fact]
    public void ColorApplyRedressesSelectedPiece()
    {
        Open("click Camiseta-1", "select Camiseta-1", "slide Material Slider 2", "slide Green 0.5", "click Color Apply");
        // Index 2 among garment 1's materials is 12; only green moves from white to 0.5.
        Assert.Equal((1, 12, new Color(1, 0.5f, 1, 1)), Worn());
    }

    [Fact]
    public void ErrorPathsLogAndChangeNothing()
    {
        var log = new StringWriter();
        // The output is captured, so the messages that the stub's Debug prints can be searched.
        Console.SetOut(log);
        Open("click Camiseta-1", "slide Red 0", "click Color Apply");
        Assert.Contains("CLOTHES EDITOR:No toggles is on", log.ToString());
        // The red slide and Apply, made with no toggle on, leave the piece as it was first put on.
        Assert.Equal((1, 10, Color.white), Worn());

        var button = Find<Button>("Zapatos-3");
        // The catalogue has no entry for garment 99.
        button.name = "Zapatos-99";
        Assert.Throws<ArgumentOutOfRangeException>(button.onClick.Invoke);
        Assert.Contains("CLOTHES EDITOR EXCEPTION", log.ToString());

        GameObject.FindGameObjectWithTag("MainFemaleCharacter").tag = "Untagged";
        // The newly tagged object has no child carrying the loaders.
        new GameObject("Maniquí").tag = "MainFemaleCharacter";
        Game.Run("click Camiseta-1");
        Assert.Contains("CLOTHES EDITOR:No Model is present", log.ToString());
        Assert.Equal((1, 10, Color.white), Worn());
    }
}
