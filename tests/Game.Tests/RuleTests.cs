/*
 * Tests the boundaries the fight rules keep: which shield height blocks or parries, when a slash
 * misses but a thrust lands, which clicks count as thrusts, and that a broadcast after a reload
 * reaches the new scene.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The rules and branches the game rests on.</summary>
public class RuleTests : SceneTest {
    [Fact]
    public void AStrikeIsBlockedOnlyWithTheShieldHeldInTheThirdOfItsHeight() {
        Fight();
        Knight.powerAttackRate = 0;
        List<string> blocked = Hear(ShieldByRightMouse.SHIELD_BE_HIT);
        Host.MoveMouse(240, 700);
        Animator.Attack(1);
        // Moving the cursor without holding the right button raises no shield, so the high strike
        // takes 1 HP.
        Host.Find("Knight").SendMessage("DoHitTest");
        Assert.Equal(2, Get<Player>("Player").CurrentHP);
        foreach (int stance in new[] { 1, 0, -1 }) {
            foreach (int y in new[] { 700, 400, 100 }) {
                Hold(240, y);
                Animator.Attack(stance);
                int before = blocked.Count;
                Host.Find("Knight").SendMessage("DoHitTest");
                // Only y = 400 + 300 × stance blocks: 700 for stance 1, 400 for 0, 100 for -1.
                Assert.Equal(y == 400 + 300 * stance, blocked.Count > before);
                Host.SetButton(1, false);
                Host.Frame();
            }
        }
    }

    [Fact]
    public void AParryNeedsTheWindowAndTheAttacksHeight() {
        Fight();
        Animator.Attack(0);
        Hold(240, 400);
        // Right at the attack's start the window is closed, so no parry.
        Assert.False(Animator.Paralyzed);
        Host.SetButton(1, false);
        Host.Run(0.4f);
        // 0.4 seconds on the window is open, but only the middle height parries this middle
        // attack.
        Hold(240, 700);
        Assert.False(Animator.Paralyzed);
        Host.SetButton(1, false);
        Host.Frame();
        Hold(240, 400);
        Assert.True(Animator.Paralyzed);
    }

    [Fact]
    public void ASlashOutOfSlashRangeMissesWhereAThrustLands() {
        Fight();
        NoDefense();
        // At depth 5 a 0.8-second hold, a slash, leaves all 10 life, while a click's thrust
        // reaches.
        Host.Find("Knight").transform.localPosition = new Vector3(0, -1, 5);
        Host.MoveMouse(240, 400);
        Host.SetButton(0, true);
        Host.Run(0.8f);
        Host.SetButton(0, false);
        Host.Run(1.2f);
        Assert.Equal(10, Knight.CurrentLife);
        Click(240, 400);
        Host.Run(0.2f);
        Assert.True(Knight.CurrentLife < 10);
    }

    [Fact]
    public void ADragOrALongHoldIsNoThrust() {
        Fight();
        string printed = Printed(() => {
            // A 20-pixel drag, then a 0.6-second hold, must print no piercing sound.
            Hold(240, 400, 0);
            Host.MoveMouse(260, 400);
            Host.Frame();
            Host.SetButton(0, false);
            Host.Run(1);
            Hold(240, 400, 0);
            Host.Run(0.6f);
            Host.SetButton(0, false);
            Host.Frame();
        });
        Assert.DoesNotContain("sound: piercing", printed);
    }

    [Fact]
    public void AReloadedFightIsNotHeardByTheObjectsItDestroyed() {
        Load();
        // Reloading destroys the first scene's objects; the broadcast must still shake the new
        // camera.
        Host.LoadLevel(0);
        Host.Frame();
        Messenger.Broadcast(Player.MSG_PLAYER_BE_HIT);
        Assert.True(Get<Animation>("Main Camera").IsPlaying("shake"));
    }
}
