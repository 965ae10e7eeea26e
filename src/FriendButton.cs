/*
 * Each time it is enabled, it calls GetFriendList and shows how many entries FriendRequestList
 * returns, leaving the label empty when there are none.
 */
using GemTD_API.Communication.Response;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FriendButton : MonoBehaviour {
    public Text messageCount;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnEnable()
    {
        ApiManager.GetFriendList();
        Response<List<FriendMessageInfo>> RequestResult = ApiManager.FriendRequestList();
        var requests = RequestResult.Data;
        messageCount.text = requests.Count <= 0 ? string.Empty : requests.Count.ToString();

    }
}
