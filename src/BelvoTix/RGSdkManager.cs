using System;
using UnityEngine;

namespace BelvoTix
{
    /// <summary>
    /// Login and share through the WeChat and Xiaomi SDKs (on the Splash scene). A login hands the
    /// SDK's token and nickname to onLoginOK as a new UserData, which the Splash scene then logs in
    /// with or binds to the saved guest.
    /// </summary>
    public class RGSdkManager : MonoBehaviour
    {
        public Action<UserData> onLoginOK;

        void Awake()
        {
            GlobalManager.isWechatInstalled = WXApi.IsWXAppInstalled();
        }

        public void WXLogin()
        {
            WXApi.SendAuth(LoginOK);
        }

        public void XMLogin()
        {
            XMApi.Login(LoginOK);
        }

        private void LoginOK(string token, string nickName)
        {
            UserData user = new UserData();
            user.Token = token;
            user.WxNickName = nickName;
            if (onLoginOK != null)
            {
                onLoginOK(user);
            }
            // A WeChat bind ends with the login that answers it; the next Splash logs in again.
            GlobalManager.isBindingWechat = false;
        }

        public void WXShareText(string text, WXScene scene)
        {
            WXApi.ShareText(text, scene);
        }

        /// <summary>Shares the image as PNG; tex may be destroyed once this returns.</summary>
        public void WXShareImage(Texture2D tex, WXScene scene)
        {
            WXApi.ShareImage(tex.EncodeToPNG(), scene);
        }
    }
}
