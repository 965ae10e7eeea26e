/*
 * Fetches or creates the player's invitation ID and lets the player claim invitation coins.
 * Network calls run off the main thread through each delegate's BeginInvoke. Each worker handler
 * stores its response in a field and raises a done flag. Update checks those flags every frame and
 * runs the matching callback on the main thread, which updates the UI, clears the flag and hides
 * the loading panel. InviteInit starts either the fetch or the create request. The claim button is
 * gated on the unclaimed count that the last successful fetch stored.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace BelvoTix
{
    public class InvitePanel : MonoBehaviour
    {
        public Text txtTitle;
        public Text labInviteFriend;
        public Text labDes;
        public Text labID;
        public Text labTotalPerson;
        public Text labTotalGold;
        public Text labReceiveGold;
        public Text txtInviteID;
        public Text txtTotalPerson;
        public Text txtTotalGold;
        public Text txtUnclaimedCoinCount;
        public Button btnReceive;
        public GameObject loadingPanel;

        /// <summary>
        /// Set only from a successful info response, and zeroed by InviteInit and by a successful
        /// claim. It both gates the claim request and is the amount of gold added locally.
        /// </summary>
        private int unclaimedCoinCount;
        private MainUIController muc;

        void Start()
        {
            // GameObject.Find returns null when no active object is named "UI", so the
            // GetComponent call would throw here.
            muc = GameObject.Find("UI").GetComponent<MainUIController>();
            txtTitle.text = GameData.getText("67");
            labInviteFriend.text = GameData.getText("71");
            labDes.text = GameData.getText("72");
            labID.text = GameData.getText("73");
            labTotalPerson.text = GameData.getText("74");
            labTotalGold.text = GameData.getText("75");
            labReceiveGold.text = GameData.getText("76");

            // The caption is the child object named "Text" under the button.
            btnReceive.transform.Find("Text").GetComponent<Text>().text = GameData.getText("69");
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }

        #region 邀请信息初始化

        public void InviteInit()
        {
            UserData userData = GlobalManager.getUserData();
            if (userData.InvitationID > 0)
            {
                // Cleared before the request, so a claim made before the new info arrives is
                // refused rather than using an older count.
                unclaimedCoinCount = 0;
                txtInviteID.text = userData.InvitationID.ToString();

                // No completion callback or state object is passed; the only signal that the work
                // has finished is the isGetInfoDone flag.
                AsyncEventHandler task = new AsyncEventHandler(GetInvitationInfoHandle);
                task.BeginInvoke(userData.InvitationID, null, null);
            }
            else
            {
                // With no saved ID yet, the device identifier is sent so the server can create
                // one.
                string deviceID = SystemInfo.deviceUniqueIdentifier;
                AsyncEventHandler2 task = new AsyncEventHandler2(CreateInvitationHandle);
                task.BeginInvoke(deviceID, null, null);
            }
            // The panel is shown on both branches; only the matching callback hides it again.
            loadingPanel.gameObject.SetActive(true);
        }
        #endregion

        // ***************线程异步回调***************
        private bool isGetInfoDone;
        /// <summary>
        /// These response fields are written on the worker thread and are read in Update only after
        /// the matching flag is set.
        /// </summary>
        private GemTD_API.Communication.Response.GetInvitationInfoResponse getInvitationResponse;
        private bool isCreateDone;
        private GemTD_API.Communication.Response.CreateInvitationResponse createInvitationResponse;
        private bool isReveiceDone;
        private GemTD_API.Communication.Response.ReceiveInvitationCoinResponse receiveInvitationCoinResponse;

        void Update()
        {
            // Each callback clears its own flag, so each response is applied once, on the frame
            // after it arrives.
            if (isGetInfoDone)
            {
                GetInvitationInfoCallback();
            }
            if (isCreateDone)
            {
                CreateInvitationCallback();
            }
            if (isReveiceDone)
            {
                ReceiveInvitationCoinCallback();
            }
        }

        // 获得邀请码
        private void GetInvitationInfoHandle(int invitationID)
        {
            // On failure the response is cleared, but the flag is still set so the loading panel
            // gets hidden.
            try
            {
                getInvitationResponse = ApiManager.GetInvitationInfo(invitationID);
                print(getInvitationResponse.Result);
            }
            catch (Exception ex)
            {
                getInvitationResponse = null;
                print(ex.Message);
            }
            isGetInfoDone = true;
        }

        // 获取返回邀请码信息
        private void GetInvitationInfoCallback()
        {
            // A null response or a false Result leaves the labels as they were, but the loading
            // panel is still hidden below.
            if (getInvitationResponse != null)
            {
                if (getInvitationResponse.Result)
                {
                    txtTotalPerson.text = getInvitationResponse.TotalInvitationCount.ToString();
                    txtTotalGold.text = getInvitationResponse.TotalCoinCount.ToString();
                    txtUnclaimedCoinCount.text = getInvitationResponse.UnclaimedCoinCount.ToString();

                    // For example, an UnclaimedCoinCount of 30 enables a claim, and a successful
                    // claim adds exactly 30 gold.
                    unclaimedCoinCount = getInvitationResponse.UnclaimedCoinCount;
                }
            }


            isGetInfoDone = false;
            loadingPanel.gameObject.SetActive(false);
        }

        // 生成邀请码
        private void CreateInvitationHandle(string deviceID)
        {
            try
            {
                createInvitationResponse = ApiManager.CreateInvitation(deviceID);
                print(createInvitationResponse.Result);
            }
            catch (Exception ex)
            {
                // The exception is only logged; the flag below is still raised so the callback
                // runs and hides the loading panel.
                print(ex.Message);
            }
            isCreateDone = true;
        }

        // 获取生成邀请码信息
        private void CreateInvitationCallback()
        {
            if (createInvitationResponse != null)
            {
                if (createInvitationResponse.Result)
                {
                    UserData userData = GlobalManager.getUserData();

                    // Saving the new ID makes the next InviteInit take the fetch branch instead of
                    // creating another ID. No totals are fetched on this path.
                    userData.InvitationID = createInvitationResponse.InvitationID;
                    GlobalManager.saveUserData(userData);
                    txtInviteID.text = createInvitationResponse.InvitationID.ToString();
                }
            }
            isCreateDone = false;
            loadingPanel.gameObject.SetActive(false);
        }

        //领取金币按钮
        public void ReceiveInvitationCoinButtonClick()
        {
            UserData userData = GlobalManager.getUserData();
            // Both a saved ID and a positive cached count are required; otherwise only tip "83" is
            // shown and no request is sent.
            if (userData.InvitationID > 0 && unclaimedCoinCount > 0)
            {
                // The panel is shown before dispatch, and ReceiveInvitationCoinCallback hides it.
                loadingPanel.gameObject.SetActive(true);
                AsyncEventHandler task = new AsyncEventHandler(ReceiveInvitationCoinHandle);
                task.BeginInvoke(userData.InvitationID, null, null);
            }
            else
            {
                TipsManager.Show(GameData.getText("83"), null);
            }
        }

        private void ReceiveInvitationCoinHandle(int invitationID)
        {
            try
            {
                receiveInvitationCoinResponse = ApiManager.ReceiveInvitationCoin(invitationID);
            }
            catch (Exception)
            {
                // This runs on a worker thread, not the main thread, so the callback shows the tip.
                receiveInvitationCoinResponse = null;
            }
            isReveiceDone = true;
        }
        
        private void ReceiveInvitationCoinCallback()
        {
            if (receiveInvitationCoinResponse != null)
            {
                if (receiveInvitationCoinResponse.Result)
                {
                    // The gold comes from the count cached at the last fetch, not from the claim
                    // response.
                    GlobalManager.AddGold(unclaimedCoinCount);
                    TipsManager.Show(string.Format(GameData.getText("82"), unclaimedCoinCount), null);

                    // Zeroing the count blocks a repeat claim until InviteInit fetches fresh info.
                    unclaimedCoinCount = 0;
                    txtUnclaimedCoinCount.text = "0";
                }
            }
            else
            {
                // Only a null response, meaning the call threw, shows tip "78"; a response whose
                // Result is false shows nothing.
                TipsManager.Show(GameData.getText("78"), null);
            }

            isReveiceDone = false;
            loadingPanel.gameObject.SetActive(false);
        }

        /// <summary>
        /// These signatures match the worker handlers so that BeginInvoke can pass the ID or the
        /// device string to them.
        /// </summary>
        public delegate void AsyncEventHandler(int invitationID);
        public delegate void AsyncEventHandler2(string deviceID);
    }
}
