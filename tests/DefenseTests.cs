/*
 * Covers defense mode from the lobby window to the results panel. Window builds a minimal scene of
 * root objects between Engine.BeginLoad and EndLoad, sets play count and gems on fresh user data,
 * and shows the window. Defense enters the battle through Loading. ClearWave kills a wave's
 * enemies with the player's tank as the attacker, so waves, kills and shards advance as in play.
 */
using System.Linq;
using BelvoTix;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class DefenseTests
{
    /// <summary>A saved player with these plays and gems, and the lobby's defense window opened on it.</summary>
    private static DefenseWindow Window(int played, int gems)
    {
        Host.Fresh();
        GameData.initUserData();
        GlobalManager.getUserData().DefensePlayCount = played;
        GlobalManager.getUserData().CurrencyGem = gems;
        Engine.BeginLoad();
        SceneTable.Root("UI");
        SceneTable.Root("Main Camera", typeof(Camera));
        SceneTable.Root("SceneFader", typeof(SceneFader));
        GameObject window = SceneTable.Root("defenseWindow", typeof(DefenseWindow), typeof(UIPanelBase));
        // Left inactive so the Show call below is what opens it.
        window.SetActive(false);
        Engine.EndLoad();
        Host.Press(() => window.GetComponent<UIPanelBase>().Show(true));
        return window.GetComponent<DefenseWindow>();
    }

    /// <summary>Defense through Loading, as the window sends it.</summary>
    private static DefenseController Defense()
    {
        return Host.Battle<DefenseController>(ModeCategory.Defense);
    }

    /// <summary>Runs until the wave's enemies are all out.</summary>
    private static void WaveOut(DefenseController dc)
    {
        while (dc.defenseState != DefenseState.EndMonster || dc.enemys.Count == 0) Host.Wait(0.5f);
    }

    /// <summary>When the wave is out, my tank destroys its enemies.</summary>
    private static void ClearWave(DefenseController dc)
    {
        WaveOut(dc);
        // Iterates a copy, because killing an enemy removes it from dc.enemys, as the empty check
        // after a clear shows.
        foreach (Enemy enemy in dc.enemys.ToList()) enemy.TakeDamage(enemy.Life, dc.character.GetComponent<Tank>());
    }

    [Fact]
    public void Three_free_plays_then_three_gems_after_a_confirm()
    {
        DefenseWindow window = Window(2, 20);
        // Two of three free plays are used, so the counter shows one left. Starting needs no
        // confirm and counts the third play at once.
        Assert.Equal("剩余挑战次数：1/3", window.txtPlayCount.text);
        Host.Press(window.startDefense);
        Assert.Null(Host.Find<ConfirmPanel>());
        Assert.Equal(3, GlobalManager.getUserData().DefensePlayCount);
        Host.Wait(1.5f);
        Assert.Equal("Defense", SceneManager.activeSceneName);
        Assert.True(ObteZo.ObteZowork.OffLine);

        window = Window(3, 2);
        Assert.Equal("剩余挑战次数：0/3", window.txtPlayCount.text);
        // With no free play left, a confirm asks for gems. At 2 gems the tip reports too few and
        // the count stays at 3.
        Host.Press(window.startDefense);
        Host.Press(Host.Find<ConfirmPanel>().OKClick);
        Assert.Equal("宝石不足！", Host.Tip());
        Assert.Equal(3, GlobalManager.getUserData().DefensePlayCount);

        // At 3 gems the same confirm spends all three, so a paid play costs 3 and counts as the
        // fourth.
        GlobalManager.AddCurrencyGem(1);
        Host.Press(window.startDefense);
        Host.Press(Host.Find<ConfirmPanel>().OKClick);
        Assert.Equal(0, GlobalManager.getUserData().CurrencyGem);
        Assert.Equal(4, GlobalManager.getUserData().DefensePlayCount);
        Host.Wait(1.5f);
        Assert.Equal("Defense", SceneManager.activeSceneName);
    }

    [Fact]
    public void A_cleared_wave_brings_a_larger_and_stronger_one()
    {
        DefenseController dc = Defense();
        // Exactly one enemy is the princess, and it belongs to the Red camp.
        Enemy princess = Object.FindObjectsOfType<Enemy>().Single(e => e.isPrincess);
        Assert.Equal(ObteZo.Camp.Red, princess.Camp);
        Host.Wait(4.5f);
        // The first wave's tip appears within 4.5 s, and after a clear the next one follows within
        // 2.5 s.
        Assert.Equal("第1波", Host.Tip());

        ClearWave(dc);
        Assert.Empty(dc.enemys);
        Host.Wait(2.5f);
        Assert.Equal("第2波", Host.Tip());
        WaveOut(dc);

        // Wave 2 brings two enemies, each with 0.47 of its EnemyData life and a shoot accuracy of
        // 13.
        Assert.Equal(2, dc.enemys.Count);
        foreach (Enemy enemy in dc.enemys)
        {
            Assert.Equal((int)(GameData.getSingleData<EnemyData>(enemy.ID).Life * 0.47f), enemy.LifeBase);
            Assert.Equal(13f, enemy.shootAccuracy);
        }
    }

    [Fact]
    public void Losing_the_princess_ends_the_run_and_grants_three_shards_a_cleared_wave()
    {
        DefenseController dc = Defense();
        ClearWave(dc);
        ClearWave(dc);
        // Wave 3: the princess falls, and the last enemies a frame later; no wave 4 follows.
        WaveOut(dc);
        Enemy princess = Object.FindObjectsOfType<Enemy>().Single(e => e.isPrincess);
        // The princess is killed with an enemy as the attacker, and only then do the remaining
        // enemies die.
        Host.Press(() => princess.TakeDamage(princess.Life, dc.enemys[0]));
        ClearWave(dc);
        Host.Wait(3.5f);
        Assert.Equal(DefenseState.End, dc.defenseState);
        Assert.Equal(3, dc.Wave);

        UserData user = GlobalManager.getUserData();
        // Two cleared waves at three shards each give 6. user.Wave records the 2 cleared waves,
        // while dc.Wave stays at 3, the wave that was lost.
        Assert.Equal(6, user.ShardCount);
        Assert.Equal(2, user.Wave);
        Assert.Equal(1, user.TotalPlayCount);
        Assert.Equal(5, user.TotalKillCount);
        DefenseSuccessPanel panel = Host.Find<DefenseSuccessPanel>();
        Assert.Equal("坚持了2波", panel.txtResult.text);
        Assert.Equal("击杀：5", panel.txtKill.text);
        Assert.Equal("6", panel.txtShardCount.text);

        Host.Press(panel.ButtonReturnClick);
        Host.Wait(0.1f);
        Assert.Equal("Main", SceneManager.activeSceneName);
    }
}
