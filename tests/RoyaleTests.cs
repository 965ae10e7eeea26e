/*
 * Plays the Royale mode offline. The player starts in the aircraft, and the controller moves
 * through timed states driven by its timeCache clock: the drop, the bomb area, and a safe zone
 * that shrinks and then vanishes. Clock jumps that clock and runs the frames needed to reach the
 * matching state, so the tests can check each stage without waiting out the match. Props, poison
 * and the end ranking are tested by moving the tank, spawning pickups and killing tanks directly.
 */
using System.Linq;
using BelvoTix;
using ObteZo;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

public class RoyaleTests
{
    /// <summary>The lobby's Royale entry: the mode set, then Loading, which goes offline with no server.</summary>
    private static RoyaleController Royale()
    {
        return Host.Battle<RoyaleController>(ModeCategory.Royale);
    }

    /// <summary>The match clock set forward, and the frames the controller needs to walk its states up to it.</summary>
    private static void Clock(RoyaleController rc, int seconds)
    {
        // The clock is set first and frames run afterwards. Checking straight after the assignment
        // would see the state from before the jump.
        rc.timeCache = seconds;
        Engine.RunFrames(8);
    }

    [Fact]
    public void The_player_jumps_from_the_aircraft_and_computer_tanks_drop()
    {
        RoyaleController rc = Royale();
        RoyaleUIController ruc = Host.Find<RoyaleUIController>();
        Vector3 plane = GameObject.FindGameObjectWithTag("Aircraft").transform.position;
        // The parachute button is shown while the player is still on board.
        Assert.True(ruc.btnParachute.gameObject.activeSelf);

        // Jumping switches the state straight to Battle and hides the button. Three seconds later
        // the tank is on the ground (y below 1), within 1 unit of the plane's x.
        Host.Press(ruc.ParachuteClick);
        Assert.Equal(RoyaleState.Battle, rc.royaleState);
        Assert.False(ruc.btnParachute.gameObject.activeSelf);
        Host.Wait(3);
        Vector3 landed = rc.character.transform.position;
        Assert.True(landed.y < 1 && Mathf.Abs(landed.x - plane.x) < 1, "lands under the aircraft: " + landed);

        // By 36 seconds the computer tanks have dropped. Nine enemies plus the player make 10 of
        // 10 remaining, the clock text reads 0:36 and the small map has one child.
        Host.Wait(33);
        Assert.Equal(9, GameObject.FindGameObjectsWithTag("Enemy").Length);
        Assert.Equal("剩余：10/10", ruc.txtLastPerson.text);
        Assert.Equal("0:36", ruc.txtTime.text);
        Assert.Equal(1, ruc.smallMap.transform.childCount);
    }

    [Fact]
    public void The_zones_follow_the_match_clock_and_the_player_drops_by_itself_at_35_s()
    {
        RoyaleController rc = Royale();
        // Without a press, the player is dropped at 35 seconds, so the character exists after 36.
        Host.Wait(36);
        Assert.NotNull(rc.character);

        // At 40 seconds one bomb area appears. Twenty seconds later, 50 bomb points have landed,
        // all within 100 units of bombPlaceCenterPoint.
        Clock(rc, 40);
        Assert.Single(GameObject.FindGameObjectsWithTag("BombPlace"));
        Host.Wait(20);
        BombPoint[] bombs = Object.FindObjectsOfType<BombPoint>();
        Assert.Equal(50, bombs.Length);
        Assert.All(bombs, b => Assert.True(Vector3.Distance(b.transform.position, rc.bombPlaceCenterPoint) <= 100));

        // At 60 seconds the bomb area is gone and the drawn zone has radius 120, while
        // realSafePlaceRadius stays 0 until 75 seconds.
        Clock(rc, 60);
        Assert.Null(GameObject.FindGameObjectWithTag("BombPlace"));
        Assert.Equal(120, GameObject.FindGameObjectWithTag("SafePlace").GetComponent<SafePlace>().r);
        Assert.Equal(0, rc.realSafePlaceRadius);
        // Each pair is a clock second and the expected radius: 75 gives 120, 105 gives 80 and 135
        // gives 40. The drawn zone and realSafePlaceRadius have to agree at each stage.
        foreach (int[] stage in new[] { new[] { 75, 120 }, new[] { 105, 80 }, new[] { 135, 40 } })
        {
            Clock(rc, stage[0]);
            Assert.Equal(stage[1], rc.realSafePlaceRadius);
            Assert.Equal(stage[1], GameObject.FindGameObjectWithTag("SafePlace").GetComponent<SafePlace>().r);
        }
        // At 165 seconds the zone disappears entirely.
        Clock(rc, 165);
        Assert.True(rc.isSafePlaceDisappear);
        Assert.Null(GameObject.FindGameObjectWithTag("SafePlace"));
    }

    [Fact]
    public void The_poison_hurts_outside_the_safe_zone_only()
    {
        RoyaleController rc = Royale();
        Host.Press(Host.Find<RoyaleUIController>().ParachuteClick);
        Tank tank = rc.character.GetComponent<Tank>();
        // At 75 seconds the radius is 120, so 110 units from the centre is inside the zone and 130
        // is outside. Only the second spot may add a PoisonBuff and lower Life.
        Clock(rc, 75);
        Vector3 centre = GameObject.FindGameObjectWithTag("SafePlace").transform.position;

        tank.transform.position = centre + new Vector3(110, 0, 0);
        Host.Wait(5);
        Assert.DoesNotContain(tank.Buffs, b => b is PoisonBuff);

        tank.transform.position = centre + new Vector3(130, 0, 0);
        Host.Wait(5);
        Assert.Contains(tank.Buffs, b => b is PoisonBuff);
        Assert.True(tank.Life < tank.LifeBase);
    }

