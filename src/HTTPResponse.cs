using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Holds one response. With a null body, GetResponseText returns null and SaveResponseToFile writes
/// nothing.
/// </summary>
public class HTTPResponse
{
    /// <summary>
    /// http连接状态
    /// </summary>
    private int statusCode;

    /// <summary>
    /// http响应的字节流
    /// </summary>
    private byte[] responseBytes;

    /// <summary>
    /// 异常信息
    /// </summary>
    private string error;

    public HTTPResponse() { }

    /// <summary>
    /// StatusCode and Error stay 0 and null unless they are set afterward.
    /// </summary>
    public HTTPResponse(byte[] content)
    {
        this.responseBytes = content;
    }

    /// <summary>
    /// 文本响应txt
    /// </summary>
    public string GetResponseText()
    {
        if (this.responseBytes == null)
            return null;
        // The body is always decoded as UTF-8, whatever charset the server declared.
        return Encoding.UTF8.GetString(this.responseBytes);
    }

    /// <summary>
    /// 保存响应到文件
    /// </summary>	
    public void SaveResponseToFile(string fileName)
    {
        if (responseBytes == null) return;

        // Saves in the persistent data path (StreamingAssets is read-only or inside the package on a
        // device). FileMode.Create overwrites a file with the same name.
        string filePath = Path.Combine(Application.persistentDataPath, fileName);
        FileStream fs = new FileStream(filePath, FileMode.Create);
        BinaryWriter bw = new BinaryWriter(fs);
        bw.Write(responseBytes);
        bw.Flush();
        bw.Close();
        fs.Close();
    }

    public int StatusCode
    {
        get
        {
            return statusCode;
        }

        set
        {
            statusCode = value;
        }
    }

    public string Error
    {
        get
        {
            return error;
        }

        set
        {
            error = value;
        }
    }

}
