/*
 * Reports whether a string contains at least one ASCII letter, A to Z or a to z.
 */
using System.Text.RegularExpressions;


public class StringUtils
{
    public static bool isExistLetters(string str)
    {

        return Regex.Matches(str, "[a-zA-Z]").Count > 0;
    }


}
