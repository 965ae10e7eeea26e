/*
 * Drives the splash scene. On start it either opens the bind panel or sets up the sound and music
 * objects, the mixer volumes, the logo and the privacy texts, then shows the start panel when
 * saved user data exists or the login panel when it does not. A version check runs on a worker
 * thread and only raises a flag. Update reads that flag on the main thread and shows an update or
 * retry dialog. Login goes through a guest confirmation or the SDK, whose onLoginOK callback
 * points at onWxLoginOk or onWxBindOk. Both lead, sometimes through naming, to StartGame, which
 * saves user data and fades to Training or Main.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using GemTD_API.Communication.Request;
using GemTD_API.Communication.Response;
using LitJson;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace BelvoTix
{
    public class SplashUIController : MonoBehaviourBase
    {
        /// <summary>
        /// PrivacyPolicyClick picks between these two constants by the current language.
        /// </summary>
        private const string PrivacyPolicyEnglish = "https://www.jianshu.com/p/05c0a41be1db";

        private const string PrivacyPolicyChinese = "https://www.jianshu.com/p/05c0a41be1db";

        /// <summary>
        /// GetServerIp resolves this host at start and stores its first address in
        /// GlobalManager.serverIP.
        /// </summary>
        private const string SERVER_HOST = "game-server.example";

        /// <summary>
        /// Start reassigns the onLoginOK callback, depending on whether the scene was opened to
        /// bind an account or to log in.
        /// </summary>
        public RGSdkManager sdkManager;
        public AudioClip bgmClip;

        public GameObject soundSprite;
        public GameObject musicSprite;
        public GameObject flagPanel;
        public GameObject logoImage;
        public Button btnFlag;
        public GameObject loginPanel;
        public GameObject setNamePanel;
        public GameObject startPanel;
        public GameObject wechatBindPanel;
             

        public SceneFader sceneFader;
        public InputField inputField;

        public Toggle toglePrivacy;
        public Button btnPrivacy;

        public Text nameText;

        public Text txtTip;
        public Text txtTip2;

        public Button wechatLoginButton;

        /// <summary>
        /// ComparisonGameVersion sets this on its worker thread, and Update clears it after
        /// handling, so each check's result is acted on once.
        /// </summary>
        private bool isVersionDone = false;

        [UnityEngine.SerializeField]
        protected AudioMixer m_AudioMixer;

        /// <summary>
        /// These are exposed mixer parameter names passed to SetFloat in InitAudio, so they must
        /// match the names exposed by the mixer asset.
        /// </summary>
        [UnityEngine.SerializeField]
        protected string m_MusicVolume = "MusicVolume";
        [UnityEngine.SerializeField]
        protected string m_SfxVolume = "SFXVolume";
        [UnityEngine.SerializeField]
        protected string m_MasterVolume = "MasterVolume";

        public GameObject loadingPanel;
        /// <summary>
        /// Only a successful version response fills these two fields, and Update treats either one
        /// still empty as a failed check.
        /// </summary>
        private string gameVersion = string.Empty;
        private string redirectURL = string.Empty;

        public delegate void AsyncEventHandler();

        protected virtual void Start()
        {
            BuglyAgent.InitWithAppId("YOUR_BUGLY_APP_ID");
            BuglyAgent.EnableExceptionHandler();

            // In bind mode only the bind panel and the bind callback are set up, so the audio,
            // panel and version setup below is skipped.
            if (GlobalManager.isBindingWechat)
            {
                Debug.Log("绑定微信");
                wechatBindPanel.SetActive(true);
                sdkManager.onLoginOK = onWxBindOk;
            }
            else
            {
                //初始化sound游戏音效管理器
                GameObject sounds = GameObject.FindGameObjectWithTag("Sound");
                if (sounds == null)
                {
                    Instantiate(soundSprite);
                }

                GameObject musics = GameObject.FindGameObjectWithTag("Music");
                if (musics == null)
                {
                    Instantiate(musicSprite);
                }

                // The language is fixed just before the check below, so within this method the
                // Chinese logo branch is the one taken.
                GlobalManager.language = Language.ChineseSimplified;
                UserData user = GlobalManager.getUserData();
                // Saved user data means a returning player who only needs the start panel; no
                // saved data means the login panel.
                if (user != null)
                {
                    GameData.initUserData();
                    nameText.text = user.Name;
                    startPanel.SetActive(true);
                }
                else
                {
                    loginPanel.SetActive(true);
                }

                if (GlobalManager.language == Language.English)
                {
                    logoImage.GetComponent<Image>().sprite =
                        Resources.Load<Sprite>("Graphics/ui-logo-en");
                }
                else
                {
                    logoImage.GetComponent<Image>().sprite =
                        Resources.Load<Sprite>("Graphics/ui-logo-chinese");
                }

                playBackGroundMusic(bgmClip);

                InitAudio();

                // A value of -1 equals Unity's SleepTimeout.NeverSleep, which keeps the screen on
                // while the game runs.
                Screen.sleepTimeout = -1;
                //隐私协议
                toglePrivacy.transform.Find("Label").GetComponent<Text>().text = GameData.getText("90");
                btnPrivacy.transform.Find("Text").GetComponent<Text>().text = GameData.getText("91");
                txtTip.text = GameData.getText("168");
                txtTip2.text = GameData.getText("168");

                // The check runs until one pass succeeds in a session, because Update sets
                // isVerGameVersion only when the server version is not newer.
                if (!GlobalManager.isVerGameVersion)
                {
                    loadingPanel.SetActive(true);
                    AsyncEventHandler handler = ComparisonGameVersion;
                    // BeginInvoke runs ComparisonGameVersion on a thread-pool thread so its
                    // request does not stall the frame, and nothing on that thread touches UI
                    // objects.
                    handler.BeginInvoke(null, null);
                }

                // The login callback is assigned after the rest of the setup, in the normal branch
                // only.
                sdkManager.onLoginOK = onWxLoginOk;
            }

            // Both of these run in bind mode and in normal mode.
            GetServerIp();
            StartCoroutine(InitAndLoadAds());
        }

        /// <summary>
        /// Both calls run synchronously inside StartCoroutine before the first yield, and the yield
        /// only ends the coroutine on a later frame.
        /// </summary>
        private IEnumerator InitAndLoadAds()
        {
            AdsManager.InitSDK();
            AdsMain.LoadAds();
            yield return true;
        }


        /// <summary>
        /// The lookup blocks the main thread and keeps the first address in the list. Any failure,
        /// such as a resolution error or an empty list, is swallowed and leaves serverIP unchanged.
        /// </summary>
        private void GetServerIp()
        {
            try
            {
                IPHostEntry entry = Dns.GetHostEntry(SERVER_HOST);
                IPAddress ip = entry.AddressList[0];
                GlobalManager.serverIP = ip.ToString();
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// With no saved user data the mixer is left at its defaults. A flag of 0 mutes that group
        /// at -80 dB, the mixer floor, and any other value sets music to 0 dB and effects to -2 dB.
        /// </summary>
        public void InitAudio()
        {
            UserData user = GlobalManager.getUserData();
            if (user == null)
            {
                return;
            }

            if (user.IsMusic == 0)
            {
                m_AudioMixer.SetFloat(m_MusicVolume, -80f);
            }
            else
            {
                m_AudioMixer.SetFloat(m_MusicVolume, 0f);
            }


            if (user.IsSound == 0)
            {
                m_AudioMixer.SetFloat(m_SfxVolume, -80f);
            }
            else
            {
                m_AudioMixer.SetFloat(m_SfxVolume, -2f);
            }
        }


        /// <summary>
        /// Runs off the main thread. A false Result or an exception leaves gameVersion and
        /// redirectURL empty, which Update reads as a failure, and isVersionDone is set in every
        /// case so Update always gets an answer.
        /// </summary>
        private void ComparisonGameVersion()
        {
            try
            {
                VersionResponse resp = ApiManager.GetGameVersion("AppStore");
                if (resp.Result)
                {
                    gameVersion = resp.GameVersion;
                    redirectURL = resp.RedirectURL;
                    GlobalManager.serverDateStr = resp.ServerDate;
                }
            }
            catch (Exception ex)
            {
                print(ex.Message);
            }

            isVersionDone = true;
        }

        // Update is called once per frame
        protected virtual void Update()
        {
            if (isVersionDone)
            {
                // If any field is missing, text 167 is shown with an action that reloads the
                // Splash scene, and that reload starts the check again.
                if (string.IsNullOrEmpty(gameVersion) || string.IsNullOrEmpty(redirectURL) ||
                    string.IsNullOrEmpty(GlobalManager.serverDateStr))
                {
                    ConfirmHandleDelegate handle = (() => { GlobalManager.loadScene("Splash"); });
                    ShowConifrmPanel(GameData.getText("167"), handle, () => { }, false);
                }
                else
                {
                    // The dots are removed and the remaining digits read as one integer, so a
                    // local 1.2.3 becomes 123 and a server 1.3.0 becomes 130. Because 123 < 130,
                    // the dialog whose action opens redirectURL is shown.
                    int currVersion = Convert.ToInt32(GlobalManager.version.Replace(".", string.Empty));
                    int version = Convert.ToInt32(gameVersion.Replace(".", string.Empty));
                    if (currVersion < version)
                    {
                        ConfirmHandleDelegate handle = (() => { Application.OpenURL(redirectURL); });
                        ShowConifrmPanel(GameData.getText("166"), handle, () => { }, false);
                        loadingPanel.SetActive(false);
                    }
                    else
                    {
                        loadingPanel.SetActive(false);
                        // Only this branch marks the session verified, so a later return to Splash
                        // skips the check.
                        GlobalManager.isVerGameVersion = true;
                    }
                }

                isVersionDone = false;
            }
        }


        /// <summary>
        /// A non-empty Name means the account already has a name and goes straight to StartGame.
        /// Otherwise the set-name panel opens, the logo is scaled to 70%, and the login's nickname
        /// is filled in as a suggestion.
        /// </summary>
        public void onWxLoginOk(UserData user)
        {
            GameData.initUserData(user);
            loadingPanel.SetActive(false);
            if (!string.IsNullOrEmpty(user.Name))
            {
                StartGame();
            }
            else
            {
                loginPanel.SetActive(false);
                setNamePanel.SetActive(true);
                logoImage.gameObject.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
                inputField.text = user.WxNickName;
            }
        }

        /// <summary>
        /// Copies only Token and WxNickName into the saved user data and keeps every other field.
        /// Saved data must already exist, because the result of getUserData is dereferenced
        /// directly.
        /// </summary>
        public void onWxBindOk(UserData user)
        {
            loadingPanel.SetActive(false);
            UserData userData = GlobalManager.getUserData();
            userData.Token = user.Token;
            userData.WxNickName = user.WxNickName;

            GlobalManager.saveUserData(userData);

            loginPanel.SetActive(false);
            setNamePanel.SetActive(true);
            logoImage.gameObject.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            inputField.text = user.WxNickName;
        }

        public void onSetNameOk()
        {
            // The trimmed name is checked locally for blocked words before any server call. When
            // SaveNickName returns a false Result, a name-taken tip is shown; otherwise the name
            // is saved, the account is marked non-guest and StartGame runs.
            string name = inputField.text.Trim();
            if (IsHaveSensitiveLyrics(name))
            {
                ShowTips(GameData.getText("170"));
                return;
            }


            ResponseBase response = ApiManager.SaveNickName(name);
            if (!response.Result)
            {
                ShowTips("昵称已存在");
            }
            else
            {
                UserData userData = GlobalManager.getUserData();
                userData.Name = name;
                userData.IsGuest = false;
                GlobalManager.saveUserData(userData);
                StartGame();
            }
        }

        /// <summary>
        /// Guards onGuestLogin: while the privacy toggle is off it shows tip 92 and returns false.
        /// </summary>
        private bool checkTogglePrivacy()
        {
            if (!toglePrivacy.isOn)
            {
                ShowTips(GameData.getText("92"));
                return false;
            }

            return true;
        }


        /// <summary>
        /// Shares a fixed text through sdkManager to WXSceneSession. Test2 sends the same text to
        /// WXSceneTimeline instead.
        /// </summary>
        public void Test1()
        {
            sdkManager.WXShareText(
                "《绝地装甲》是一款界面简洁、上手容易的坦克射击轻竞技游戏。",
                WXScene.WXSceneSession);
        }

        public void Test2()
        {
            sdkManager.WXShareText(
                "《绝地装甲》是一款界面简洁、上手容易的坦克射击轻竞技游戏。",
                WXScene.WXSceneTimeline);
        }

        public void Test3()
        {
            StartCoroutine(TakeScreenshot());
        }

        /// <summary>
        /// Waits for the end of the frame so ReadPixels copies the fully rendered screen. Apply
        /// uploads the pixels before sharing, and the texture is destroyed once WXShareImage
        /// returns.
        /// </summary>
        IEnumerator TakeScreenshot()
        {
            yield return new WaitForEndOfFrame();

            int width = Screen.width;
            int height = Screen.height;
            Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
            // Read screen contents into the texture
            tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            tex.Apply();

            sdkManager.WXShareImage(tex, WXScene.WXSceneTimeline);
            Destroy(tex);
        }

        public void StartGame()
        {
            // Records the device ID and, when empty, a CheckinTime one day before the current date
            // in yyyyMMdd form, then saves before any scene change.
            UserData userData = GlobalManager.getUserData();
            BuglyAgent.SetUserId(userData.Name);
            userData.DeviceID = SystemInfo.deviceUniqueIdentifier;
            if (String.IsNullOrEmpty(userData.CheckinTime))
            {
                userData.CheckinTime = DateTime.Now.AddDays(-1).ToString("yyyyMMdd");
            }

            GlobalManager.saveUserData(userData);

            // The lobby connection opened before login; now the server learns whose it is.
            if (ObteZo.ObteZowork.Connected)
            {
                NetWorkSend.Instance.SendUserRegistration();
            }

            // MainGuided 0 sends a first-time player to Training by way of the Loading scene, with
            // loadingSceneName and modeCategory set alongside the fade. The flag is then saved as
            // 1, so later starts go straight to Main.
            if (userData.MainGuided == 0)
            {
                GlobalManager.loadingSceneName = "Training";
                sceneFader.FadeTo("Loading");
                GlobalManager.modeCategory = ModeCategory.Training;
                userData.MainGuided = 1;
                GlobalManager.saveUserData(userData);
            }
            else
            {
                sceneFader.FadeTo("Main");
            }

            playSoundEffect("sound-ui-opera");
        }

        public void onGuestLogin()
        {
            playSoundEffect("sound-ui-opera");
            if (!checkTogglePrivacy())
            {
                return;
            }

            // Nothing is saved until the player confirms. The confirm action re-initialises user
            // data, names the player with a prefix plus an RGRandom id, marks the account guest
            // and inited, then calls StartGame.
            ConfirmHandleDelegate handle = (() =>
            {
                GameData.initUserData();
                UserData userData = GlobalManager.getUserData();
                userData.Name = $"游客{new RGRandom().NewId()}";
                userData.IsGuest = true;
                userData.IsInited = true;
                GlobalManager.saveUserData(userData);
                StartGame();
            });
            ConfirmHandleDelegate cancelHandle = (() => { });
            ShowConifrmPanel("使用游客登录？使用游客登录，无法修改昵称。", handle, cancelHandle, true);
        }

        public void onWxLogin()
        {
            // The loading panel stays up until a login callback hides it; both onWxLoginOk and
            // onWxBindOk do so.
            loadingPanel.SetActive(true);
            sdkManager.WXLogin();
        }

        public void onWechatBindClicked()
        {
            loadingPanel.SetActive(true);
            // The bind panel is hidden before login, and the result arrives through onWxBindOk,
            // which Start assigned in bind mode.
            wechatBindPanel.SetActive(false);
            sdkManager.WXLogin();
        }

        public void cancelWechatBind()
        {
            // Skipping the bind leaves the saved user data unchanged and returns to Main.
            sceneFader.FadeTo("Main");
        }

        public void onLogout()
        {
            //清除缓存数据
            ConfirmHandleDelegate handle = (() =>
            {
                GameData.resetUserData();
                sceneFader.FadeTo("Splash");
            });
            ConfirmHandleDelegate cancelHandle = (() => { });
            ShowConifrmPanel("确定退出登录?", handle, cancelHandle, true);
        }

        public void ChangeName()
        {
            // Replaces the typed name with a random one from NameUtils for the "China" set.
            inputField.text = NameUtils.getRandomName("China");
            playSoundEffect("sound-ui-opera");
        }

        /// <summary>
        /// 显示国家/地区列表
        /// </summary>
        public void ShowFlagPanel()
        {
            // Opens the flag panel through its UIPanelBase component.
            flagPanel.GetComponent<UIPanelBase>().Show(true);
            playSoundEffect("sound-ui-opera");
        }

        /// <summary>
        /// 打开隐私协议说明页
        /// </summary>
        public void PrivacyPolicyClick()
        {
            //打开另一个web页面
            if (GlobalManager.language == Language.ChineseSimplified ||
                GlobalManager.language == Language.ChineseTraditional)
            {
                Application.OpenURL(PrivacyPolicyChinese);
            }
            else
            {
                Application.OpenURL(PrivacyPolicyEnglish);
            }
        }


        /// <summary>
        /// Scans the 13 SensitiveUtils lists in order and returns true at the first keyword found
        /// as an ordinal, case-sensitive substring. Empty keywords are skipped because Contains
        /// with an empty string is always true and would reject every name.
        /// </summary>
        public bool IsHaveSensitiveLyrics(string inputName)
        {
            foreach (string keyword in SensitiveUtils.WORDS_1)
            {
                if (!string.IsNullOrEmpty(keyword) && inputName.Contains(keyword))
                {
                    return true;
                }
            }

            foreach (string keyword in SensitiveUtils.WORDS_2)
            {
                if (!string.IsNullOrEmpty(keyword) && inputName.Contains(keyword))
                {
                    return true;
                }
            }

            foreach (string keyword in SensitiveUtils.WORDS_3)
            {
                if (!string.IsNullOrEmpty(keyword) && inputName.Contains(keyword))
                {
                    return true;
                }
            }

            foreach (string keyword in SensitiveUtils.WORDS_4)
            {
                if (!string.IsNullOrEmpty(keyword) && inputName.Contains(keyword))
                {
                    return true;
                }
            }

            foreach (string keyword in SensitiveUtils.WORDS_5)
            {
                if (!string.IsNullOrEmpty(keyword) && inputName.Contains(keyword))
                {
                    return true;
                }
            }

            foreach (string keyword in SensitiveUtils.WORDS_6)
            {
                if (!string.IsNullOrEmpty(keyword) && inputName.Contains(keyword))
                {
                    return true;
                }
            }

            foreach (string keyword in SensitiveUtils.WORDS_7)
            {
                if (!string.IsNullOrEmpty(keyword) && inputName.Contains(keyword))
                {
                    return true;
                }
            }

            foreach (string keyword in SensitiveUtils.WORDS_8)
            {
                if (!string.IsNullOrEmpty(keyword) && inputName.Contains(keyword))
                {
                    return true;
                }
            }

            foreach (string keyword in SensitiveUtils.WORDS_9)
            {
                if (!string.IsNullOrEmpty(keyword) && inputName.Contains(keyword))
                {
                    return true;
                }
            }

            foreach (string keyword in SensitiveUtils.WORDS_10)
            {
                if (!string.IsNullOrEmpty(keyword) && inputName.Contains(keyword))
                {
                    return true;
                }
            }

            foreach (string keyword in SensitiveUtils.WORDS_11)
            {
                if (!string.IsNullOrEmpty(keyword) && inputName.Contains(keyword))
                {
                    return true;
                }
            }

            foreach (string keyword in SensitiveUtils.WORDS_12)
            {
                if (!string.IsNullOrEmpty(keyword) && inputName.Contains(keyword))
                {
                    return true;
                }
            }

            foreach (string keyword in SensitiveUtils.WORDS_13)
            {
                if (!string.IsNullOrEmpty(keyword) && inputName.Contains(keyword))
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Follows the same flow as onWxLogin but calls XMLogin: the loading panel is shown first
        /// and stays up until a callback hides it.
        /// </summary>
        public void MilletLanding()
        {
            loadingPanel.SetActive(true);
            sdkManager.XMLogin();
        }
    }
}
