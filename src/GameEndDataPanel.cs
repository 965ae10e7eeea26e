/*
 * Final score list shown at the end of a match, plus screenshot sharing. Start localizes the
 * labels and hides the play-again button in custom rooms. ShowSettle adds one row per player in
 * the given order, with rank badge, kills, deaths, score and a derived cube count. The return and
 * again buttons load the Main or Loading scene. Sharing hides uiPanel, waits for the frame to
 * finish and captures the whole screen and a 100×100 thumbnail as PNG. It hands both to an Android
 * plugin, then shows uiPanel again.
 */
using GemTD_API.Communication.Response;
using BelvoTix;
using ObteZo;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameEndDataPanel : MonoBehaviourBase
{
    public Text txtTitle;
    public GameObject contentPanel;
    public GameObject contentPanel2;
    public GameObject gameEndDataPanelItemPerfab;
    private MeleeUIController muc;

    public Text labRank, labName, labKill, labDead, labScore;

    public Button btnCancel, btnAgain, btnShare1, btnShare2;

    public GameObject uiPanel;

    #region 分享相关的配置---------------------------------------------------

    private AndroidJavaClass unity;
    private AndroidJavaObject pluginObject;
    private string className = "com.belvotix.tankbattle2.MyPluginClass";

    #endregion 分享相关的配置--------------------------------------------------

    void Start()
    {
        txtTitle.text = GameData.getText("47");
        labRank.text = GameData.getText("47");
        labName.text = GameData.getText("48");
        labKill.text = GameData.getText("45");
        labDead.text = GameData.getText("116");
        labScore.text = GameData.getText("117");
        btnCancel.transform.GetComponentInChildren<Text>().text = GameData.getText("118");
        btnAgain.transform.GetComponentInChildren<Text>().text = GameData.getText("119");

        // Any custom-room event other than None hides the again button, leaving only return.
        if (GlobalManager.CustomRoomEvent != CustomRoomEvent.None)
        {
            btnAgain.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Rows are appended under contentPanel in list order; both the order and the Sort values come
    /// from the caller.
    /// </summary>
    public void ShowSettle(List<TopItem> sortPlayers)
    {
        foreach (var p in sortPlayers)
        {
            var item = GameObject.Instantiate(gameEndDataPanelItemPerfab, contentPanel.transform);
            item.transform.localScale = new Vector2(1f, 1f);
            var a = item.GetComponent<GameEndDataPanelItem>();
            a.txtName.text = p.Name;
            a.txtScore.text = p.Score.ToString();
            a.txtSort.text = string.Empty;
            a.txtKill.text = p.KillCount.ToString();
            a.txtDead.text = p.DeadCount.ToString();
            a.txtSort.text = (p.Sort).ToString();

            // Integer arithmetic: score 500 with 5 kills and 2 deaths gives (500 - 200 + 160) / 10
            // = 46. Score 100 with 5 kills gives -10, which the next line shows as 0.
            var cube = (p.Score - p.KillCount * 40 + p.DeadCount * 80) / 10;
            a.txtCube.text = (cube >= 0 ? cube : 0).ToString();

            // Places 1 to 3 get a badge sprite; any other place hides the badge image and leaves
            // only the number.
            if (p.Sort == 1)
            {
                var sprite = Resources.Load<Sprite>("Graphics/UI/ui-top-one");
                a.imgSort.sprite = sprite;
            }
            else if (p.Sort == 2)
            {
                var sprite = Resources.Load<Sprite>("Graphics/UI/ui-top-two");
                a.imgSort.sprite = sprite;
            }
            else if (p.Sort == 3)
            {
                var sprite = Resources.Load<Sprite>("Graphics/UI/ui-top-three");
                a.imgSort.sprite = sprite;
            }
            else
            {
                a.imgSort.gameObject.SetActive(false);
            }

            if (p.IsMine)
            {
                a.currentImage.gameObject.SetActive(true);
            }

            if (p.IsMVP)
            {
                a.labMVP.gameObject.SetActive(true);
            }
        }
    }

    public void ButtonReturnClick()
    {
        GlobalManager.loadScene("Main");
        this.playSoundEffect("sound-ui-opera");
    }

    public void ButtonAgainClick()
    {
        GlobalManager.loadScene("Loading");
        this.playSoundEffect("sound-ui-opera");
    }
    #region 玩家分享截屏功能，先隐藏界面，再截屏---------------------------------------
    public void OnShareButtonClick(int type)
    {
        uiPanel.SetActive(false);
        Rect rect = new Rect(0, 0, Screen.width, Screen.height);
        // Type 1 shares to the session scene and type 2 to the timeline scene; other values start
        // no capture.
        if (type == 1)
        {
            StartCoroutine(CaptureByRect(rect, WXScene.WXSceneSession));
        }
        else if (type == 2)
        {
            StartCoroutine(CaptureByRect(rect, WXScene.WXSceneTimeline));
        }
    }

    IEnumerator CaptureByRect(Rect mRect, WXScene scene)
    {
        // Waiting until the end of the frame lets the frame without uiPanel finish rendering
        // before ReadPixels copies it.
        yield return new WaitForEndOfFrame();

        Texture2D mTexture = new Texture2D((int)mRect.width, (int)mRect.height, TextureFormat.RGB24, false);
        mTexture.ReadPixels(mRect, 0, 0);
        mTexture.Apply();
        byte[] originBytes = mTexture.EncodeToPNG();
        Texture2D thumbTexture = ScaleTexture(mTexture, 100, 100);
        byte[] thumbBytes = thumbTexture.EncodeToPNG();
        // Only the PNG bytes are needed after encoding, so both textures are destroyed.
        Destroy(mTexture);
        Destroy(thumbTexture);
        // The plugin instance is fetched on each share, passing this GameObject's name.
        pluginObject = new AndroidJavaClass(className).CallStatic<AndroidJavaObject>("GetInstance", name);
        pluginObject.Call("ShareImage", (int)scene, originBytes, thumbBytes);          //调用android 插件的图片分享
        uiPanel.SetActive(true);
    }

    Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight)
    {
        Texture2D result = new Texture2D(targetWidth, targetHeight, source.format, true);
        Color[] rpixels = result.GetPixels(0);
        // This reduces to 1/targetWidth, so the loop samples normalized coordinates. With a
        // 100×100 target, px 250 maps to column 50 and row 2, giving u = 0.5 and v = 0.02.
        float incX = (1.0f / (float)source.width) * ((float)source.width / (float)targetWidth);
        float incY = (1.0f / (float)source.height) * ((float)source.height / (float)targetHeight);
        for (int px = 0; px < rpixels.Length; px++)
        {
            rpixels[px] = source.GetPixelBilinear(incX * ((float)px % targetWidth),
          incY * Mathf.Floor(px / targetWidth));
        }
        result.SetPixels(rpixels, 0);
        result.Apply();
        return result;
    }
    #endregion 玩家分享截屏功能，先隐藏界面，再截屏---------------------------------------
}
