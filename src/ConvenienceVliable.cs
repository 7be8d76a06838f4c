/*
 * Tracks a run of failed attempts on one stage and posts a summary of the run to analytics, and
 * also builds background music names. StartFailSituation opens or extends a run. PlusAddTime and
 * PlusResetCountAndSendCheck change the run only while it is open. i_SendFailInfomation formats
 * the run into one message, posts it and resets the counters. A run is flushed when play moves to
 * another stage or the application quits.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConvenienceVliable : MonoBehaviour {

	private bool m_isFailSituAnalytics = false;
	private int m_FailCount = 0;
	private int m_AddTime = 0;
	private int m_ResetCount = 0;
	private int m_StageNumber = 0;
	private int m_DefaultLimitTime = 0;
	private List<int> m_RestPaiNumList = new List<int>();
	
	private int m_TITLE_BGM_NAME = 10;
	private int m_MAPSELECT_BGM_NAME = 15;
	private int m_PLAYSTART_BGM_NAME = 15;
	private int m_PLAYING_BGM_NAME = 14;
	private int m_RESULT_BGM_NAME = 15;
	private int m_CONTINUE_BGM_NAME = 15;
	
	
	/// <summary>
	/// インスタンスの取得関数
	/// </summary>
	/// <returns>ConvenienceVliableクラスのインスタンス</returns>
	public static ConvenienceVliable GetInstance()
	{
		// On first use, creates a new GameObject that carries this component and keeps it in a
		// static field.
		if (s_Instance == null) {
			s_Instance = (new GameObject("ConvenienceVliable")).AddComponent<ConvenienceVliable>();
		}
		return s_Instance;
	}
	// Unity イベント: アプリケーションが終了する直前に呼び出される
	void OnApplicationQuit()
	{
		// Flushes an open run with clear time 0, which the message shows as "N".
		i_SendFailInfomation("アプリケーションの終了",0);
	}
	
	/// <summary>
	/// Failing stage 2 twice and then stage 3 gives: the first call opens a run for stage 2 with
	/// count 1, the second raises the count to 2 and keeps both remaining-tile counts, and the
	/// third posts the stage 2 summary and opens a new run for stage 3 with count 1.
	/// </summary>
	public void StartFailSituation(int StageNumber,int defaultLimitTime,int RestPaiNum)
	{
		if(!m_isFailSituAnalytics)
		{
			m_isFailSituAnalytics = true;
			m_StageNumber = StageNumber;
			m_DefaultLimitTime = defaultLimitTime;
			++m_FailCount;
			m_RestPaiNumList.Add (RestPaiNum);
		}
		else {
			if(m_StageNumber != StageNumber)
			{
				// The send resets every counter, so the assignments below start a fresh run for
				// the new stage.
				i_SendFailInfomation("他のステージへ移った",0);
				m_isFailSituAnalytics = true;
				m_StageNumber = StageNumber;
				m_DefaultLimitTime = defaultLimitTime;
				++m_FailCount;
				m_RestPaiNumList.Add (RestPaiNum);
			}
			else
			{
				m_RestPaiNumList.Add (RestPaiNum);
				++m_FailCount;
			}
		}
	}
	public void  i_SendFailInfomation(string exitinfo,int cleartime = 0)
	{
		if(m_isFailSituAnalytics)
		{
			string restPaisInfo = string.Empty;
			for(int i = 0; i < m_RestPaiNumList.Count;++i)
			{
				// Each count is followed by an underscore, so [12,8] becomes "12_8_".
				restPaisInfo += m_RestPaiNumList[i].ToString ()+"_";
			}
			string clearOrNotClear = string.Empty;
			// The limit shown is the default limit plus added time, for example 60 and 30 give
			// "/90". A clear time of 0 or less prints "N" instead of a time.
			if(cleartime > 0)
			{
				clearOrNotClear = "クリア時間" + cleartime.ToString () + "/" + (m_DefaultLimitTime + m_AddTime).ToString () + "秒," ;
			}
			else
			{
				clearOrNotClear = "クリア時間 N/" + (m_DefaultLimitTime + m_AddTime).ToString () + "秒," ;
			}
			// Stage numbers are printed 1-based and padded to three digits, so index 4 becomes
			// "005". Heart and coin counts are read from Global at the time of sending.
			string setMessage = "Stage " +  (m_StageNumber+1).ToString ("000") + ",失敗回数 " + m_FailCount.ToString () + "," + clearOrNotClear + "やり直し回数 " + m_ResetCount.ToString () + ",合計追加時間 " + m_AddTime.ToString () + ",失敗時の牌の残り数 " + restPaisInfo + ",ハート " + Global.GetInstance ().m_HeartNum.ToString () + ",点棒 " + Global.GetInstance ().m_CoinNum.ToString () + ",結果 " + exitinfo ;
			AnalyticsManager.GetInstance ().m_GAManager.PostMessage (GAManager.ePostMessageType.ePOST_FAIL_STAGE_INFO,setMessage);
			//初期化!!
			m_isFailSituAnalytics = false;
			m_FailCount = 0;
			m_AddTime = 0;
			m_ResetCount = 0;
			// m_DefaultLimitTime is not cleared here, but every new run sets it again before use.
			m_StageNumber = 0;
			m_RestPaiNumList.Clear();
		}
	}
	public void  PlusAddTime(int addNum)
	{
		// Added time counts only while a run is open.
		if(m_isFailSituAnalytics)
		{
			m_AddTime += addNum;
		}
	}
	public void PlusResetCountAndSendCheck(int playPlanStageNum)
	{
		if(m_isFailSituAnalytics)
		{
			// A retry of the same stage counts as a reset. Moving to another stage flushes the run
			// with a message naming that stage 1-based, and it does not open a new run.
			if(playPlanStageNum == m_StageNumber)
			{
				++m_ResetCount;
			}
			else 
			{
				i_SendFailInfomation("Stage"+ (playPlanStageNum+1).ToString () + "へ移った",0);
			}
		}
	}
	
	//ここから、BGM
	public string GetTitleBgmName()
	{
		// Each name adds 1 to the stored index, so 10 gives "BGM11". Map select, play start,
		// result and continue all share 15, giving "BGM16".
		return "BGM" + (this.m_TITLE_BGM_NAME+1).ToString ();
	}
	public string GetMapSelectBgmName()
	{
		return "BGM" + (this.m_MAPSELECT_BGM_NAME+1).ToString ();
	}
	public string GetPlayStartBgmName()
	{
		return "BGM" + (this.m_PLAYSTART_BGM_NAME+1).ToString ();
	}
	public string GetPlayingBgmName()
	{
		return "BGM" + (this.m_PLAYING_BGM_NAME+1).ToString ();
	}
	public string GetResultBgmName()
	{
		return "BGM" + (this.m_RESULT_BGM_NAME+1).ToString ();
	}
	public string GetContinueBgmName()
	{
		return "BGM" + (this.m_CONTINUE_BGM_NAME+1).ToString ();
	}
	// ConvenienceVliableのインスタンス
	private static ConvenienceVliable s_Instance = null;
}
