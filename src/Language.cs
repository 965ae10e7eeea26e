/// <summary>
/// UI language. The members carry UnityEngine.SystemLanguage names and values, so LanguageUtils can
/// parse the system language by name; SimpleChinese and TraditionalChinese are the names the
/// settings panel uses for the same two values. The value is saved as an int in UserData.Language.
/// </summary>
public enum Language
{
    English = 10,
    ChineseSimplified = 40,
    ChineseTraditional = 41,
    SimpleChinese = ChineseSimplified,
    TraditionalChinese = ChineseTraditional
}
