/*
 * End-of-match results panel with return, replay and screenshot sharing. Start fills its labels
 * and hides the replay button in custom-room modes. A share click hides uiPanel. CaptureByRect
 * then grabs the whole screen after rendering, encodes it and a 100×100 thumbnail as PNG, and
 * hands both to an Android plugin with the chosen share scene. It shows uiPanel again at the end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RoyaleGameEndDataPanel : BelvoTix.MonoBehaviourBase {

	public Text txtTitle;
	public Text txtName;
	public Text txtJuxian;
	public Text txtDes;
	public Text txtRank;
	public Text txtKill;
	public Text txtGetGold;
	public Text txtGetStar;
	public Button btnCancel;
	public Button btnAgain;
	public Button btnShare1; //好友分享按钮
	public Button btnShare2; //朋友圈分享按钮
	public Image imgGold; //金币图标
	public Text labStartReward; //星星奖励结算
	public GameObject starRewardPanel; //星星奖励面板
	public GameObject uiPanel; //游戏结束面板
	public Text labVip; //vip经验


	// Use this for initialization
	void Start () {
		
		txtTitle.text = GameData.getText ("23");
		btnCancel.transform.GetComponentInChildren<Text> ().text = GameData.getText ("118");
		btnAgain.transform.GetComponentInChildren<Text> ().text = GameData.getText ("119");
		//创建房间模式 不能再来一局
		if (GlobalManager.CustomRoomEvent != GlobalManager.RoomEvent.Default) {

			btnAgain.gameObject.SetActive (false);

		}

	}


	public void ButtonReturnClick()
	{
		GlobalManager.loadScene ("Main");

		playSoundEffect ("sound-ui-opera");
	}

	public void ButtonAgainClick()
	{
		GlobalManager.loadScene ("Loading");

		playSoundEffect ("sound-ui-opera");
	}

	/// <summary>
	/// 执行分享 (微信好友和朋友圈)
	/// </summary>
	/// <param name="type">Type.</param>
	public void OnShareButtonClick(int type)
	{
		// The panel is hidden first so the captured frame shows the game without it. Type 1 and
		// type 2 pick the two share scenes; any other value starts no capture.
		uiPanel.SetActive (false);
		Rect rect = new Rect (0, 0, Screen.width, Screen.height);
		if (type == 1) {
			
			StartCoroutine (CaptureByRect (rect,WXScene.WXSceneSession));
		} else if (type == 2){
			StartCoroutine (CaptureByRect (rect,WXScene.WXSceneTimeline));
		}
	}

	/// <summary>
	/// 截图
	/// </summary>
	/// <returns>The by rect.</returns>
	/// <param name="mRect">M rect.</param>
	IEnumerator CaptureByRect(Rect mRect,WXScene scene)
	{
		// ReadPixels has to wait until the frame is fully rendered, so that it reads the frame
		// drawn without the panel.
		yield return new WaitForEndOfFrame ();
		Texture2D mTexture = new Texture2D ((int)mRect.width, (int)mRect.height, TextureFormat.RGB24,false);

		mTexture.ReadPixels (mRect, 0, 0);

		mTexture.Apply ();

		//将缩略图弄成100* 100的图片
		byte[] originBytes = mTexture.EncodeToPNG ();

		Texture2D thumbTexture = ScaleTexture (mTexture,100,100);
		byte[] thumbBytes = thumbTexture.EncodeToPNG();
		Destroy (mTexture);
		Destroy (thumbTexture);


		// The plugin instance is fetched with this GameObject's name. ShareImage gets the scene's
		// int value plus the full image and thumbnail bytes.
		pluginObject = new AndroidJavaClass (className).CallStatic<AndroidJavaObject> ("GetInstance",new object[]{ gameObject.name});

		pluginObject.Call ("ShareImage", new object[]{ (int)scene,originBytes,thumbBytes});

		uiPanel.SetActive (true);
	}

	//原图片，需要压缩的目标大小
	Texture2D ScaleTexture(Texture2D source,int targetWidth,int targetHeight) {
		Texture2D result = new Texture2D(targetWidth,targetHeight,source.format,true);
		Color[] rpixels = result.GetPixels(0);
		// Each increment reduces to 1/target size, a normalized step. For a 100-wide target, px
		// 250 maps to column 50, row 2, and samples at u 0.5, v 0.02.
		float incX = (1.0f / (float)source.width) * ((float)source.width / (float)targetWidth);
		float incY = (1.0f / (float)source.height) * ((float)source.height / (float)targetHeight);
		for(int px = 0; px < rpixels.Length; px++) {
			rpixels[px] = source.GetPixelBilinear(incX * ((float)px%targetWidth),
				incY * Mathf.Floor(px/targetWidth));
		}
		result.SetPixels(rpixels,0);
		result.Apply();
		return result;
	}


	//分享安卓相关
	private AndroidJavaClass unity;
	private AndroidJavaObject pluginObject;
	const string className = "com.belvotix.tankbattle2.MyPluginClass";
}
