/*
 * Static helpers over PlayerPrefs, each keyed by the option's GetStringValue string: SaveInt reads
 * and writes ints as they are, while SaveBool stores true as 1 and false as 0.
 */
using UnityEngine;

public class SaveInt 
{
	
	public SaveInt ()
	{
	}

	public static int GetInt(SaveIntOptions option)
	{
		return PlayerPrefs.GetInt (option.GetStringValue());
	}

	public static string GetIntToString(SaveIntOptions option)
	{
		return PlayerPrefs.GetInt (option.GetStringValue()).ToString();
	}

	public static void Save(SaveIntOptions option, int v)
	{
		PlayerPrefs.SetInt (option.GetStringValue(), v);
	}
}

public class SaveBool 
{
	
	public SaveBool()
	{
	}

	public static bool GetBool(SaveBoolOptions option)
	{
		bool b = false;
		// A missing key reads as PlayerPrefs' default of 0, so an unsaved option is false, and any
		// nonzero stored value counts as true.
		int i = PlayerPrefs.GetInt (option.GetStringValue());
		if (i == 0) 
			b = false;
		else
			b = true;

		return b;
	}


	public static string GetBoolToString(SaveBoolOptions option)
	{
		string str = "false";
		int i = PlayerPrefs.GetInt (option.GetStringValue());
		if (i == 0) 
			str = "false";
		else
			str = "true";

		return str;
	}

	public static void Save(SaveBoolOptions option, bool v)
	{
		int i = 0;
		if (v == false)
			i = 0;
		else
			i = 1;
		
		PlayerPrefs.SetInt (option.GetStringValue(), i);
	}
}
