using System;
using System.Collections;
using System.IO;
using System.Text;
using UnityEngine;

public class FileUtils : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

	//  写文件，UTF8 编码
	public static void writeFile(string path, string text)
	{
		//移除文件
		if (File.Exists(path))
		{
			File.Delete(path);
		}

		//写入文件
		using (StreamWriter sw = new StreamWriter(path, false, Encoding.UTF8))
		{
			// Leading and trailing whitespace, including a final newline, is dropped.
			// Encoding.UTF8 also writes a byte-order mark.
			sw.Write(text.Trim());
		}
	}

	/// <summary>
	/// 按行读取文本
	/// </summary>
	/// <param name="path"></param>
	/// <returns></returns>
	public static ArrayList loadLines(string path)
	{
		StreamReader sr = null;
		try
		{
			sr = File.OpenText(path);
		}
		catch
		{
			// A file that cannot be opened gives null, not an empty list.
			return null;
		}

		string line;
		ArrayList arrlist = new ArrayList();
		while ((line = sr.ReadLine()) != null)
		{
			arrlist.Add(line);
		}
		sr.Close();
		sr.Dispose();

		return arrlist;
	}

	/// <summary>
	/// 一次性读取整个文件
	/// </summary>
	/// <param name="path"></param>
	/// <returns></returns>
	public static string loadText(string path)
	{
		// Unlike loadLines, a missing file throws here.
		return File.ReadAllText(path);
	}

}
