/*
 * Uses the NCMB backend to learn the server clock and an expiry date for this app version. Start
 * requests both. Saving a new EVENT object yields its server creation time, and the offset from
 * the local clock is kept in static fields; an ApplicationLimit query fills m_Limit. Pausing or
 * quitting requests the server time again. Callers read the offset through the static getters and
 * check isEndUpdateLimitGet before relying on m_Limit.
 */
using UnityEngine;
using System.Collections.Generic;
using NCMB;
using System;
using System.Security.Cryptography;

public class MyMobileBackEnd : MonoBehaviour
{
	public System.DateTime m_Limit;
	string m_GUIDebugerText = string.Empty;

	static System.TimeSpan m_TimeLag;
	static System.DateTime StartDefaultServerTime;
	void Awake()
	{
		// Year 2000 marks the limit as not yet fetched, and isEndUpdateLimitGet checks only the
		// year.
		m_Limit = new System.DateTime(2000, 1, 1);
	}
	void Start()
	{
		AppicationLimitGet ();
		i_ServerTimeGet ();
	}

	void OnApplicationPause (bool pause)
	{
		if(pause)
		{
			m_GUIDebugerText += "Pause Time Please\n";
			m_isServerTimeGet = false;
			i_ServerTimeGet ();
		}
	}

	void OnApplicationQuit ()
	{
		m_GUIDebugerText += "Quit Time Please\n"; 
		m_isServerTimeGet = false;
		i_ServerTimeGet ();
	}

	static bool m_isServerTimeGet=false;
    
    //起動時にサーバー側の時間をゲット
	static void i_ServerTimeGet ()
	{
		// Stays false until the save callback succeeds and stays false if the request fails.
		m_isServerTimeGet = false;
		NCMBObject score = new NCMBObject("EVENT");
		score.SaveAsync((NCMBException e) => {
            if (e != null) {
                //サーバー接続に失敗 
            } else {
				m_isServerTimeGet = true;
				Debug.Log( score.CreateDate.ToString() );
				StartDefaultServerTime = new System.DateTime( 
					score.CreateDate.Value.Year, 
					score.CreateDate.Value.Month, 
					score.CreateDate.Value.Day, 
					score.CreateDate.Value.Hour,
					score.CreateDate.Value.Minute,
					score.CreateDate.Value.Second ).AddHours(9);
				// Local clock minus server time after the fixed nine-hour shift. For example, a
				// shifted server time of 12:00:00 and a local time of 12:00:05 give +5 seconds.
				// The server time keeps only whole seconds.
				m_TimeLag = System.DateTime.Now-StartDefaultServerTime;
            }
        });
	}


	public static System.TimeSpan GetServerTimelag()
	{
		return m_TimeLag;
	}

	public static bool isServerTimeGet()
	{
		return m_isServerTimeGet;
	}


	void AppicationLimitGet()
	{
		string AppVersion = NativePlugin.GetInstance ().GetVersionName ();
		
		string dataStore = string.Empty;
		
		dataStore = "ApplicationLimit";
		NCMBQuery<NCMBObject> query = new NCMBQuery<NCMBObject>(dataStore);
		
		query.WhereEqualTo ("BundleID",AppVersion);
		
		query.FindAsync((List<NCMBObject> objList ,NCMBException e) => {
			if (e != null) {
				
			} else {
				// If several records match, the last one processed sets m_Limit.
				foreach (NCMBObject ObjData  in objList) 
				{
					int Year = System.Convert.ToInt32(ObjData ["LimitYear"]);
					int Month = System.Convert.ToInt32(ObjData ["LimitMonth"]);
					int Day = System.Convert.ToInt32(ObjData ["LimitDay"]);
					m_Limit = new System.DateTime (Year,Month, Day);
					Debug.Log ("Limit:" + Year + "年" + Month + "月" + Day + "日");
				}
			}
		});
	}

	public bool isEndUpdateLimitGet()
	{
		if (m_Limit.Year == 2000) {
			return false;
		}
		return true;
	}
}
