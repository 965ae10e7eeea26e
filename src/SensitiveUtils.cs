/// <summary>
/// Words a nickname may not contain (SplashUIController.IsHaveSensitiveLyrics tests each list by
/// plain substring match), one list per kind.
/// </summary>
public static class SensitiveUtils
{
    /// <summary>Posing as the game's staff.</summary>
    public static string[] WORDS_1 = { "官方", "管理员", "客服", "系统公告", "GM", "运营" };

    /// <summary>Chinese swearing.</summary>
    public static string[] WORDS_2 = { "傻逼", "煞笔", "草泥马", "他妈的", "操你", "去死" };

    /// <summary>English swearing.</summary>
    public static string[] WORDS_3 = { "fuck", "Fuck", "FUCK", "shit", "bitch", "asshole" };

    /// <summary>Insults.</summary>
    public static string[] WORDS_4 = { "脑残", "废物", "智障", "白痴", "贱人" };

    /// <summary>Sexual content.</summary>
    public static string[] WORDS_5 = { "色情", "黄片", "裸聊", "约炮", "援交" };

    /// <summary>Gambling.</summary>
    public static string[] WORDS_6 = { "赌博", "博彩", "六合彩", "赌场", "百家乐" };

    /// <summary>Drugs.</summary>
    public static string[] WORDS_7 = { "毒品", "冰毒", "海洛因", "大麻", "摇头丸" };

    /// <summary>Weapons and violence.</summary>
    public static string[] WORDS_8 = { "枪支出售", "卖枪", "炸药配方", "恐怖分子", "杀人" };

    /// <summary>Cheating tools.</summary>
    public static string[] WORDS_9 = { "外挂", "作弊器", "透视挂", "自瞄", "辅助脚本" };

    /// <summary>Trading accounts and currency.</summary>
    public static string[] WORDS_10 = { "代练", "代充", "卖号", "刷钻", "低价金币" };

    /// <summary>Contact details and links (advertising).</summary>
    public static string[] WORDS_11 = { "加微信", "加QQ", "QQ群", "http", "www.", ".com" };

    /// <summary>Fraud.</summary>
    public static string[] WORDS_12 = { "诈骗", "免费领取", "中奖", "返利", "传销" };

    /// <summary>Discrimination.</summary>
    public static string[] WORDS_13 = { "种族歧视", "地域黑", "劣等民族", "滚出中国" };
}
