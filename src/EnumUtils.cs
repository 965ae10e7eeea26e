using System;

/// <summary>
/// 扩展
/// </summary>
public static class EnumUtils
{
    /// <summary>
    /// 获取枚举的描述信息
    /// </summary>
    /// <param name="en"></param>
    /// <returns></returns>
    public static string GetEnumDes(this Enum en)
    {
        Type type = en.GetType();//获取类型

        // GetMember looks up the value's name, so an undefined number or a combined flags value
        // finds no member and falls back to ToString.
        System.Reflection.MemberInfo[] memberInfos = type.GetMember(en.ToString());//获取成员

        if (memberInfos != null && memberInfos.Length > 0)
        {
            // This resolves to the DescriptionAttribute declared below, because
            // System.ComponentModel is not imported.
            object[] attrs = memberInfos[0].GetCustomAttributes(typeof(DescriptionAttribute), false);//获取描述特性

            if (attrs != null && attrs.Length > 0)
            {
                return ((DescriptionAttribute)attrs[0]).Description;//返回当前描述
            }
        }
        // Values without a description return their name, so the result is never null.
        return en.ToString();
    }

}

/// <summary>
/// 自定义枚举元素描述属性
/// </summary>
public class DescriptionAttribute : Attribute
{

    private string m_strDescription;//描述变量

    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="strPrinterName"></param>
    public DescriptionAttribute(string strPrinterName)
    {
        this.m_strDescription = strPrinterName;
    }

    /// <summary>
    /// 属性方法用于输出描述内容
    /// </summary>
    public string Description
    {

        get { return m_strDescription; }
    }
}
