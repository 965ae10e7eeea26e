using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds only an image and title references for a luck panel entry.
/// </summary>
public class LuckPanelItem : MonoBehaviour
{
    public Image image;
    public Text txtTitle;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
