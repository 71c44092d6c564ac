/*
 * Reads one command per line from standard input and answers each with a single status line, until
 * input ends or Engine.quit is set. Each command word is paired with its count of numeric
 * arguments. It is run only when the object it needs exists in the current scene; any other line
 * gets a message and no frame runs. Button presses and slider moves are followed by one frame of
 * Scenes.Frame, while drag and wait step their own frames, and a scene change adds one more frame.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using Object = UnityEngine.Object;

// The host: loads the menu, then turns each typed command into a button press, a slider move, a mouse
// drag or frames, and prints what the scene shows. The scripts' Debug.Log lines go to standard error.
CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
Scenes.Register();
Engine.Load(0);
Engine.Step(Scenes.Frame);
Console.WriteLine(Status());
string line;
while (!Engine.quit && (line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    // A word that is not a number becomes NaN, so the IsFinite guards below refuse "music loud".
    // The array counts every word after the first, so "play now" has one argument and matches no
    // case.
    var n = words.Skip(1).Select(w => float.TryParse(w, out var v) ? v : float.NaN).ToArray();
    var menu = Object.FindObjectOfType<MainMenu>();
    var ui = Object.FindObjectOfType<AudioUI>();
    Action act = (words.FirstOrDefault(), n.Length) switch
    {
        ("play", 0) when menu != null => menu.Play,
        ("quit", 0) when menu != null => menu.QuitGame,
        ("again", 0) when menu != null => menu.PlayAgain,
        ("menu", 0) when menu != null => menu.ReturnTo,
        ("music", 1) when ui != null && float.IsFinite(n[0]) => () => ui.musicslider.value = n[0],
        ("sfx", 1) when ui != null && float.IsFinite(n[0]) => () => ui.sfxslider.value = n[0],
        ("drag", 2) when n.All(float.IsFinite) => () => Scenes.Drag(n[0], n[1]),
        ("wait", 1) when float.IsFinite(n[0]) => () => Scenes.Run(n[0]),
        _ => null,
    };
    if (act == null)
    {
        Console.WriteLine($"'{line}': not a command, or nothing in scene {Engine.scene} answers it");
        continue;
    }
    int scene = Engine.scene;
    act();
    // Scenes.Drag and Scenes.Run already step frames, so only the other commands need this frame
    // for Update to react and for a pending scene load to happen.
    if (words[0] != "drag" && words[0] != "wait") Engine.Step(Scenes.Frame);
    // A button that loads a scene also runs that scene's first frame, so its scripts have started.
    if (Engine.scene != scene) Engine.Step(Scenes.Frame);
    Console.WriteLine(Status());
}

// Adds a part only for each object found, so the line shows just what the current scene holds.
// FindObjectOfType looks at active objects only, while Scenes.Find also returns inactive ones such
// as Jumpscare.
static string Status()
{
    var parts = new List<string> { "scene " + Engine.scene };
    var score = Object.FindObjectOfType<TextMeshProUGUI>();
    if (score != null) parts.Add(score.text);
    var rm = Object.FindObjectOfType<RM>();
    if (rm != null) parts.Add($"energy {rm.slider2.value:0.00}, sanity {rm.slider1.value:0.00}");
    var ball = Scenes.Find("Minge");
    if (ball != null) parts.Add($"ball {(Vector2)ball.transform.position}, light {ball.GetComponent<Light2D>().intensity:0.00}");
    var lamp = Scenes.Find("Lampa");
    if (lamp != null) parts.Add($"lamp {lamp.GetComponent<Light2D>().intensity:0.00}");
    var trail = Object.FindObjectOfType<TrailRenderer>();
    if (trail != null) parts.Add($"trail {trail.positionCount} points");
    if (Camera.main != null) parts.Add($"camera {Camera.main.transform.position}");
    var menuBall = Scenes.Find("MenuBall");
    if (menuBall != null) parts.Add($"menu ball {(Vector2)menuBall.transform.position}");
    var audio = AudioManager.Instance;
    if (audio != null)
    {
        var music = audio.musicSource;
        parts.Add($"music {music.clip?.name} {(music.isPlaying ? "playing" : "paused")} {music.volume:0.00}");
        parts.Add($"sfx {audio.sfxSource.volume:0.00} last {audio.sfxSource.clip?.name ?? "none"}");
        parts.Add(audio.JS1.isPlaying ? "JS plays" : "JS silent");
    }
    var scare = Scenes.Find("Jumpscare");
    if (scare != null) parts.Add(scare.activeSelf ? "jump scare shown" : "jump scare hidden");
    parts.Add($"time scale {Time.timeScale}");
    return string.Join(" | ", parts);
}
