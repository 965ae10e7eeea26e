using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One player's row in a team room: who it is, the name, the head image and the URL it was last
/// set from (so the same image is not set again).
/// </summary>
public class CustomRoomUserPanel : MonoBehaviour
{
    [System.NonSerialized]
    public string userID;
    [System.NonSerialized]
    public string imageUrl;
    public Text txtNickName;
    public Image image;
}
