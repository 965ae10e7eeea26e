/*
 * Runs the settings panel. Start fills localized labels, sets the toggles from saved UserData and
 * the joystick type from PlayerPrefs, and only then attaches listeners, so the initial isOn
 * assignments don't run the handlers. The music and sound toggles mute or restore exposed
 * AudioMixer parameters and save UserData. A language toggle saves the choice, clears the text
 * caches and reloads the Main scene. The joystick type is stored in PlayerPrefs under ROCKER_TYPE
 * as 1 for fixed or 2 for following the finger.
 */
using UnityEngine;
using UnityEngine.UI;
using BelvoTix;
using UnityEngine.Audio;
using DG.Tweening;


namespace BelvoTix
{
public class MainSetPanel : MonoBehaviourBase
{
    public Text title;
    public Text labLanguage;
    public Toggle toggleMusic;
    public Toggle toggleSound;
    public Toggle toggleFlag;

    public GameObject btnQuit;

    public Toggle toggleEnglish;
    public Toggle toggleSimpleChinese;
    public Toggle toggleTraditionalChinese;
    public Text txtVersion;
    //摇杆控制
    public Text rockerControl;
    public Toggle toggleFixed;
    public Toggle toggleMobile;
    /// <summary>
    /// Static, so the last value read is shared by every instance and survives scene reloads; Start
    /// is the only place it is refreshed.
    /// </summary>
    public static int rockerJudgment = 0;//判断摇杆类型(0:默认固定在左下方，1:固定摇杆，2:跟随手指摇杆)

    [SerializeField]
    protected AudioMixer m_AudioMixer;                      // The AudioMixer that contains the exposed properties we want to change.

    [SerializeField]
    protected string m_MusicVolume = "MusicVolume";         // The name of the audio mixer's exposed music volume parameter.
    [SerializeField]
    protected string m_SfxVolume = "SFXVolume";             // The name of the audio mixer's exposed sfx volume parameter.
    [SerializeField]
    protected string m_MasterVolume = "MasterVolume";

    public const string ROCKER_TYPE = "RockerControl";//摇杆类型，固定在左下方/跟随手指移动

    // Use this for initialization
    void Start()
    {
        //标题
        title.text = GameData.getText("04");
        labLanguage.text = GameData.getText("19");
        // The quit button is turned on only for Android and Windows player builds; on other
        // platforms it keeps its state from the scene.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            btnQuit.SetActive(true);
        }

        toggleMusic.transform.Find("Label").GetComponent<Text>().text = GameData.getText("05");
        toggleSound.transform.Find("Label").GetComponent<Text>().text = GameData.getText("06");
        toggleFlag.transform.Find("Label").GetComponent<Text>().text = GameData.getText("57");

        btnQuit.transform.Find("Text").GetComponent<Text>().text = GameData.getText("07");
        toggleFixed.transform.Find("Label").GetComponent<Text>().text = GameData.getText("182");
        toggleMobile.transform.Find("Label").GetComponent<Text>().text = GameData.getText("183");
        UserData userData = GlobalManager.getUserData();
        // A stored value of 1 means on; any other value shows the toggle as off.
        toggleMusic.isOn = userData.IsMusic == 1 ? true : false;
        toggleSound.isOn = userData.IsSound == 1 ? true : false;
        toggleFlag.isOn = userData.IsShowFlag == 1 ? true : false;

        // Listeners are added after isOn is set because assigning isOn fires onValueChanged when
        // the value changes, which would save data and play sounds during setup.
        toggleMusic.onValueChanged.AddListener(OnToggleMusicChange);
        toggleSound.onValueChanged.AddListener(OnToggleSoundChange);
        toggleFlag.onValueChanged.AddListener(OnToggleFlagChange);

        txtVersion.text = "v" + "1.0";

        // Each toggle is on only when the saved int equals its Language value, so at most one
        // starts on.
        toggleEnglish.isOn = userData.Language == (int)Language.English;
        toggleSimpleChinese.isOn = userData.Language == (int)Language.SimpleChinese;
        toggleTraditionalChinese.isOn = userData.Language == (int)Language.TraditionalChinese;

        // Added after the isOn assignments above; adding them earlier would let setup call
        // switchLanguage and reload the scene.
        toggleEnglish.onValueChanged.AddListener(OnToggleEnglishChange);
        toggleSimpleChinese.onValueChanged.AddListener(OnToggleSimpleChineseChange);
        toggleTraditionalChinese.onValueChanged.AddListener(OnToggleTraditionalChineseChange);

