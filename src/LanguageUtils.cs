/*
 * Maps Unity's system language to Language by member name, returning English when no member has
 * that name.
 */
using System;
using UnityEngine;

public class LanguageUtils : MonoBehaviour
{
	// language of System
	public static Language GetSystemLanguage()
	{
		Language language = Language.English; //defalt

		try
		{
			language = (Language)Enum.Parse(typeof(Language), Application.systemLanguage.ToString());
		}
		catch (System.Exception)
		{
		}

		return language;
	}
}
