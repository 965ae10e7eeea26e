/*
 * The entry window for defense mode, with a limited number of free plays. Free plays remaining
 * equal MAX_DEFENSE_PLAY_COUNT minus the saved DefensePlayCount. Once they run out, each start
 * costs 3 gems after a confirmation. Starting hides the window, sets Defense as the mode and
 * loading target, fades to the Loading scene, and increments and saves the play count.
 */
using UnityEngine;

using UnityEngine.UI;
using BelvoTix;

public class DefenseWindow : MonoBehaviourBase
{
    public const int MAX_DEFENSE_PLAY_COUNT = 3;

    public SceneFader sceneFader;
    public Text txtPlayCount;
    public Button btnStart;
    int lastCount;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnEnable()
    {
        UserData userData = GlobalManager.getUserData();
        // For example, a saved count of 1 leaves 2. A count of 5 would give −2, which is clamped
        // to 0.
        lastCount = MAX_DEFENSE_PLAY_COUNT - userData.DefensePlayCount;
        if (lastCount<=0)
        {
            lastCount = 0;
        }
        // Shows the remaining plays as "remaining / 3".
        txtPlayCount.text = "剩余挑战次数："+lastCount.ToString()+"/"+MAX_DEFENSE_PLAY_COUNT.ToString();

    }

    /// <summary>
    /// Uses the lastCount computed in the most recent OnEnable.
    /// </summary>
    public void startDefense()
    {
        int needGemCount = 3;
        if (lastCount<=0)
        {
            TipsUtils.ShowConifrmPanel(string.Format("花费{0}宝石继续挑战？", needGemCount), ()=>
            {
                var user= GlobalManager.getUserData();
                // Gems are checked only after the player confirms. If there are not enough, a tip
                // is shown and nothing starts.
                if (user.CurrencyGem >= needGemCount)
                {
                    GlobalManager.AddCurrencyGem(-needGemCount);
                    StartDefenseHandle();
                }
                else
                {
                    TipsManager.Show("宝石不足！");
                }
                
            },()=> {

            }, true);
        }
        else
        {
            StartDefenseHandle();
        }
    }

    private void StartDefenseHandle()
    {
        // The play count is incremented for every start, including starts paid with gems, so the
        // free count stays at 0 after it runs out.
        this.gameObject.SetActive(false);
        playSoundEffect("sound-ui-opera");
        GlobalManager.loadingSceneName = "Defense";
        sceneFader.FadeTo("Loading");
        GlobalManager.modeCategory = ModeCategory.Defense;
        GlobalManager.CustomRoomEvent = ObteZo.CustomRoomEvent.None;
        UserData userData= GlobalManager.getUserData();
        userData.DefensePlayCount += 1;
        GlobalManager.saveUserData(userData);
    }

    public void Close()
    {
        // Hidden through UIPanelBase rather than deactivated directly.
        this.gameObject.GetComponent<UIPanelBase>().Hide();
    }

}