    [Fact]
    public void Shells_and_a_bandage_are_picked_up_and_used_from_the_prop_bar()
    {
        RoyaleController rc = Royale();
        Host.Press(Host.Find<RoyaleUIController>().ParachuteClick);
        Host.Wait(3);
        Tank tank = rc.character.GetComponent<Tank>();
        // The tank lands with no shells, so CanFire is false.
        Assert.False(tank.CanFire());

        // Both pickups are spawned 3 units from the tank and collected within a second. The shells
        // go under propDic key 1 as 5, and the bandage (ID 4) gets a button with count 1.
        ObteZowork.InstantiateSceneObject("Props/ShellProp", tank.transform.position + new Vector3(3, 0, 0));
        ObteZowork.InstantiateSceneObject("Props/Bandage", tank.transform.position + new Vector3(0, 0, 3));
        Host.Wait(1);
        Assert.Equal(5, tank.propDic[1]);
        Assert.True(tank.CanFire());
        RestoreButton bandage = Object.FindObjectsOfType<RestoreButton>().Single(b => b.ID == 4);
        Assert.Equal("1", bandage.txtCount.text);

        EventTriggerListener fire = Host.Find<FirePanel>().GetComponent<EventTriggerListener>();
        // A pointer down followed by a pointer up at another position fires one shell, taking the
        // count from 5 to 4.
        Host.Press(() => fire.OnPointerDown(new PointerEventData { position = Vector2.zero }));
        Host.Press(() => fire.OnPointerUp(new PointerEventData { position = new Vector2(46, 80) }));
        Assert.Equal(4, tank.propDic[1]);

        // At full life the bandage is not used and stays at 1.
        bandage.PropClick();
        Assert.Equal(1, tank.propDic[4]);
        // At LifeBase - 100 the bandage heals 30 and is used up, and its button is gone after a
        // short wait.
        tank.Life = tank.LifeBase - 100;
        bandage.PropClick();
        Assert.Equal(tank.LifeBase - 70, tank.Life);
        Assert.Equal(0, tank.propDic[4]);
        Host.Wait(0.1f);
        Assert.DoesNotContain(Object.FindObjectsOfType<RestoreButton>(), b => b.ID == 4);
    }

    [Fact]
    public void The_end_ranks_me_moves_my_stars_pays_gold_and_returns_to_Main()
    {
        RoyaleController rc = Royale();
        GlobalManager.getUserData().Rank = 12;
        int gold = GlobalManager.getUserData().Gold;
        Host.Press(Host.Find<RoyaleUIController>().ParachuteClick);
        Tank tank = rc.character.GetComponent<Tank>();
        // Damage of ten times the current life kills the tank during the drop.
        tank.TakeDamage(tank.Life * 10, null);
        Host.Wait(0.1f);

        // Killed during the drop: nine left, so rank 10, a star lost, the least gold.
        UserData user = GlobalManager.getUserData();
        Assert.Equal(11, user.Rank);
        Assert.Equal(gold + 10, user.Gold);
        RoyaleUIController ruc = Host.Find<RoyaleUIController>();
        RoyaleGameEndPanel end = ruc.gameEndPanel.GetComponent<RoyaleGameEndPanel>();
        RoyaleGameEndRankPanel rank = ruc.gameEndRankPanel.GetComponent<RoyaleGameEndRankPanel>();
        // The placing is shown inside a colour tag.
        Assert.Equal("第<color=#00EC15FF>10</color>名", end.txtRank.text);
        // Three seconds later the battle UI is hidden and the data panel is showing.
        Host.Wait(3);
        Assert.False(ruc.gameObject.activeSelf);
        Assert.True(Host.Find<RoyaleGameEndDataPanel>().gameObject.activeSelf);

        // After Next, the star list stays empty until the star animation's end event runs, and
        // then five entries appear.
        Host.Press(end.ButtonNextClick);
        Assert.Equal(0, rank.contentPanel.transform.childCount);
        Host.Press(rank.animationImage.GetComponent<RankStarAnimationEvent>().EndAnimation);
        Assert.Equal(5, rank.contentPanel.transform.childCount);
        Assert.Equal("下士", rank.txtRankTitle.text);

        // Return goes back to the Main scene.
        Host.Press(Host.Find<RoyaleGameEndDataPanel>().ButtonReturnClick);
        Assert.Equal("Main", SceneManager.activeSceneName);
    }

    [Fact]
    public void The_last_tank_standing_wins_a_star_and_the_most_gold()
    {
        RoyaleController rc = Royale();
        int gold = GlobalManager.getUserData().Gold;
        // After the drop at 35 seconds, removing every enemy locally leaves the player last, and
        // 3.1 seconds later the state is End.
        Host.Wait(36);
        foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy")) ObteZowork.DestoryLocal(enemy);
        Host.Wait(3.1f);
        Assert.Equal(RoyaleState.End, rc.royaleState);
        Assert.Equal(1, GlobalManager.getUserData().Rank);
        // Winning sets rank 1 and pays 100 gold plus 10 per kill. For example, 3 kills would pay
        // 130.
        Assert.Equal(gold + 100 + 10 * rc.totalKillCount, GlobalManager.getUserData().Gold);
    }
}
