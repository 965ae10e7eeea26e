// Stand-in for the WeChat SDK's share target (WXScene, outside library), sent as an int to the share plugin.
public enum WXScene
{
    WXSceneSession = 0,
    WXSceneTimeline = 1
}
