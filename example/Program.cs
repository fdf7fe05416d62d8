/*
 * Runs the game from the console. It registers the scenes, loads the one named by the first
 * argument (StartScreen by default), and plays each input line through Scenes.Play, calling Show
 * after every frame. Show prints and clears pending Debug lines, reports scene changes and, about
 * once a second, lists the active objects with their component states.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

Scenes.Register();
Engine.Start(args.Length > 0 ? args[0] : "StartScreen");
var (shown, status) = ("", Environment.TickCount64);
Show();
for (string line; (line = Console.ReadLine()) != null;) Scenes.Play(line, Show);

void Show()
{
    Debug.lines.ForEach(Console.WriteLine);
    Debug.lines.Clear();
    if (Engine.scene != shown) Console.WriteLine($"scene {shown = Engine.scene}");
    if (Environment.TickCount64 < status) return;
    // status moves on from its own last due time, not from now. After a long gap the status line
    // therefore prints on several frames in a row until status passes the clock again.
    status += 1000;
    // Transform is always the first component, so this keeps every object that has any other
    // component, plus every root.
    var objects = Engine.objects.Where(o => o.activeInHierarchy && (o.components.Count > 1 || o.transform.parent == null));
    Console.WriteLine($"[{Time.time:F1} s] {Engine.scene}, cursor {Cursor.lockState}{(Cursor.visible ? "" : " hidden")}: " +
        string.Join("; ", objects.Select(o => $"{o.name} {o.transform.position} rot {o.transform.eulerAngles}" + string.Concat(o.components.Select(State)))));
}

static string State(Component component) => component switch
{
    Slider slider => $" value {slider.value:F4}",
    Camera camera => camera.enabled ? " on" : "",
    Animator animator => string.Concat(animator.parameters.Select(p => $" {p.Key}={p.Value}")),
    Animation animation => animation.isPlaying ? "" : " stopped",
    AudioSource audio => audio.played ? " played" : "",
    _ => ""
};
