// Plays the game in the stand-in engine: one command a line from standard input (see README.md).
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

// The levels must be registered before any load, and the menu is built and has run before the
// first command is read.
Host.Start();
Host.Load("Menu");
string line;
while ((line = Console.ReadLine()) != null) {
    // At most two parts, so the argument keeps its spaces: load Game 1 gives the argument Game 1.
    var words = line.Trim().Split(' ', 2);
    var arg = words.Length > 1 ? words[1] : "";
    // Blank lines and lines starting with # are skipped without being echoed.
    if (words[0] == "" || words[0].StartsWith("#")) {
        continue;
    }
    Console.WriteLine("> " + line.Trim());
    switch (words[0]) {
        // A case whose guard fails falls to default and is reported; click runs Host.Click inside
        // its guard, so a found method has already been called.
        case "load" when Array.IndexOf(Application.levels, arg) >= 0: Host.Load(arg); break;
        case "wait" when float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds): Host.Wait(seconds); break;
        case "press": Host.Press(); break;
        case "release": Host.Release(); break;
        // Hit and fall need a live player, which the menu lacks.
        case "hit" when arg != "" && PlayerS.Instance: Host.Hit(arg); break;
        case "fall" when PlayerS.Instance: Host.Fall(); break;
        case "click" when Host.Click(arg): break;
        case "show":
            foreach (var o in Engine.objects.ToArray()) {
                // No argument prints every root tree; otherwise each active object of that name,
                // wherever it sits.
                if (arg == "" ? o.transform.parent == null : o.name == arg && o.activeInHierarchy) {
                    Show(o.transform, "");
                }
            }
            break;
        default: Console.WriteLine("Not understood, skipped: " + line.Trim()); break;
    }
}

// An active object and what is under it: position, a Text's text, an Image's, material's or mesh's colour.
static void Show(Transform t, string indent) {
    // An inactive object hides its whole subtree from the listing.
    if (!t.gameObject.activeSelf) {
        return;
    }
    var line = indent + t.gameObject.name + " " + t.position;
    if (t.GetComponent<Text>() is Text text) line += " \"" + text.text + "\"";
    if (t.GetComponent<Image>() is Image image) line += " " + image.color;
    if (t.GetComponent<Renderer>() is Renderer renderer) line += " " + renderer.material.color;
    if (t.GetComponent<MeshFilter>() is MeshFilter filter && filter.mesh.colors32.Length > 0) line += " " + filter.mesh.colors32[0];
    Console.WriteLine(line);
    for (int i = 0; i < t.childCount; i++) {
        Show(t.GetChild(i), indent + "  ");
    }
}
