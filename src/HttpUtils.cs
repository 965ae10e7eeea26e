/*
 * Sends blocking HTTP POST and GET requests with HttpWebRequest and returns the response body as a
 * UTF-8 string. The token variants read the token from the global user data and pass it on, where
 * a non-empty token becomes a Bearer Authorization header. POST requests share one static cookie
 * container, so cookies set by one response are sent with later POSTs.
 */
using System.IO;
using System.Net;
using System.Text;

public class HttpUtils
{

    // 实现Cookie自动管理
    private static CookieContainer cookie = new CookieContainer();


    /// <summary>
    /// Http Post with token
    /// </summary>
    /// <param name="Url"></param>
    /// <param name="postDataStr"></param>
    /// <returns></returns>
    public static string HttpPostWithToken(string Url, string postDataStr)
    {
        UserData userData = GlobalManager.getUserData();
        return HttpPost(Url, postDataStr, userData.Token);
    }


    public static string HttpGetWithToken(string Url, string postDataStr)
    {
        UserData userData = GlobalManager.getUserData();
        return HttpGet(Url, postDataStr, userData.Token);
    }

    /// <summary>
    /// 基于WebRequest的Http-Post请求
    /// </summary>
    /// <param name="Url"></param>
    /// <param name="postDataStr"></param>
    public static string HttpPost(string Url, string postDataStr, string token = "")
    {
        byte[] bytes = Encoding.UTF8.GetBytes(postDataStr);
        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
        request.Method = "POST";
        request.ContentType = "application/x-www-form-urlencoded";
        // ContentLength must equal the UTF-8 byte count, not the string length; for example "a=é"
        // is 4 bytes but 3 chars.
        request.ContentLength = bytes.Length;
        request.CookieContainer = cookie;
        // Timeout is in milliseconds: 12 seconds here, 6 for GET; on expiry GetRequestStream or
        // GetResponse throws WebException.
        request.Timeout = 12000;

        if (!string.IsNullOrEmpty(token))
        {
            request.Headers.Add("Authorization", string.Format("Bearer {0}", token));
        }

        Stream stream = request.GetRequestStream();
        stream.Write(bytes, 0, bytes.Length);
        stream.Close();

        // GetResponse throws WebException for non-success statuses, so callers see an exception
        // rather than an error body.
        HttpWebResponse response = (HttpWebResponse)request.GetResponse();
        response.Cookies = cookie.GetCookies(response.ResponseUri);
        Stream resStream = response.GetResponseStream();
        StreamReader sr = new StreamReader(resStream, Encoding.GetEncoding("utf-8"));
        string resJson = sr.ReadToEnd();
        sr.Close();
        resStream.Close();
        return resJson;
    }

    /// <summary>
    /// 基于Http-Get的请求
    /// </summary>
    /// <param name="Url"></param>
    /// <param name="postDataStr"></param>
    public static string HttpGet(string Url, string postDataStr, string token = "")
    {
        // An empty query adds no '?': Url "/p" with "a=1" gives "/p?a=1", while with "" it stays
        // "/p".
        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url + (postDataStr == string.Empty ? "" : "?") + postDataStr);
        request.Method = "GET";
        request.ContentType = "text/html;charset=UTF-8";
        request.Timeout = 6000;

        if (!string.IsNullOrEmpty(token))
        {
            request.Headers.Add("Authorization", string.Format("Bearer {0}", token));
        }

        HttpWebResponse response = (HttpWebResponse)request.GetResponse();
        Stream resStream = response.GetResponseStream();
        StreamReader sr = new StreamReader(resStream, Encoding.GetEncoding("utf-8"));
        string resJson = sr.ReadToEnd();
        sr.Close();
        resStream.Close();
        return resJson;
    }
}
