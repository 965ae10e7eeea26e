/*
 * Share screen that shows the player's name and rank title and posts a screenshot through an
 * Android plugin. DoShare hides every object in uiObjs and captures a band of the screen after the
 * frame renders. It encodes that band and a 100×100 thumbnail as PNG, passes both to the plugin,
 * then shows uiObjs again. Close returns to the scoreboard.
 */
using board.common;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameEndSharePanel : MonoBehaviour
{
    #region 分享相关的配置---------------------------------------------------

    private AndroidJavaClass unity;
    private AndroidJavaObject pluginObject;
    private string className = "com.belvotix.tankbattle2.MyPluginClass";

    #endregion 分享相关的配置--------------------------------------------------

    public RawImage capture;
    public Text nickNameText;
    public Text levelText;

    public List<GameObject> uiObjs;

    public GameObject scoreBoard;

    public void showCapture()
    {
        UserData userData = GlobalManager.getUserData();
        nickNameText.text = userData.Name;
        // The level field shows the rank title from GlobalManager, not a number.
        levelText.text = GlobalManager.GetRankTitle(userData.Rank);
    }

    public void Close()
    {
        gameObject.SetActive(false);
        scoreBoard.SetActive(true);
    }

    public void DoShare(int type)
    {
        uiObjs.ForEach(ui => ui.SetActive(false));
        // Screen coordinates start at the bottom, so this skips 105 rows at the bottom and 90 at
        // the top. On a 1920-high screen it reads rows 105 to 1830.
        Rect rect = new Rect(0, 105, Screen.width, Screen.height - 195);
        if (type == 1)
        {
            // Type 1 goes to the session scene and type 2 to the timeline scene; the scene is
            // passed to the plugin as an int.
            StartCoroutine(CaptureByRect(rect, WXScene.WXSceneSession));
        }
        else if (type == 2)
        {
            StartCoroutine(CaptureByRect(rect, WXScene.WXSceneTimeline));
        }
    }

    IEnumerator CaptureByRect(Rect mRect, WXScene scene)
    {
        yield return new WaitForEndOfFrame();
        Texture2D mTexture = new Texture2D((int)mRect.width, (int)mRect.height, TextureFormat.RGB24, false);
        mTexture.ReadPixels(mRect, 0, 0);
        mTexture.Apply();
        byte[] originBytes = mTexture.EncodeToPNG();
        Texture2D thumbTexture = ScaleTexture(mTexture, 100, 100);
        byte[] thumbBytes = thumbTexture.EncodeToPNG();
        Destroy(mTexture);
        Destroy(thumbTexture);
        pluginObject = new AndroidJavaClass(className).CallStatic<AndroidJavaObject>("GetInstance", name);
        pluginObject.Call("ShareImage", (int)scene, originBytes, thumbBytes);          //调用android 插件的图片分享
        uiObjs.ForEach(ui => ui.SetActive(true));
    }

    Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight)
    {
        Texture2D result = new Texture2D(targetWidth, targetHeight, source.format, true);
        Color[] rpixels = result.GetPixels(0);
        // As in GameEndDataPanel, each step is 1/targetWidth in normalized texture space, sampled
        // bilinearly.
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
}
