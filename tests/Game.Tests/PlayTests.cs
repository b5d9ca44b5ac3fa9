/*
 * Plays the game's scenes through Host as a player would and asserts what each behaviour yields:
 * enabled components, life and HP, shown objects, printed sounds, heard messages and transforms.
 * Each test begins with Load or Fight from SceneTest; Fight also runs past the three-second start
 * and removes the knight's AI, so attacks come only from Animator.Attack. Time moves only through
 * Host.Run and Host.Frame, so every timing assertion rests on the seconds summed between calls.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test for each thing the game does, through its own scenes.</summary>
public class PlayTests : SceneTest {
    [Fact]
    public void FightStartsTheKnightAtOnceAndSwordShieldAndAiAfterThreeSeconds() {
        Load();
        Assert.True(Knight.enabled);
        // With Load's 0.1 second this reaches 2.9, just before the three-second start, so all
        // three must still be off; the next 0.2 crosses it.
        Host.Run(2.8f);
        Assert.False(Get<SwingByTouchDown>("Sword").enabled || Get<ShieldByRightMouse>("Shield").enabled || Get<EnemyController>("Knight").enabled);
        Host.Run(0.2f);
        Assert.True(Get<SwingByTouchDown>("Sword").enabled && Get<ShieldByRightMouse>("Shield").enabled && Get<EnemyController>("Knight").enabled);
    }

    [Fact]
    public void AfterAWinTheReloadedKnightIsRerolledInsideTheRanges() {
        Load();
        Knight.ApplyDamage(100, Host.Find("Aim").transform);
        // 3.1 seconds passes the three-second reload after the win, so Knight now finds the
        // rerolled knight of the reloaded scene.
        Host.Run(3.1f);
        GameMain main = Get<GameMain>("GameMain");
        Assert.InRange(Knight.maxLife, main.lifeRange.x, main.lifeRange.y);
        Assert.InRange(Knight.maxDefenseRate, main.defenseRange.x, main.defenseRange.y);
        Assert.InRange(Knight.powerAttackRate, main.attackRange.x, main.attackRange.y);
        Assert.InRange(Knight.speed, main.speedRange.x, main.speedRange.y);
    }

    [Fact]
    public void TheKnightAttacksAgainAndAgainButNotWhileHitAndStopsWhenDead() {
        Load();
        List<string> attacks = new List<string>();
        foreach (string clip in new[] { "attack high", "attack mid", "attack low" })
            Animator.AddEventListener(clip, e => attacks.Add(e.type + (Get<Animation>("Knight").IsPlaying(e.type) ? " plays" : "")));
        // 3.8 seconds in all: the AI enabled at 3 has not attacked yet, and in the next 10 it must
        // attack at least five times.
        Host.Run(3.7f);
        Assert.Empty(attacks);
        Host.Run(10);
        Assert.True(attacks.Count >= 5);
        Assert.All(attacks, a => Assert.EndsWith(" plays", a));

        // An attack ordered right after a hit must leave the knight paralyzed.
        Animator.Hit();
        Animator.Attack(1);
        Assert.True(Animator.Paralyzed);

        // Once the knight is dead, five more seconds must record no attack.
        Knight.ApplyDamage(100, Host.Find("Aim").transform);
        int count = attacks.Count;
        Host.Run(5);
        Assert.Equal(count, attacks.Count);
    }

    [Fact]
    public void AnAttackShowsItsHintAloneForOneSecondAndAHitHidesIt() {
        Load();
        Assert.False(Shown("hint high") || Shown("hint mid") || Shown("hint low"));
        Animator.Attack(1);
        Assert.True(Shown("hint high"));
        Host.Run(0.5f);
        Animator.Attack(-1);
        Assert.False(Shown("hint high"));
        Assert.True(Shown("hint low"));
        // The first hint's second would end 0.5 seconds after the low hint appeared; the low hint
        // still shows at 0.9, so its timer counts from the second attack, and by 1.1 it has
        // hidden.
        Host.Run(0.9f);
        Assert.True(Shown("hint low"));
        Host.Run(0.2f);
        Assert.False(Shown("hint low"));
        Animator.Attack(0);
        Animator.Hit();
        Assert.False(Shown("hint mid"));
    }

    [Fact]
    public void AnAttackClipSetsTheStanceOpensAndClosesTheParryWindowAndStrikes() {
        Load();
        Player player = Get<Player>("Player");
        // The expected rates are 0.5 times a stance factor: 0.8 before any attack, 0.3 once a
        // frame of the middle attack clip has set its stance, and 0 once hit.
        Assert.Equal(0.5f * 0.8f, Knight.DefenseRate, 3);
        Animator.Attack(0);
        Host.Frame();
        Assert.Equal(0.5f * 0.3f, Knight.DefenseRate, 3);
        Assert.False(Knight.playerBlockable);
        // The parry window opens by 0.4 seconds after the attack and closes by 1.0; the strike
        // lands between 1.0 and 1.3, taking one of the player's 3 HP.
        Host.Run(0.4f);
        Assert.True(Knight.playerBlockable);
        Host.Run(0.6f);
        Assert.False(Knight.playerBlockable);
        Assert.Equal(3, player.CurrentHP);
        Host.Run(0.3f);
        Assert.Equal(2, player.CurrentHP);

        Animator.Hit();
        Host.Frame();
        Assert.Equal(0, Knight.DefenseRate);
        // DoHitTest sent straight to the hit knight must not strike the player.
        Host.Find("Knight").SendMessage("DoHitTest");
        Assert.Equal(2, player.CurrentHP);
    }

    [Fact]
    public void TheShieldFollowsTheCursorBlocksAtTheAttacksHeightAndParriesInTheWindow() {
        Fight();
        Transform shield = Host.Find("Shield").transform;
        Vector3 rest = shield.position;
        Player player = Get<Player>("Player");
        List<string> heard = Hear(ShieldByRightMouse.SHIELD_BE_HIT, ShieldByRightMouse.STUNED_BY_POWER_ATTACK);
        // At power attack rate 0 the blocked high strike is heard as shield be hit; at 1 the next
        // one stuns, heard as stuned, and neither costs HP.
        Knight.powerAttackRate = 0;
        Hold(240, 700);
        Assert.NotEqual(rest, shield.position);
        Animator.Attack(1);
        Host.Run(2);
        Knight.powerAttackRate = 1;
        Animator.Attack(1);
        Host.Run(2);
        Assert.Equal(new[] { "shield be hit", "stuned" }, heard);
        Assert.Equal(3, player.CurrentHP);
        // Held low against a high attack the shield misses, so that strike takes 1 HP.
        Hold(240, 100);
        Animator.Attack(1);
        Host.Run(2);
        Assert.Equal(2, player.CurrentHP);
        Host.SetButton(1, false);
        Host.Run(1.1f);
        Assert.Equal(rest, shield.position);

        Animator.Attack(0);
        Host.Run(0.5f);
        // 0.5 seconds into the middle attack the window is open, so raising the shield at the
        // middle height parries, shows the block effect and is heard once more.
        Hold(240, 400);
        Assert.True(Animator.Paralyzed);
        Assert.NotNull(Host.Find("vfx block(Clone)"));
        Assert.Equal(3, heard.Count);

        // Under a parent away from the origin it follows the cursor around defenseCenter in the
        // parent's space: 3/8 of the screen above the middle, times defenseRange 0.6.
        Host.SetButton(1, false);
        Host.Run(1.1f);
        shield.parent = new GameObject("Arm").transform;
        shield.parent.localPosition = new Vector3(0.5f, 0, 0);
        Hold(240, 700);
        Host.Run(0.5f);
        // 3/8 times 0.6 gives y 0.225; x is 0 with the cursor at x 240, and the parent's 0.5
        // offset does not appear in the local position.
        Assert.Equal(new Vector3(0, 0.225f, 1), shield.localPosition);
    }

    [Fact]
    public void AShortClickThrustsForOneToThreeAndAHoldSlashesForOne() {
        Fight();
        NoDefense();
        Transform sword = Host.Find("Sword").transform;
        Vector3 rest = sword.position;
        string printed = Printed(() => {
            // A click thrusts: its piercing sound is printed and it takes 1 to 3 of the knight's
            // 10 life.
            Click(240, 400);
            Host.Run(0.2f);
        });
        Assert.Contains("sound: piercing", printed);
        Assert.InRange(Knight.CurrentLife, 7, 9);
        Assert.NotNull(Host.Find("vfx hit(Clone)"));
        Host.Run(1);
        Assert.Equal(rest, sword.position);

        int life = Knight.CurrentLife;
        // Holding the left button slashes again and again: one life by 0.6 seconds, no more by
        // 1.1, the second by 1.7.
        Host.SetButton(0, true);
        Host.Run(0.6f);
        Assert.Equal(life - 1, Knight.CurrentLife);
        Host.Run(0.5f);
        Assert.Equal(life - 1, Knight.CurrentLife);
        Host.Run(0.6f);
        Assert.Equal(life - 2, Knight.CurrentLife);
        Host.SetButton(0, false);
        Host.Run(1);
        Assert.Equal(rest, sword.position);

        // A few pixels of drift held for some frames is still a short click.
        printed = Printed(() => {
            // Button 0 is passed since Hold defaults to the right button, 1.
            Hold(240, 400, 0);
            Host.MoveMouse(243, 400);
            Host.Run(0.1f);
            Host.SetButton(0, false);
            Host.Frame();
        });
        Assert.Contains("sound: piercing", printed);
        Host.Run(1);

        // Under a parent away from the origin the blade points from attackRangeCenter in the
        // parent's space toward the thrust's end, 3 ahead of the camera.
        sword.parent = new GameObject("Arm").transform;
        sword.parent.localPosition = new Vector3(-3, 0, 0);
        Click(240, 400);
        Vector3 toward = new Vector3(0, 0, 3) - sword.parent.TransformPoint(Get<SwingByTouchDown>("Sword").attackRangeCenter);
        // toward is scaled to unit length, and the blade's forward axis, rotation times (0, 0, 1),
        // must end within 0.3 of it.
        Assert.True(Vector3.Distance(sword.rotation * new Vector3(0, 0, 1), toward * (1 / toward.magnitude)) < 0.3f);
    }

    [Fact]
    public void TheMarkerShowsItsTextureAndAlphaHidesBehindTheShieldAndCoolsDownAfterAHit() {
        Fight();
        AttackAim aim = Get<AttackAim>("Aim");
        Renderer marker = Get<Renderer>("Aim");
        Assert.True(marker.enabled);
        Assert.Equal("slash", marker.material.mainTexture.name);
        // The marker's alpha is one minus the knight's defense rate, so a better-defended knight
        // gives a fainter marker.
        Assert.Equal(1 - Knight.DefenseRate, marker.material.color.a, 3);
        Hold(240, 400);
        Host.Run(0.2f);
        Assert.False(marker.enabled);
        Host.SetButton(1, false);
        Host.Run(1.1f);
        Assert.True(marker.enabled);

        // At depth 5 the knight is out of slash range and the marker shows the thrust texture; at
        // 2.5 it shows the slash one again.
        Host.Find("Knight").transform.localPosition = new Vector3(0, -1, 5);
        Host.Frame();
        Assert.Equal("piercing", marker.material.mainTexture.name);
        Host.Find("Knight").transform.localPosition = new Vector3(0, -1, 2.5f);
        Host.Frame();
        Assert.Equal("slash", marker.material.mainTexture.name);

        Knight.maxDefenseRate = 1;
        Knight.StanceDefenseMultiplier = 1;
        // With both set to 1 the hit test fails; NoDefense zeroes the maximum and it succeeds.
        Assert.False(aim.HitTest());
        NoDefense();
        Assert.True(aim.HitTest());
        // A success starts a cooldown: the next test fails, a frame later the marker and its
        // collider are off, and after a second both work again.
        Assert.False(aim.HitTest());
        Host.Frame();
        Assert.False(marker.enabled || Get<Collider>("Aim").enabled);
        Host.Run(1);
        Assert.True(marker.enabled);
        Assert.True(aim.HitTest());
    }

    [Fact]
    public void DamageShowsTheHitEffectAndAtZeroTheKnightDiesOnce() {
        Load();
        Transform aim = Host.Find("Aim").transform;
        List<string> deaths = Hear(Enemy.MSG_ENEMY_DIE);
        Knight.ApplyDamage(3, aim);
        Assert.Equal(7, Knight.CurrentLife);
        Assert.Equal(aim.position, Host.Find("vfx hit(Clone)").transform.position);
        // 20 against the 7 left leaves life at 0, not below, with one death heard, the die clip
        // playing and the AI component gone.
        Knight.ApplyDamage(20, aim);
        Assert.Equal(0, Knight.CurrentLife);
        Assert.Single(deaths);
        Assert.True(Get<Animation>("Knight").IsPlaying("die"));
        Assert.False(Animator.enabled);
        Assert.Null(Get<EnemyController>("Knight"));
        // Damage after death changes nothing and broadcasts no second death.
        Knight.ApplyDamage(1, aim);
        Assert.Equal(0, Knight.CurrentLife);
        Assert.Single(deaths);
    }

    [Fact]
    public void ThePlayerIsHitAtEveryBlowAndDiesOnceAtZero() {
        Load();
        List<string> heard = Hear(Player.MSG_PLAYER_BE_HIT, Player.MSG_PLAYER_DIE);
        Player player = Get<Player>("Player");
        player.ApplyDamage(1);
        player.ApplyDamage(5);
        player.ApplyDamage(1);
        // The 5-point blow is heard as a hit and then as the death, with HP held at 0; the blow
        // after death adds nothing.
        Assert.Equal(new[] { "player be hit", "player be hit", "player die" }, heard);
        Assert.Equal(0, player.CurrentHP);
    }

    [Fact]
    public void EveryHeartAtOrAboveTheRemainingHpHides() {
        Load();
        Get<Player>("Player").ApplyDamage(1);
        // At 2 HP hearts 0 and 1 stay and heart 2 hides; at 1 HP only heart 0 stays.
        Assert.Equal(new[] { true, true, false }, new[] { "heart 0", "heart 1", "heart 2" }.Select(Shown));
        Get<Player>("Player").ApplyDamage(1);
        Assert.Equal(new[] { true, false, false }, new[] { "heart 0", "heart 1", "heart 2" }.Select(Shown));
    }

    [Fact]
    public void TheCameraShakesAndFlashesRedFadingBackInHalfASecond() {
        Load();
        Animation camera = Get<Animation>("Main Camera");
        string sceneLight = RenderSettings.ambientLight.ToString();
        Messenger.Broadcast(Player.MSG_PLAYER_BE_HIT);
        Assert.True(camera.IsPlaying("shake"));
        // The hit turns the ambient light fully red at once; it must be about 0.7 red at 0.26
        // seconds and back to the scene's light by 0.52.
        Assert.Equal(Color.red.ToString(), RenderSettings.ambientLight.ToString());
        Host.Run(0.26f);
        Assert.InRange(RenderSettings.ambientLight.r, 0.65f, 0.75f);
        Host.Run(0.26f);
        Assert.Equal(sceneLight, RenderSettings.ambientLight.ToString());
        Messenger.Broadcast(ShieldByRightMouse.SHIELD_BE_HIT);
        Assert.True(camera.IsPlaying("shake small"));
        Messenger.Broadcast(ShieldByRightMouse.STUNED_BY_POWER_ATTACK);
        Assert.True(camera.IsPlaying("shake large"));
    }

    [Fact]
    public void TheStatsShowTheKnightAsTwoDigitNumbers() {
        Load();
        Assert.Equal(new[] { "10", "50", "30", "99" }, new[] { "life", "defense", "attack", "speed" }.Select(n => Get<GUIText>(n).text));
        // Life is written on the next frame, padded to two digits: 7 shows as 07.
        Knight.ApplyDamage(3, Host.Find("Aim").transform);
        Host.Frame();
        Assert.Equal("07", Get<GUIText>("life").text);
    }

    [Fact]
    public void ALossOrAWinShowsItsPanelAndReloadsTheFightThreeSecondsLater() {
        Load();
        Assert.False(Shown("win") || Shown("lose"));
        Get<Player>("Player").ApplyDamage(3);
        Assert.True(Shown("lose"));
        GameObject knight = Host.Find("Knight");
        // The three seconds after the loss are not yet up at 2.9, so Find still gives the same
        // knight; at 3.1 the scene has been reloaded.
        Host.Run(2.9f);
        Assert.Same(knight, Host.Find("Knight"));
        Host.Run(0.2f);
        Assert.NotSame(knight, Host.Find("Knight"));
        // After a loss the one-time win flag stays false; a win shows only the win panel and sets
        // it.
        Assert.False(GameMain.WIN_FOR_ONE_TIME);

        Host.Frame();
        Knight.ApplyDamage(100, Host.Find("Aim").transform);
        Assert.True(Shown("win"));
        Assert.False(Shown("lose"));
        Assert.True(GameMain.WIN_FOR_ONE_TIME);
    }

    [Fact]
    public void SpaceScattersTheBonesAndSpaceAgainBringsThemBack() {
        Load();
        Animation animation = Get<Animation>("Knight");
        Transform[] bones = GameObject.FindGameObjectsWithTag("Rigid Bone").Select(o => o.transform).ToArray();
        Vector3[] before = bones.Select(b => b.position).ToArray();
        Host.PressKey(KeyCode.Space);
        Host.Frame();
        Assert.False(animation.enabled);
        Host.Run(1.1f);
        // 1.1 seconds after Space every bone tagged Rigid Bone lies 5 further along z, to three
        // decimals.
        Assert.All(bones.Zip(before), p => Assert.Equal(p.Second.z + 5, p.First.position.z, 3));
        Host.PressKey(KeyCode.Space);
        // The return takes between 0.9 and 1.1 seconds, and only then does the animation resume
        // with every bone exactly where it began.
        Host.Run(0.9f);
        Assert.False(animation.enabled);
        Host.Run(0.2f);
        Assert.True(animation.enabled);
        Assert.Equal(before, bones.Select(b => b.position));
    }

    [Fact]
    public void APracticeClickInAThirdOfTheScreenMakesTheKnightAttackAtThatHeight() {
        Load(1);
        Animation clips = Get<Animation>("Knight");
        Click(240, 700);
        Assert.True(clips.IsPlaying("attack high"));
        Click(240, 400);
        Assert.True(clips.IsPlaying("attack mid"));
        Click(240, 100);
        Assert.True(clips.IsPlaying("attack low"));
    }

    [Fact]
    public void EscapeOrHomeQuits() {
        foreach (KeyCode key in new[] { KeyCode.Escape, KeyCode.Home }) {
            // Load resets Host.quit, so each key is tried on a fresh scene and must set it again.
            Load();
            Assert.Contains("quit", Printed(() => {
                Host.PressKey(key);
                Host.Frame();
            }));
            Assert.True(Host.quit);
        }
    }

    [Fact]
    public void TheSdkWindowPausesTimeAndLogsEveryAnswer() {
        Load();
        Click(430, 520);
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("GUI window SDK", Host.Show());
        string printed = Printed(() => {
            // Clicks the six buttons, two rows of three, logging each answer and listing it on
            // screen.
            foreach (float y in new[] { 595, 525 }) {
                foreach (float x in new[] { 130, 230, 320 })
                    Click(x, y);
            }
        });
        Assert.Contains("submit extend data: {\"roleId\":\"R0010\",\"roleName\":\"\\u4EE4", printed);
        string screen = Host.Show();
        foreach (string answer in new[] { "enterUI user_center:", "enterUserCenter:", "logout:", "pay 0: unpaid", "submitExtendData createGameRole:", "uPointCharge:" })
            Assert.Contains(answer, screen);
        Click(130, 455);
        Assert.Equal(1, Time.timeScale);
        Assert.DoesNotContain("window SDK", Host.Show());
    }
}
