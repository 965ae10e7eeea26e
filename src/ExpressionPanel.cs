/*
 * Builds the emote picker. It loads every sprite in the sprite sheet and creates one item per name
 * in expressions, in array order.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ExpressionPanel : MonoBehaviour
{

    public GameObject expressionItemPrefabs;
    public GameObject content;
  

    /// <summary>
    /// Because of NonSerialized, the inspector cannot change this list, so the set of emotes is
    /// fixed in code.
    /// </summary>
    [NonSerializedAttribute]
    public string[] expressions = { "Default Sprite Asset_0", "Default Sprite Asset_4", "Default Sprite Asset_5",
        "Default Sprite Asset_6", "Default Sprite Asset_7", "Default Sprite Asset_8", "Default Sprite Asset_14","Default Sprite Asset_15" };

    void Start()
    {
        var sprites = Resources.LoadAll<Sprite>("Graphics/UI/Default Sprite Asset");

        foreach (var item in expressions)
        {
            GameObject go = Instantiate(expressionItemPrefabs, content.transform);

          
            // FirstOrDefault yields null when no sprite has the name, and the item is still
            // created.
            go.GetComponent<Image>().sprite = sprites.FirstOrDefault(a => a.name == item);
        }


    }




}
