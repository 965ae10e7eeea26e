/*
 * Shows the WeChat binding button only for guest users whose device has WeChat installed.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoreButtonsPanelViewModel : MonoBehaviour {

    public GameObject bindWechatButton;

    // Use this for initialization
    void Start () {

        UserData user = GlobalManager.getUserData();

        this.bindWechatButton.SetActive(user.IsGuest && GlobalManager.isWechatInstalled);
    }
}
