// The start: does the engine's part. Builds the levels, loads the fight (or the practice scene with
// the argument "practice") and runs it on commands typed one a line:
// move X Y, down B, up B, key NAME, wait SECONDS, show.
using System;
using UnityEngine;

Levels.Register();
Host.LoadLevel(args.Length > 0 && args[0] == "practice" ? 1 : 0);
string line;
while (!Host.quit && (line = Console.ReadLine()) != null) {
    string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (w.Length == 0)
        continue;
    try {
        switch (w[0]) {
            case "move":
                Host.MoveMouse(float.Parse(w[1]), float.Parse(w[2]));
                break;
            case "down":
            case "up":
                Host.SetButton(int.Parse(w[1]), w[0] == "down");
                break;
            case "key":
                Host.PressKey(Enum.Parse<KeyCode>(w[1]));
                break;
            case "wait":
                Host.Run(float.Parse(w[1]));
                continue;
            case "show":
                Console.Write(Host.Show());
                break;
            default:
                throw new FormatException();
        }
    }
    catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException) {
        Console.WriteLine("commands: move X Y, down B, up B, key NAME, wait SECONDS, show");
        continue;
    }
    Host.Frame();
}
