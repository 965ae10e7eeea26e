/*
 * One incoming friend request with accept and refuse actions. onAccept sends status 1 and onRufse
 * sends status 2 for ID through ApiManager.ProcessFriendRequest, and then the item is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendMsgPanelItem : MonoBehaviour
{
    public Image headImage;
    public Text playerName;
    public Button agreeButton;
    public Button refuseButton;
    public Text levelText;
    public string ID;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    private void processRequest(int status)
    {
        ApiManager.ProcessFriendRequest(ID, status);
        gameObject.SetActive(false);
    }

    public void onAccept()
    {
        processRequest(1);
    }

    public void onRufse()
    {
        processRequest(2);
    }
}
