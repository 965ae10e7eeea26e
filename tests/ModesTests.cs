/*
 * Runs the Melee and Team modes offline. Each test starts a mode the way the lobby does and lets
 * Loading move on to the mode's scene. It then sets the match clock or scores directly and checks
 * the end panels, the saved rewards and the scoreboards. Start waits before looking up the
 * controller, and Texts collects one Text per component for comparing the live score list.
 */
using System.Linq;
using BelvoTix;
using ObteZo;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ModesTests
{
    /// <summary>The mode as the lobby starts it: Loading, which goes offline without a server, then the mode's scene.</summary>
    private static T Start<T>(ModeCategory mode) where T : ControllerBase
    {
        Host.Battle<T>(mode);
        // The controller is looked up only after this wait, which covers Loading and the scene
        // switch.
        Host.Wait(0.9f);
        return Host.Find<T>();
    }

    private static string[] Texts<T>(System.Func<T, Text> text) where T : Component
    {
        // The strings come back in the order Engine.AllComponents yields, and the ranking test
        // compares them position by position.
        return Engine.AllComponents<T>().Select(x => text(x).text).ToArray();
    }

    [Fact]
    public void MeleeMatchEndsWithRewardsSavedThenTheScoreboardAndAgain()
    {
        MeleeController mc = Start<MeleeController>(ModeCategory.Melee);
        // Without a server, Loading leaves ObteZowork offline, and the match starts with the top
        // list full and cubes and enemies spawned.
        Assert.True(ObteZowork.OffLine);
        Assert.Equal(MeleeUIController.TOP_COUNT, Texts<BattleTopItem>(r => r.txtName).Length);
        Assert.NotEmpty(GameObject.FindGameObjectsWithTag("ExperienceCube"));
        Assert.NotEmpty(GameObject.FindGameObjectsWithTag("Enemy"));

        int gold = GlobalManager.getUserData().Gold;
        Host.Wait(20);
        // Moving the clock to one second before MATCH_TIME ends the match during the next 5
        // seconds of waiting.
        mc.timeCache = MeleeController.MATCH_TIME - 1;
        Host.Wait(5);
        GameEndPanel end = Host.Find<GameEndPanel>();
        UserData user = GlobalManager.getUserData();
        // The gold shown on the end panel has to equal what was actually added to the save during
        // the match.
        Assert.Equal(user.Gold - gold, int.Parse(end.txtGoldCount.text));
        Assert.Equal(user.ShardCount, int.Parse(end.txtShardCount.text));
        Assert.Equal(1, user.TotalPlayCount);

        // The ad doubles the reward. The panel shows 2 x goldCount, and the save holds the
        // starting gold plus that doubled amount, so the ad adds goldCount once more.
        Host.Press(() => end.ButtonAdsClick((int)ADSSceneCategory.Melee));
        Host.Wait(0.1f);
        Assert.Equal(2 * end.goldCount, int.Parse(end.txtGoldCount.text));
        Assert.Equal(gold + 2 * end.goldCount, GlobalManager.getUserData().Gold);

        Host.Press(end.ButtonNextClick);
        GameEndDataPanel data = Host.Find<GameEndDataPanel>();
        GameEndDataPanelItem[] rows = data.GetComponentsInChildren<GameEndDataPanelItem>();
        // The scoreboard has six rows, with exactly one marked as the player and exactly one as
        // MVP.
        Assert.Equal(6, rows.Length);
        Assert.Equal(new[] { mc.character.GetComponent<Tank>().NickName }, rows.Where(r => r.currentImage.gameObject.activeSelf).Select(r => r.txtName.text));
        Assert.Single(rows, r => r.labMVP.gameObject.activeSelf);
        Assert.True(data.btnAgain.gameObject.activeSelf);
        // Again restarts the mode, so one second later a new MeleeController exists.
        Host.Press(data.ButtonAgainClick);
        Host.Wait(1);
        Assert.NotNull(Host.Find<MeleeController>());
    }

    [Fact]
    public void LiveScoreListSharesPlacesOnTiesAndTheRankPanelShowsTheTier()
    {
        MeleeController mc = Start<MeleeController>(ModeCategory.Melee);
        Enemy[] enemies = Engine.AllComponents<Enemy>().ToArray();
        // Scores of 50, 50 and 30, with the rest at 0, give competition ranking: tied players
        // share a place and the next place skips, so the list reads 1, 1, 3, 4, 4.
        mc.character.GetComponent<Tank>().TotalScore = 50;
        enemies[0].TotalScore = 50;
        enemies[1].TotalScore = 30;
        Host.Wait(1);
        Assert.Equal(new[] { "1", "1", "3", "4", "4" }, Texts<BattleTopItem>(r => r.txtSort));

        // Seven stars have to map to the rank title checked here. The content panel holds one
        // child and stays parented to the rank panel.
        GlobalManager.AddStar(7);
        GameEndRankPanel rank = Engine.AllComponents<GameEndRankPanel>().First();
        rank.ShowRank();
        Assert.Equal("下士", rank.txtRankTitle.text);
        Assert.Single(rank.contentPanel.transform.Cast<Transform>());
        Assert.Same(rank.transform, rank.contentPanel.transform.parent);
    }

    [Fact]
    public void KillNoticesComingTogetherAreEachShownInTurn()
    {
        Tank me = Start<MeleeController>(ModeCategory.Melee).character.GetComponent<Tank>();
        // Three kill notices are raised in the same frame. Polling every half second for ten
        // seconds records each "Me " line the first time it is seen, so A, B, C in order shows the
        // notices are queued one at a time rather than overwritten.
        foreach (string victim in new[] { "A", "B", "C" }) me.ShowKillTips("Me", victim, KillCategory.None);
        System.Collections.Generic.List<string> shown = new System.Collections.Generic.List<string>();
        for (int i = 0; i < 20; i++)
        {
            foreach (Text t in GameObject.Find("UI").GetComponentsInChildren<Text>())
                if (t.text != null && t.text.StartsWith("Me ") && !shown.Contains(t.text)) shown.Add(t.text);
            Host.Wait(0.5f);
        }
        Assert.Equal(new[] { "A", "B", "C" }, shown.Select(t => t.Substring(t.Length - 1)));
    }

    [Fact]
    public void TeamCapturePointIsTakenByStandingOnItAndCountsForTheCamp()
    {
        TeamController tc = Start<TeamController>(ModeCategory.Team);
        Assert.Equal(3, tc.resourcePoints.Count);
        ResourcePoint point = tc.resourcePoints[0].GetComponent<ResourcePoint>();
        Tank me = tc.character.GetComponent<Tank>();
        me.transform.position = point.transform.position;
        // Standing on the point for its occupyTime plus half a second has to hand it to Red and
        // award at least OCCUPY_SCORE.
        Host.Wait(point.occupyTime + 0.5f);
        Assert.Equal(Camp.Red, point.camp);
        Assert.True(me.TotalScore >= ResourcePoint.OCCUPY_SCORE);
    }

    [Fact]
    public void TeamMatchEndsWithTheResultAndBothScoreboards()
    {
        TeamController tc = Start<TeamController>(ModeCategory.Team);
        Assert.Equal(3, Engine.AllComponents<Enemy>().Count(e => e.Camp == Camp.Blue));
        // The player's score is set to 10000 so that the forced end shows the success panel.
        tc.character.GetComponent<Tank>().TotalScore = 10000;
        tc.timeCache = TeamController.MATCH_TIME - 1;
        Host.Wait(5);
        TeamSuccessPanel result = Host.Find<TeamSuccessPanel>();
        Assert.True(result.successPanel.activeSelf);
        Assert.Equal(TeamController.WIN_GOLD.ToString(), result.txtGoldCount.text);
        Host.Press(() => Host.Find<TeamUIController>().ShowNextPanel());
        GameEndPanel end = Host.Find<GameEndPanel>();
        Assert.Equal(result.txtExpCount.text, end.txtExpCount.text);
        // The saved gold, and the experience counted over the levels (level n needs 100 x n).
        System.Func<UserData, int[]> saved = u => new[] { u.Gold, 50 * u.Level * (u.Level - 1) + u.Experience };
        // For example, at level 3 with 20 experience the total is 50 x 3 x 2 + 20 = 320. The
        // comparison therefore still holds if the reward causes a level-up.
        int[] before = saved(GlobalManager.getUserData());
        Host.Press(() => end.ButtonAdsClick((int)ADSSceneCategory.Team));
        Host.Wait(0.1f);
        Assert.Equal((2 * TeamController.WIN_GOLD).ToString(), end.txtGoldCount.text);
        // The ad has to add goldCount and expCount to the save once more, on top of what was saved
        // before.
        Assert.Equal(new[] { before[0] + end.goldCount, before[1] + end.expCount }, saved(GlobalManager.getUserData()));
        Host.Press(end.ButtonNextClick);
        Assert.NotNull(Host.Find<TeamGameEndDataPanel>());
        // The Next panel shows one scoreboard per camp, with six rows between them.
        Assert.Equal(2, Engine.AllComponents<TeamScoreBoardPanel>().Count());
        Assert.Equal(6, Engine.AllComponents<TeamGameEndDataPanelItem>().Count());
    }
}
