// The game's two scenes, built in code as the engine would load them. Art is named placeholders.
using UnityEngine;

/// <summary>
/// Register puts two builders into Host.levels, and Build creates each scene's objects and links
/// their fields. The fight scene shares the camera, knight and hints with practice, and adds the
/// player's side, the AI and the displays.
/// </summary>
public static class Levels {
    /// <summary>
    /// These are layer indices, and a mask sets bit 1 &lt;&lt; layer, so AimLayer gives mask 256
    /// and ShieldLayer 512. AttackAim gets the shield mask and the sword's hit test gets the aim
    /// mask.
    /// </summary>
    public const int AimLayer = 8, ShieldLayer = 9;

    /// <summary>Level 0 is the fight, level 1 the practice scene.</summary>
    public static void Register() {
        // Clearing first keeps the fight at index 0 and practice at 1 if Register runs again.
        // Without it, the new builders would land at 2 and 3, and Host.LoadLevel would still pick
        // the old ones by index.
        Host.levels.Clear();
        Host.levels.Add(() => Build(false));
        Host.levels.Add(() => Build(true));
    }

    static void Build(bool practice) {
        RenderSettings.ambientLight = new Color(0.4f, 0.4f, 0.4f);

        GameObject camera = Make("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        Animation shakes = camera.AddComponent<Animation>();
        AddClip(shakes, "shake", 0.5f, WrapMode.Once);
        AddClip(shakes, "shake small", 0.3f, WrapMode.Once);
        AddClip(shakes, "shake large", 0.8f, WrapMode.Once);
        camera.AddComponent<CameraVFXController>();

        // Each clip sets its stance at its start; an attack opens the parry window, closes it and
        // strikes before it ends.
        GameObject knight = Make("Knight", 0, -1, 2.5f);
        Animation clips = knight.AddComponent<Animation>();
        // The number after AdjustDefense travels as the event's floatParameter: 0.6 when idle or
        // stepping, 0.8 when defending, 0.3 while attacking and 0 when hit.
        AddClip(clips, "idle", 2, WrapMode.Loop, Event(0, "AdjustDefense", 0.6f));
        AddClip(clips, "defense", 2, WrapMode.Loop, Event(0, "AdjustDefense", 0.8f));
        AddClip(clips, "step forward", 1, WrapMode.Once, Event(0, "AdjustDefense", 0.6f));
        AddClip(clips, "step backward", 1, WrapMode.Once, Event(0, "AdjustDefense", 0.6f));
        foreach (string height in new[] { "high", "mid", "low" }) {
            // Each attack clip runs 1.5 s. It is blockable from 0.3 s to 0.9 s, a 0.6 s window,
            // and its hit test comes at 1.2 s, 0.3 s after the window closes.
            AddClip(clips, "attack " + height, 1.5f, WrapMode.Once, Event(0, "AdjustDefense", 0.3f),
                Event(0.3f, "BeBlockable"), Event(0.9f, "BeUnBlockable"), Event(1.2f, "DoHitTest"));
        }
        // A hit closes the window at once, so an attack cut short between 0.3 s and 0.9 s does not
        // stay blockable.
        AddClip(clips, "hit", 1, WrapMode.Once, Event(0, "AdjustDefense", 0), Event(0, "BeUnBlockable"));
        AddClip(clips, "die", 3, WrapMode.Once, Event(0, "BeUnBlockable"));

        Enemy enemy = knight.AddComponent<Enemy>();
        // It is left disabled because Host.Frame starts and updates only enabled behaviours, so
        // the enemy, like the shield, sword and AI below, does nothing until something enables it.
        enemy.enabled = false;
        enemy.maxDefenseRate = 0.5f;
        enemy.vfxHit = Make("vfx hit").transform;
        enemy.vfxHit.gameObject.active = false;
        enemy.animator = knight.AddComponent<CharacterAnimationController>();
        knight.AddComponent<RigidBones>();
        // Three bones tagged "Rigid Bone" sit at local x -1, 0 and 1, height 1, under the knight.
        for (int i = 0; i < 3; i++)
            Make("bone " + i, i - 1, 1, 0, knight.transform).tag = "Rigid Bone";

        EnemyAttackHintController hints = Make("Hints").AddComponent<EnemyAttackHintController>();
        hints.animator = enemy.animator;
        // The hints sit at z 3, at heights 1, 0 and -1 for high, mid and low.
        hints.hintHigh = Make("hint high", 0, 1, 3).AddComponent<TransitionManager>();
        hints.hintMid = Make("hint mid", 0, 0, 3).AddComponent<TransitionManager>();
        hints.hintLow = Make("hint low", 0, -1, 3).AddComponent<TransitionManager>();

        // The practice scene ends here. Its knight gets a PlayerController, and it has no aim,
        // player, shield, sword, AI, stats, result or GameMain.
        if (practice) {
            knight.AddComponent<PlayerController>();
            return;
        }

        // The aim is a child of the knight, so (0, 1, -0.7) counts from the knight's (0, -1, 2.5).
        GameObject aim = Make("Aim", 0, 1, -0.7f, knight.transform);
        aim.layer = AimLayer;
        aim.AddComponent<SphereCollider>().radius = 0.3f;
        AttackAim attackAim = aim.AddComponent<AttackAim>();
        attackAim.texPiercing = new Texture { name = "piercing" };
        attackAim.texSlash = new Texture { name = "slash" };
        attackAim.mask = 1 << ShieldLayer;
        aim.AddComponent<Renderer>().material.mainTexture = attackAim.texPiercing;

        Player player = Make("Player").AddComponent<Player>();
        PlayerLifeController life = player.gameObject.AddComponent<PlayerLifeController>();
        life.player = player;
        life.hearts = new TransitionManager[3];
        for (int i = 0; i < 3; i++)
            life.hearts[i] = Make("heart " + i, i - 1, 2, 3).AddComponent<TransitionManager>();

        GameObject shieldObject = Make("Shield", -0.6f, -0.6f, 1);
        shieldObject.layer = ShieldLayer;
        shieldObject.AddComponent<SphereCollider>().radius = 0.2f;
        ShieldByRightMouse shield = shieldObject.AddComponent<ShieldByRightMouse>();
        shield.enabled = false;
        shield.enemy = enemy;
        shield.player = player;
        shield.defenseCenter = new Vector3(0, 0, 1);
        shield.blockVfxPrefab = Make("vfx block").transform;
        shield.blockVfxPrefab.gameObject.active = false;
        shield.blockVfxWP = shieldObject.transform;

        SwingByTouchDown sword = Make("Sword", 0.6f, -0.6f, 1).AddComponent<SwingByTouchDown>();
        sword.enabled = false;
        sword.enemy = enemy;
        sword.sfxPiercing = new AudioClip { name = "piercing" };
        sword.sfxSlash = new AudioClip { name = "slash" };
        sword.attackRangeCenter = new Vector3(0, -0.5f, 0);
        sword.attackRange = 1;
        sword.hitTestMask = 1 << AimLayer;

        EnemyController ai = knight.AddComponent<EnemyController>();
        ai.enabled = false;
        ai.me = enemy;
        // This component sits on the knight, the object its Animation sends clip events to.
        knight.AddComponent<KnightAnimationEvents>().shield = shield;

        EnemyStatsDisplayer stats = Make("Stats").AddComponent<EnemyStatsDisplayer>();
        stats.enemy = enemy;
        stats.life = Make("life").AddComponent<GUIText>();
        stats.defense = Make("defense").AddComponent<GUIText>();
        stats.attack = Make("attack").AddComponent<GUIText>();
        stats.speed = Make("speed").AddComponent<GUIText>();

        GameResultDisplayer result = Make("Result").AddComponent<GameResultDisplayer>();
        result.win = Make("win");
        result.lose = Make("lose");

        // After a win the next knight is rerolled with more life, defense and power, a little slower;
        // every stat stays at two digits on the stats display.
        GameMain main = Make("GameMain").AddComponent<GameMain>();
        main.enemy = enemy;
        main.shield = shield;
        main.sword = sword;
        main.npcController = ai;
        // Each range keeps the smaller bound in x and the larger in y.
        main.lifeRange = new Vector2(12, 20);
        main.defenseRange = new Vector2(0.55f, 0.8f);
        main.attackRange = new Vector2(0.35f, 0.6f);
        main.speedRange = new Vector2(0.7f, 0.95f);
    }

    /// <summary>
    /// The parent is set before localPosition so the coordinates count from the parent; with no
    /// parent they are world coordinates.
    /// </summary>
    static GameObject Make(string name, float x = 0, float y = 0, float z = 0, Transform parent = null) {
        GameObject o = new GameObject(name);
        o.transform.parent = parent;
        o.transform.localPosition = new Vector3(x, y, z);
        return o;
    }

    static AnimationEvent Event(float time, string functionName, float parameter = 0) =>
        new AnimationEvent { time = time, functionName = functionName, floatParameter = parameter };

    /// <summary>
    /// The events are added in the order given, and the clip is registered under its own name,
    /// which Play and IsPlaying look it up by.
    /// </summary>
    static void AddClip(Animation animation, string name, float length, WrapMode wrapMode, params AnimationEvent[] events) {
        AnimationClip clip = new AnimationClip { name = name, length = length, wrapMode = wrapMode };
        foreach (AnimationEvent e in events)
            clip.AddEvent(e);
        animation.AddClip(clip, name);
    }
}