        //摇杆类型
        if (PlayerPrefs.HasKey(ROCKER_TYPE))
        {
            // Without a saved key, rockerJudgment keeps its static value, which is 0 on a first
            // run.
            rockerJudgment = PlayerPrefs.GetInt(ROCKER_TYPE);
        }
        //第一次進來的介面
        if (rockerJudgment == 0)
        {
            PlayerPrefs.SetInt(ROCKER_TYPE, 1);
        }
        if (rockerJudgment == 1)
        {
            toggleFixed.GetComponent<Toggle>().isOn = true;
            toggleMobile.GetComponent<Toggle>().isOn = false;
        }
        if (rockerJudgment == 2)
        {
            toggleFixed.GetComponent<Toggle>().isOn = false;
            toggleMobile.GetComponent<Toggle>().isOn = true;
        }
    }

    /// <summary>
    /// 摇杆类型
    /// </summary>
    public void RockerControl()
    {
        // Any state with toggleFixed off, including both toggles off, stores 2. rockerJudgment
        // itself isn't updated here.
        if (toggleFixed.GetComponent<Toggle>().isOn == true)
        {
            PlayerPrefs.SetInt(ROCKER_TYPE, 1);
            playSoundEffect("sound-ui-opera");
        }
        else
        {
            PlayerPrefs.SetInt(ROCKER_TYPE, 2);
            playSoundEffect("sound-ui-opera");
        }
        print(PlayerPrefs.GetInt(ROCKER_TYPE));
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    #region 语言切换
    /// <summary>
    /// The value is a Language enum int. Clearing dicTextData and dataCache forces getText to
    /// reload in the new language, and reloading Main makes every panel's Start apply the new
    /// labels.
    /// </summary>
    public void switchLanguage(int value)
    {
        UserData userData = GlobalManager.getUserData();
        userData.Language = value;
        GlobalManager.language = (Language)value;
        GameData.dicTextData = null;
        GameData.dataCache.Clear();
        GameData.saveData<UserData>(userData);

        GlobalManager.loadScene("Main");
        playSoundEffect("sound-ui-opera");
    }

    public void OnToggleEnglishChange(bool value)
    {
        // Toggles also fire when they switch off; acting only on true means that moving between
        // languages reloads the scene once, not twice.
        if (value)
            switchLanguage((int)Language.English);
    }

    public void OnToggleSimpleChineseChange(bool value)
    {
        if (value)
            switchLanguage((int)Language.SimpleChinese);
    }

    public void OnToggleTraditionalChineseChange(bool value)
    {
        if (value)
            switchLanguage((int)Language.TraditionalChinese);
    }
    #endregion 语言切换

    public void BtnQuitClick()
    {
        Application.Quit();
    }

    public void OnToggleMusicChange(bool value)
    {
        UserData userData = GlobalManager.getUserData();
        userData.IsMusic = value ? 1 : 0;
        if (!value)
        {
            // -80 dB is the mixer's floor and silences the group.
            m_AudioMixer.SetFloat(this.m_MusicVolume, -80f);
        }
        else
        {
            // Music is unmuted only when a MainUIController is found; it restarts that
            // controller's bgmClip and restores 0 dB.
            MainUIController muc = GameObject.Find("UI").GetComponent<MainUIController>();
            if (muc != null)
            {
                playBackGroundMusic(muc.bgmClip);
                m_AudioMixer.SetFloat(this.m_MusicVolume, 0f);          
            }
        }
        // The choice is saved on both branches, even if the unmute step was skipped.
        GlobalManager.saveUserData(userData);
        playSoundEffect("sound-ui-opera");

    }

    public void OnToggleSoundChange(bool value)
    {
        UserData userData = GlobalManager.getUserData();
        userData.IsSound = value ? 1 : 0;
        if (!value)
        {
            m_AudioMixer.SetFloat(this.m_SfxVolume, -80f);
        }
        else
        {
            // Sound effects are restored to -2 dB, not 0 dB.
            m_AudioMixer.SetFloat(this.m_SfxVolume, -2f);
        }
        GlobalManager.saveUserData(userData);
        playSoundEffect("sound-ui-opera");
    }

    public void OnToggleFlagChange(bool value)
    {
        UserData userData = GlobalManager.getUserData();
        // Only the saved setting changes here; nothing is shown or hidden immediately.
        userData.IsShowFlag = value ? 1 : 0;
        GlobalManager.saveUserData(userData);
        playSoundEffect("sound-ui-opera");
    }
}
}
