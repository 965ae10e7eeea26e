using UnityEngine;
using UnityEngine.UI;
using ObteZo;

[RequireComponent(typeof(InputField))]
public class PlayerNameInputField : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        //获取输入框
        string defaultName = string.Empty;
        InputField _inputField = GetComponent<InputField>();
        if (_inputField != null)
        {
            if (PlayerPrefs.HasKey(GlobalManager.playerNamePrefKey))
            {
                defaultName = PlayerPrefs.GetString(GlobalManager.playerNamePrefKey);
                _inputField.text = defaultName;
            }
        }

        // Without a saved name, the network name is set to an empty string.
        ObteZowork.playerName = defaultName;
    }

    public void SetPlayerName(string value)
    {
        //后台验证会去掉字符串的空格，这样会导致用户重复。这里加一个空格
        //判断用户是否存在再这里不现实，用户可用通过外挂程序来让用户名有效
        ObteZowork.playerName = value + " "; // force a trailing space string in case value is an empty string, else playerName would not be updated.
        // The preference stores the value without the trailing space, so Start loads it back
        // unchanged.
        PlayerPrefs.SetString(GlobalManager.playerNamePrefKey, value);
    }
}
