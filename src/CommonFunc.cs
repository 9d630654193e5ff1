/*
 * Collects stateless static helpers for Unity scenes. It builds a compact timestamp, searches the
 * transform hierarchy by name, maps enum members to and from strings stored in
 * StringValueAttribute, updates tk2d text and sprites, and opens links. getEnumType relies on
 * GetStringValue to read the attribute of each enum member. onLoadedCollection is shaped as a
 * resource-load callback whose args carry the target sprite and the sprite name to apply.
 */
using UnityEngine;
using System;
using System.Reflection;

public static class CommonFunc
{
    // get current date time string of specific format (YYMMDD-HHMM)
    public static string getNowDateString()
    {
        DateTime currentDate = DateTime.Now;
        // Subtracting 2000 leaves a two-digit year only for years 2010 through 2099.
        string dateString = (currentDate.Year - 2000).ToString();

        // Single-digit fields get a leading zero so each part keeps two characters, e.g. month 3
        // becomes "03".
        if (currentDate.Month < 10)
        {
            dateString += "0" + currentDate.Month.ToString();
        }
        else
        {
            dateString += currentDate.Month.ToString();
        }

        if (currentDate.Day < 10)
        {
            dateString += "0" + currentDate.Day.ToString();
        }
        else
        {
            dateString += currentDate.Day.ToString();
        }


        string timeString = string.Empty;
        if (currentDate.Hour < 10)
        {
            timeString += "0" + currentDate.Hour.ToString();
        }
        else
        {
            timeString += currentDate.Hour.ToString();
        }

        if (currentDate.Minute < 10)
        {
            timeString += "0" + currentDate.Minute.ToString();
        } else
        {
            timeString += currentDate.Minute.ToString();
        }

        // The result has the form YYMMDD-HHMM on a 24-hour clock, since DateTime.Hour runs from 0
        // to 23.
        dateString += "-" + timeString;

        return dateString;
    }

    public static GameObject getGObjChildByName(GameObject gObj, string name)
    {
        // The search is depth-first and pre-order: each child is compared before its own
        // descendants, and an earlier sibling's whole subtree is searched before the next sibling.
        // The first match in that order is returned. gObj itself is never compared, and a
        // childless object returns null.
        for (int i = 0; i < gObj.transform.childCount; ++i)
        {
            GameObject childObj = gObj.transform.GetChild(i).gameObject;
            if (childObj.name == name)
            {
                return childObj;
            }
            GameObject grandSonObj = getGObjChildByName(childObj, name);
            if(grandSonObj != null)
            {
                return grandSonObj;
            }
        }
        return null;
    }

	/* Get the string value defined in the StringValue attribute.*/
	public static string GetStringValue(this Enum value)
    {
        // Get the type
        Type type = value.GetType();

        // Get fieldinfo for this type
        FieldInfo fieldInfo = type.GetField(value.ToString());

        // Get the stringvalue attributes
        StringValueAttribute[] attribs = fieldInfo.GetCustomAttributes(
            typeof(StringValueAttribute), false) as StringValueAttribute[];

        // Return the first if there was a match.
        return attribs.Length > 0 ? attribs[0].StringValue : null;
    }

    public static bool getEnumType<T>(string stringValue, out T output)
    {
        bool isSuccess = false;
        Array enumValues = System.Enum.GetValues(typeof(T));

        // The output defaults to the enum value 0, so the out parameter is assigned even when no
        // member matches and false is returned.
        output = (T)Enum.ToObject(typeof(T), 0);

        // The loop never breaks, so if several members carry the same string, the last one in the
        // order GetValues yields is returned.
        foreach (Enum myEnum in enumValues)
        {
            if (myEnum.GetStringValue() == stringValue)
            {
                output = (T)Enum.ToObject(typeof(T), myEnum);
                isSuccess = true;
            }
        }

        return isSuccess;
    }


    public static Transform getTransfromInChildren(Transform parent, string targetName)
    {
        // FindChild checks the direct children first. Only when none matches does the loop recurse
        // into each child in turn, so a whole level is checked before descending.
        Transform targetTransform = parent.FindChild(targetName);
        if (targetTransform != null)
        {
            return targetTransform;
        }

        for (int i = 0; i < parent.childCount; i++)
        {
            targetTransform = getTransfromInChildren(parent.GetChild(i), targetName);
            if (targetTransform != null)
            {
                return targetTransform;
            }
        }

        return null;
    }

    /// <summary>
    /// Keeps the RGB channels and replaces only alpha, e.g. (1, 0, 0, 1) with a = 0.5 gives (1, 0,
    /// 0, 0.5).
    /// </summary>
    public static Color getColorWithAlphaChange(Color oriColor, float a)
    {
        return new Color(oriColor.r, oriColor.g, oriColor.b, a);
    }

    public static void setText(tk2dTextMesh textMesh, string input, bool needChangeFont = true)
    {
        if (textMesh == null)
        {
            return;
        }

        textMesh.text = input;
        // Commit is called after the text is set so the mesh is rebuilt with the new string.
        textMesh.Commit();
    }

    public static void setSprite(tk2dBaseSprite sprite, string spriteName)
    {
        if (sprite == null)
        {
            return;
        }
        
        // SetSprite returns false when the name isn't in the sprite's current collection. The
        // fallback is then given that same collection's name.
        if (sprite.SetSprite(spriteName) == false)
        {
            setSpriteWithCollection(sprite, sprite.Collection.name, spriteName);
        }
    }

    public static void setSpriteWithCollection(tk2dBaseSprite sprite, string collectionName, string spriteName)
    {

    }


    /// Resource loading callback.
    public static void onLoadedCollection(UnityEngine.Object obj, params object[] args)
    {
        if (obj == null)
        {
            return;
        }

        // The loaded asset must be a GameObject prefab; any other type makes this cast throw.
        GameObject prefab = (GameObject)obj;

        // 檢查引數有幾個, 所有引數都為必要輸入, 因此數量不足是不予處理的
        if (args.Length < 2)
        {
            return;
        }

        // 第一個引數需要是tk2dBaseSprite
        tk2dBaseSprite targetSprite = (tk2dBaseSprite)args[0];
        if (targetSprite == null)
        {
            return;
        }

        // 第二個引數為string, 是需要修改為的零件名稱
        // 不能是空字串
        string partName = (string)args[1];
        if (partName == string.Empty)
        {
            return;
        }

        // 確保prefab有spritecollection data
        tk2dSpriteCollection prefabSC = prefab.GetComponent<tk2dSpriteCollection>();
        if (prefabSC == null)
        {
            return;
        }

        // 確保spritecollectiondata有存在
        tk2dSpriteCollectionData scData = prefabSC.spriteCollection;
        if (scData == null)
        {
            return;
        }

        // 嘗試把目標sprite指到指定的collection中指定名稱的sprite上
        targetSprite.SetSprite(scData, partName);
    }
    
    // 輸入一個url的字串, 會使用手機上可使用的瀏覽器開啟這個網址連結
    public static void openURL(string url)
    {
        // 如果為空的url但也請求打開它, 那是不合理的
        if (url == string.Empty)
        {
            return;
        }

        // 確認url可用
        if (url.Contains("@"))
        {
            // Any string containing "@" is opened with the mailto scheme, so it goes to a mail
            // composer instead of a browser.
            Application.OpenURL("mailto:" + url);
        }
        else
        {
            if (url.Contains("://") == false)
            {
                url = "http://" + url;
            }
            Application.OpenURL(url);
        }
    }
}
