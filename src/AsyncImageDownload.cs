using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Puts a player's head image, given by URL, on a UI image. The game ships no head art and fetches
/// none, so each URL gets one blank sprite named after it, shared by every image showing it.
/// </summary>
public class AsyncImageDownload
{
    private static AsyncImageDownload instance;
    private readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

    public static AsyncImageDownload Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new AsyncImageDownload();
            }
            return instance;
        }
    }

    public void SetAsyncImage(string url, Image image)
    {
        if (image == null || string.IsNullOrEmpty(url))
        {
            return;
        }
        Sprite sprite;
        if (!sprites.TryGetValue(url, out sprite))
        {
            sprite = new Sprite();
            sprite.name = url;
            sprites[url] = sprite;
        }
        image.sprite = sprite;
    }
}
