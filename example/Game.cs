/*
 * Builds a scene with a camera, an inactive bootstrap object carrying ForcePortraitAspect and an
 * inactive tab bar with three panels and two arrow buttons. Arguments of the form name=value are
 * written into matching public fields of both scripts by reflection. Only then are the objects
 * activated, so the scripts wake with those values. Main prints a status line, then passes each
 * console line to Do and prints the status again. Every action ends with one frame, so the
 * scripts' Update sees the change before Status reads it.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part: builds the first scene, sets the inspector values given as name=value,
/// passes on the player's actions and runs a frame after each.
/// </summary>
public class Game
{
    public readonly ForcePortraitAspect portrait;
    public readonly PanelTabController tabs;

    public Game(params string[] args)
    {
        SceneManager.LoadScene("Main");
        portrait = Inactive("Bootstrap").AddComponent<ForcePortraitAspect>();
        new GameObject("Main Camera").AddComponent<Camera>();
        tabs = Inactive("Tabs").AddComponent<PanelTabController>();
        tabs.buttonPrev = new GameObject("Prev").AddComponent<Button>();
        tabs.buttonNext = new GameObject("Next").AddComponent<Button>();
        tabs.buttonPrev.onClick.AddPersistentListener(tabs.Prev);
        tabs.buttonNext.onClick.AddPersistentListener(tabs.Next);
        tabs.tabs = new[] { "Home", "Shop", "Settings" }
            .Select(name => new PanelTabController.TabItem { panel = new GameObject(name), markGO = new GameObject(name + "Mark") })
            .ToArray();

        // An argument such as applyEveryFrame=false splits into ["applyEveryFrame", "false"].
        // Convert.ChangeType turns "false" into a bool or "-1" into an int, to suit the field's
        // type. A name that neither script declares as a public field is skipped.
        foreach (var pair in args.Select(arg => arg.Split('=')))
        {
            foreach (var script in new MonoBehaviour[] { portrait, tabs })
            {
                var field = script.GetType().GetField(pair[0]);
                field?.SetValue(script, Convert.ChangeType(pair[1], field.FieldType));
            }
        }

        portrait.gameObject.SetActive(true);
        tabs.gameObject.SetActive(true);
        MonoBehaviour.RunFrame();
    }

    private static GameObject Inactive(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    /// <summary>One player's action: next, prev, tab N, open NAME, screen W H or scene NAME; then a frame runs.</summary>
    public void Do(string line)
    {
        // An empty line gives no first word, so no case matches, but a frame still runs.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case "next": tabs.buttonNext.Click(); break;
            case "prev": tabs.buttonPrev.Click(); break;
            case "tab": tabs.SelectTab(int.Parse(words[1])); break;
            // Rejoins the remaining words, so a panel name containing spaces survives the split.
            // With no name, an empty string is passed.
            case "open": tabs.SelectByPanelName(string.Join(" ", words.Skip(1))); break;
            case "screen": Screen.SetResolution(int.Parse(words[1]), int.Parse(words[2]), Screen.fullScreen); break;
            case "scene":
                // LoadScene destroys the old camera because it is not kept on load, so the new
                // scene gets a fresh one.
                SceneManager.LoadScene(words[1]);
                new GameObject("Main Camera").AddComponent<Camera>();
                break;
        }
        MonoBehaviour.RunFrame();
    }

    public string Status()
    {
        // Reports the first panel whose object is active in the scene, or "none" when every panel
        // is hidden.
        var shown = tabs.tabs.FirstOrDefault(tab => tab.panel.activeInHierarchy)?.panel.name ?? "none";
        return $"screen {Screen.width}x{Screen.height}{(Screen.fullScreen ? " fullscreen" : "")} {Screen.orientation} camera {Camera.main?.rect} panel {shown} prev {tabs.buttonPrev.interactable} next {tabs.buttonNext.interactable}";
    }

    public static void Main(string[] args)
    {
        var game = new Game(args);
        Console.WriteLine(game.Status());
        // Stops at end of input, when ReadLine returns null.
        for (string line; (line = Console.ReadLine()) != null;)
        {
            game.Do(line);
            Console.WriteLine(game.Status());
        }
    }
}
