using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the reward notice shows.
/// </summary>
public class RewardContent
{
    public string Title;
    public string Tip;
    public Sprite Icon;
}

/// <summary>
/// The reward notice ("RewardsNotify" under "UI"): one reward at a time, in the order given. It
/// stays until the player closes it (its close button, or Close()); only then does the caller's
/// callback run, e.g. the store hands over what was bought.
/// </summary>
public static class RewardsNotifyManager
{
    private class Notice
    {
        public RewardContent content;
        public Action onClose;
    }

    private static readonly Queue<Notice> waiting = new Queue<Notice>();
    private static Notice shown;
    private static GameObject panel;
    private static Text txtTitle;
    private static Text txtTip;
    private static Image icon;

    /// <summary>
    /// The reward on screen, or null.
    /// </summary>
    public static RewardContent Current
    {
        get { return shown != null && panel != null ? shown.content : null; }
    }

    public static void Show(RewardContent content, Action onClose)
    {
        if (shown != null && panel == null)
        {
            // The notice went with the scene it was shown in; so did the rewards waiting there.
            shown = null;
            waiting.Clear();
        }
        waiting.Enqueue(new Notice { content = content, onClose = onClose });
        if (shown == null)
        {
            ShowNext();
        }
    }

    /// <summary>
    /// Closes the notice on screen, runs its callback, and shows the next reward if one waits.
    /// </summary>
    public static void Close()
    {
        if (shown == null)
        {
            return;
        }
        Notice closed = shown;
        shown = null;
        if (panel != null)
        {
            panel.SetActive(false);
        }
        if (closed.onClose != null)
        {
            closed.onClose();
        }
        if (shown == null && waiting.Count > 0)
        {
            ShowNext();
        }
    }

    private static void ShowNext()
    {
        shown = waiting.Dequeue();
        if (panel == null)
        {
            BuildPanel();
        }
        txtTitle.text = shown.content.Title;
        txtTip.text = shown.content.Tip;
        icon.sprite = shown.content.Icon;
        panel.SetActive(true);
    }

    private static void BuildPanel()
    {
        panel = new GameObject("RewardsNotify");
        GameObject ui = GameObject.Find("UI");
        if (ui != null)
        {
            panel.transform.SetParent(ui.transform, false);
        }
        txtTitle = AddChild<Text>("Title");
        txtTip = AddChild<Text>("Tip");
        icon = AddChild<Image>("Icon");
        AddChild<Button>("CloseButton").onClick.AddListener(Close);
    }

    private static T AddChild<T>(string name) where T : Component
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(panel.transform, false);
        return child.AddComponent<T>();
    }
}
