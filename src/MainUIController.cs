using System;
using System.Globalization;
using BelvoTix;
using ObteZo;
using UnityEngine;

/// <summary>
/// UI controller of the Main scene (on the GameObject "UI"): plays the lobby music, opens the daily
/// sign-in panel when today is not signed yet, and opens the lobby panels and modes that the main
/// menu buttons and the buildings ask for.
/// </summary>
public class MainUIController : MonoBehaviourBase
{
    public SceneFader sceneFader;
    public AudioClip bgmClip;

    public GameObject storePanel;
    public GameObject tankFactoryPanel;
    public GameObject mainSetPanel;
    public GameObject rankPanel;
    public GameObject signinPanel;
    public GameObject invitePanel;
    public GameObject friendPanel;
    public GameObject suppliesPanel;
    public GameObject runePanel;
    public GameObject compositeRunePanel;
    public GameObject defenseWindow;
    public GameObject gemBuyPanel;
    public GameObject goldBuyPanel;
    public GameObject matchBattlePanel;

    void Start()
    {
        playBackGroundMusic(bgmClip);
        ShowSigninPanel();
        // The lobby tank and the preview change to the tank chosen in the factory, however it was opened.
        tankFactoryPanel.GetComponent<TankSelectPanelUIController>().onClose = () =>
        {
            FindObjectOfType<MainController>().SpawPlayer();
            FindObjectOfType<MainTankPreview>().showPeview(true);
        };
    }

    public void ShowStorePanel()
    {
        ShowPanel(storePanel);
    }

    /// <summary>
    /// Opens the rank panel on its ladder tab.
    /// </summary>
    public void ShowRankPanel()
    {
        ShowPanel(rankPanel);
        rankPanel.GetComponent<RankPanel>().showLadderRank();
    }

    public void ShowTankFactoryPanel()
    {
        ShowPanel(tankFactoryPanel);
    }

    public void ShowMainSetPanel()
    {
        ShowPanel(mainSetPanel);
    }

    /// <summary>
    /// Opens the daily sign-in panel unless today (the server date, "yyyyMMdd") is signed already.
    /// A streak goes on only when the last sign-in was the day before; otherwise it starts again
    /// at day 1.
    /// </summary>
    public void ShowSigninPanel()
    {
        string today = GlobalManager.serverDateStr;
        if (signinPanel == null || string.IsNullOrEmpty(today))
        {
            return;
        }

        UserData userData = GlobalManager.getUserData();
        // Dates in "yyyyMMdd" order the same as strings.
        if (!string.IsNullOrEmpty(userData.CheckinTime) && string.CompareOrdinal(userData.CheckinTime, today) >= 0)
        {
            return;
        }

        DateTime todayDate, lastDate;
        bool isToday = DateTime.TryParseExact(today, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out todayDate);
        bool isLast = DateTime.TryParseExact(userData.CheckinTime, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out lastDate);
        if (isToday && (!isLast || lastDate.AddDays(1) != todayDate) && userData.ContinuousSigninCount != 0)
        {
            userData.ContinuousSigninCount = 0;
            GlobalManager.saveUserData(userData);
        }

        ShowPanel(signinPanel);
    }

    /// <summary>
    /// Opens the invite panel and loads the player's invite code and counts.
    /// </summary>
    public void ShowInvitePanel()
    {
        ShowPanel(invitePanel);
        invitePanel.GetComponent<InvitePanel>().InviteInit();
    }

    public void ShowFriendPanel()
    {
        ShowPanel(friendPanel);
    }

    public void ShowSuppliesPanel()
    {
        ShowPanel(suppliesPanel);
    }

    public void ShowRunePanel()
    {
        ShowPanel(runePanel);
    }

    public void ShowCompositeRunePanel()
    {
        ShowPanel(compositeRunePanel);
    }

    public void ShowDefenseWindow()
    {
        ShowPanel(defenseWindow);
    }

    public void ShowGemBuyPanel()
    {
        ShowPanel(gemBuyPanel);
    }

    public void ShowGoldBuyPanel()
    {
        ShowPanel(goldBuyPanel);
    }

    /// <summary>
    /// Opens a team-up room for the mode: the lobby connection, once it answers, makes the room
    /// with this player as its master (NetWorkReceive.OnConnect), who then sets the room's mode.
    /// </summary>
    public void ShowMatchBattlePanel(ModeCategory mode)
    {
        GlobalManager.modeCategory = ModeCategory.MatchCustom;
        GlobalManager.MatchBattleModeCategory = mode;
        ShowPanel(matchBattlePanel);
        ObteZowork.Connect();
    }

    /// <summary>
    /// Royale (battle royale) entry: the Loading scene reads the mode and the scene to load, as the
    /// buildings do for the other modes.
    /// </summary>
    public void StartRoyale()
    {
        GlobalManager.loadingSceneName = "Royale";
        sceneFader.FadeTo("Loading");
        GlobalManager.modeCategory = ModeCategory.Royale;
        playSoundEffect("sound-ui-opera");
    }

    /// <summary>
    /// Bind-WeChat button of a guest: the Splash scene shows the bind panel while isBindingWechat is
    /// set.
    /// </summary>
    public void BindWechat()
    {
        GlobalManager.isBindingWechat = true;
        sceneFader.FadeTo("Splash");
        playSoundEffect("sound-ui-opera");
    }

    /// <summary>
    /// Panels with a UIPanelBase open through it (sound, camera lock, punch animation); the others
    /// are just activated.
    /// </summary>
    private void ShowPanel(GameObject panel)
    {
        UIPanelBase panelBase = panel.GetComponent<UIPanelBase>();
        if (panelBase != null)
        {
            panelBase.Show(true);
        }
        else
        {
            panel.SetActive(true);
            playSoundEffect("sound-ui-opera");
        }
    }
}
