/*
 * Mirrors game settings between Unity PlayerPrefs and the cloud store in phpPrefs. Awake asks
 * phpPrefs to fetch data for uID when the device is online and isLOCALONLY is false; the callback
 * then sets isInSync and fires the static updated delegate. Reads prefer the cloud value and cache
 * it locally. SetString and SetInt write PlayerPrefs first, then phpPrefs.values, and doSync hands
 * off to phpPrefs.doPost. The unlocked int array is stored as one character per entry.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Text;

public class CloudPrefs : MonoBehaviour
{
    public delegate void CloudPrefsUpdated();
    public static CloudPrefsUpdated updated;

    /// <summary>
    /// True unless Unity reports no network reachability at all, so either carrier data or Wi-Fi
    /// counts as online.
    /// </summary>
    public static bool shouldUpdate { get { if (Application.internetReachability == NetworkReachability.NotReachable) return false; else return true; } }

    public static string uID;
    /// <summary>
    /// When true, every method skips phpPrefs and works on PlayerPrefs alone.
    /// </summary>
    public static bool isLOCALONLY = false;
    public static bool isInSync = false;

    void Awake()
    {
        LOGGER.log("started CLOUPREFS, isLOCALONLY is " + isLOCALONLY + " and shouldUPDATE is " + shouldUpdate);
        Debug.Log("started CLOUPREFS, isLOCALONLY is " + isLOCALONLY + " and shouldUPDATE is " + shouldUpdate);
        if (shouldUpdate && !isLOCALONLY)
        {
            LOGGER.log("calling PHPprefs for uid: " + uID);
            Debug.Log("calling PHPprefs for uid: " + uID);
            phpPrefs.updated = phpPrefsUpdated;
            // uID must already hold a numeric string, because uint.Parse throws on null or
            // non-digit input. phpPrefsUpdated runs when phpPrefs invokes the updated callback
            // assigned above.
            phpPrefs.istance.RetrieveData(uint.Parse(uID));
        }
    }

    void phpPrefsUpdated()
    {
        isInSync = true;
        Debug.Log(" >>>>>> phpprefs updated!!");
        CloudPrefs.updated();
    }

    #region GET
    public static string GetString(string key)
    {
        if (phpPrefs.istance == null || isLOCALONLY)
        {
            return PlayerPrefs.GetString(key);
        }

        // The cloud value wins over the local one and is written back to PlayerPrefs, so later
        // local-only reads see it. A key missing from the cloud falls back to PlayerPrefs, then to
        // an empty string.
        if (phpPrefs.ContainsKey(key))
        {
            string value = phpPrefs.Get<string>(key);
            PlayerPrefs.SetString(key, value);
            return value;
        }
        else if (PlayerPrefs.HasKey(key))
        {
            return PlayerPrefs.GetString(key);
        }

        return string.Empty;
    }

    public static int GetInt(string key)
    {
        if (phpPrefs.istance == null || isLOCALONLY)
        {
            return PlayerPrefs.GetInt(key);
        }

        // Follows the same order as GetString, and returns 0 when neither store has the key.
        if (phpPrefs.ContainsKey(key))
        {
            int value = phpPrefs.Get<int>(key);
            PlayerPrefs.SetInt(key, value);
            return value;
        }
        else if (PlayerPrefs.HasKey(key))
        {
            return PlayerPrefs.GetInt(key);
        }

        return 0;
    }
    #endregion

    #region SET
    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);

        if (isLOCALONLY) return;

        SetCloudValue(key, value);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);

        if (isLOCALONLY) return;

        SetCloudValue(key, value);
    }
    #endregion

    public static bool HasKey(string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            return true;
        }
        else if (!isLOCALONLY && phpPrefs.ContainsKey(key))
        {
            return true;
        }

        return false;
    }

    public static void Increment(string key)
    {
        // Changes only the cloud copy. PlayerPrefs keeps its old number until a later GetInt
        // copies the cloud value over it.
        if (isLOCALONLY) return;

        phpPrefs.Increment(key);
    }

    #region [private methods]
    private static void SetCloudValue(string key, object value)
    {
        // Does nothing until phpPrefs.values exists, so writes made before then stay in
        // PlayerPrefs only.
        if (isLOCALONLY || phpPrefs.values == null) return;

        if (phpPrefs.ContainsKey(key))
        {
            phpPrefs.values[key] = value;
        }
        else
        {
            phpPrefs.values.Add(key, value);
        }
    }
    #endregion

    public static int[] decodeUNLOCKED()
    {
        // An empty or absent "unlocked" value gives the same fixed default, where the second entry
        // is 0 and every other entry is -1.
        if (CloudPrefs.HasKey("unlocked") && CloudPrefs.GetString("unlocked") == string.Empty)
        {
            return new int[]{-1,0,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1};
        }
        else if (!CloudPrefs.HasKey("unlocked"))
        {
            return new int[] { -1, 0, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };
        }
        else
        {
            char[] unlocked = CloudPrefs.GetString("unlocked").ToCharArray();
            int[] ret = new int[unlocked.Length];

            for (int i = 0; i < unlocked.Length; i++)
            {
                // 'E' stands for -1, and any other character is parsed as a single digit, so "E02"
                // decodes to {-1, 0, 2}.
                if (unlocked[i] == 'E')
                {
                    ret[i] = -1;
                }
                else
                {
                    ret[i] = int.Parse(unlocked[i].ToString());
                }
            }

            return ret;
        }
    }

    public static void encodeUNLOCKED(int[] unlocked)
    {
        StringBuilder encoded = new StringBuilder();

        for (int i = 0; i < unlocked.Length; i++)
        {
            if (unlocked[i] == -1)
            {
                encoded.Append("E");
            }
            else
            {
                encoded.Append(unlocked[i]);
            }
        }

        // This is the reverse of decodeUNLOCKED: {-1, 0, 2} becomes "E02". Storing it through
        // SetString also sends it to the cloud unless isLOCALONLY is set.
        CloudPrefs.SetString("unlocked", encoded.ToString());
    }

    public static void doSync()
    {
        if (isLOCALONLY) return;

        phpPrefs.doPost();
    }
}
