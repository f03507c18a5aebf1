/*
 * Fetches a fixed web page once at Start through a coroutine and reads the current UTC time from
 * the response's DATE header, giving a clock that does not depend on the device. Until the request
 * finishes and parses, CheckGetTimeSucceed returns false and GetGoogleTime returns the default
 * DateTime, so callers should poll the flag first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GetTimeFromGoogle : MonoBehaviour 
{
    private bool m_bGetTimeSucceed;
    private System.DateTime m_dtTimeFromGoogle;

    void Start()
    {
        m_bGetTimeSucceed = false;
        m_dtTimeFromGoogle = new System.DateTime();

        RequestGoogle();
    }

    public bool CheckGetTimeSucceed()
    {
        if (m_bGetTimeSucceed)
        {
            return true;
        }

        return false;
    }

    public System.DateTime GetGoogleTime()
    {
        if (m_bGetTimeSucceed)
        {
            return m_dtTimeFromGoogle;
        }

        // new DateTime() is DateTime.MinValue, the zero-tick value.
        return new System.DateTime();
    }

    void RequestGoogle()
    {
        WWW www = new WWW("https://www.google.com");
        StartCoroutine(WaitForRequest(www));
    }

    IEnumerator WaitForRequest(WWW www)
    {
        // Yielding a WWW suspends the coroutine until the download completes or fails.
        yield return www;

        if (www.error == null)
        {
            foreach (KeyValuePair<string, string> kvp in www.responseHeaders)
            {
                if (kvp.Key == "DATE")
                {
                    // Offsets count back from GMT in the layout dd Mon yyyy hh:mm:ss GMT: seconds
                    // start 3 characters before it, minutes 6, hours 9, year 14, month 18 and day
                    // 21.
                    int gmtIndex = kvp.Value.IndexOf("GMT");
                    string year = kvp.Value.Substring(gmtIndex - 14, 4);
                    string month = kvp.Value.Substring(gmtIndex - 18, 3);
                    string day = kvp.Value.Substring(gmtIndex - 21, 2);
                    string hour = kvp.Value.Substring(gmtIndex - 9, 2);
                    string minute = kvp.Value.Substring(gmtIndex - 6, 2);
                    string second = kvp.Value.Substring(gmtIndex - 3, 2);

                    // The month stays January when the three-letter name matches none in the
                    // table.
                    int monthNum = 1;

                    string[] months = { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };

                    for (int i = 0; i < 12; i++)
                    {
                        if (string.Compare(month, months[i]) == 0)
                        {
                            monthNum = i + 1;
                        }
                    }

                    // The DateTime holds the header's GMT values with unspecified Kind.
                    m_dtTimeFromGoogle = new System.DateTime(int.Parse(year), monthNum, int.Parse(day),
                        int.Parse(hour), int.Parse(minute), int.Parse(second));

                    m_bGetTimeSucceed = true;
                }
            }
        }
        else
        {
            Debug.Log("Request ERROR! : " + www.error);
        }

        www.Dispose();
    }
}
