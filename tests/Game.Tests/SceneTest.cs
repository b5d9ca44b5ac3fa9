using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Loads examples/Play's levels into the host and drives them as a player would.</summary>
public abstract class SceneTest {
    protected static void Load(int level = 0) {
        Host.SetButton(0, false);
        Host.SetButton(1, false);
        Random.InitState(7);
        GameMain.WIN_FOR_ONE_TIME = false;
        Time.timeScale = 1;
        Host.quit = false;
        Levels.Register();
        Host.LoadLevel(level);
        Host.Run(0.1f);
    }

    /// <summary>The fight past its start, its knight's AI removed so that it attacks only when told.</summary>
    protected static void Fight() {
        Load();
        Host.Run(3);
        Object.Destroy(Get<EnemyController>("Knight"));
    }

    /// <summary>Every hit test on the marker succeeds from now on.</summary>
    protected static void NoDefense() {
        Knight.maxDefenseRate = 0;
        Knight.StanceDefenseMultiplier = 1;
    }

    protected static Enemy Knight => Get<Enemy>("Knight");
    protected static CharacterAnimationController Animator => Get<CharacterAnimationController>("Knight");
    protected static T Get<T>(string name) => Host.Find(name).GetComponent<T>();
    protected static bool Shown(string name) => Host.Find(name).active;

    protected static void Click(float x, float y, int button = 0) {
        Hold(x, y, button);
        Host.SetButton(button, false);
        Host.Frame();
    }

    protected static void Hold(float x, float y, int button = 1) {
        Host.MoveMouse(x, y);
        Host.SetButton(button, true);
        Host.Frame();
    }

    protected static List<string> Hear(params string[] messages) {
        List<string> heard = new List<string>();
        foreach (string message in messages)
            Messenger.AddListener(message, data => heard.Add(message));
        return heard;
    }

    protected static string Printed(System.Action action) {
        TextWriter was = System.Console.Out;
        StringWriter printed = new StringWriter();
        System.Console.SetOut(printed);
        try {
            action();
        }
        finally {
            System.Console.SetOut(was);
        }
        return printed.ToString();
    }
}
