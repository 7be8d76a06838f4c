/*
 * Sends gameplay events to Google Analytics through a CGoogleAnalytics component added at run
 * time. Initialize must run before any post; AnalyticsManager.Awake calls it. Initialize adds the
 * component, records a start time from TimeManager and reports a session start. PostMessage maps
 * each ePostMessageType to a coroutine by name. Each coroutine first sets the shared player
 * dimensions through i_BaseInfomationSetter, then its own dimension and sometimes a metric, and
 * then sends one event and one app view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// GoogleAnalytics関数をまとめたクラス。ここではどのGA関数を何回押したかというのを表示するように設定してある
/// </summary>
public class GAManager : MonoBehaviour {

    public enum ePostMessageType {
        ePOST_FAIL_STAGE_INFO,
        ePOST_CHARGE_INFO,
        ePOST_ADS_VIEW_COUNT,
        ePOST_ADS_PUSH_COUNT,
        ePOST_STAGE_TRY_COUNT,
        ePOST_SUCCESS_COUNT,
        ePOST_FAIL_COUNT,

        /// <summary>
        /// eMAX has no case in PostMessage, so posting it does nothing.
        /// </summary>
        eMAX,

    }

    /// <summary>
    /// Null until Initialize runs; every post and setter goes through it.
    /// </summary>
    CGoogleAnalytics    ga;
    public bool         Session;
    DateTime            startTime;

/// <summary>めっせーじのボト</summary>
    public const string VIEW_NAME = "JongJong";

    public void Initialize () {

        ga = gameObject.AddComponent<CGoogleAnalytics>();

        startTime   = TimeManager.GetInstance().m_Time;
        Session     = true;

        ga.analytics.TrackSession( Session );
    }

    /// <summary>
    /// StartCoroutine(string, object) looks the coroutine up by name at run time, so each string
    /// here must match a method name exactly. text defaults to empty and becomes the coroutine's
    /// single argument.
    /// </summary>
    public void PostMessage( ePostMessageType ePostType, string text = "" ) {
        switch ( ePostType ) {
            case ePostMessageType.ePOST_FAIL_STAGE_INFO:
                StartCoroutine( "FailSituPost", text );
                break;

            case ePostMessageType.ePOST_CHARGE_INFO:
                StartCoroutine( "ChargeInfoPost", text );
                break;

            case ePostMessageType.ePOST_ADS_VIEW_COUNT:
                StartCoroutine( "AdsViewPost", text );
                break;

            case ePostMessageType.ePOST_ADS_PUSH_COUNT:
                StartCoroutine( "AdsPushPost", text );
                break;

            case ePostMessageType.ePOST_STAGE_TRY_COUNT:
                StartCoroutine( "TryStagePost", text );
                break;

            case ePostMessageType.ePOST_SUCCESS_COUNT:
                StartCoroutine( "SuccessStagePost", text );
                break;

            case ePostMessageType.ePOST_FAIL_COUNT:
                StartCoroutine( "FailStagePost", text );
                break;
        }
    }

    /// <summary>
    /// Sets the dimensions shared by every post: unique ID, the current local time as a
    /// culture-formatted string, the play start date, and "Stage" plus the highest cleared stage
    /// index. For example, stage flags [true, true, false] give "Stage1".
    /// </summary>
    void i_BaseInfomationSetter () {
        // SetCustomDimensionだけ後に独自のやつ
        SetCustomDimension( Consts.eCustomDimension.eUniqueID, Global.GetInstance().UniqueID );
        SetCustomDimension( Consts.eCustomDimension.eTime, System.DateTime.Now.ToString() );
        SetCustomDimension( Consts.eCustomDimension.ePlayStartDate, Global.GetInstance().m_PlayStartDate.ToString() );
        SetCustomDimension( Consts.eCustomDimension.eMostClearStage, "Stage" + Global.GetInstance().GetMostClearStageNumber().ToString() );
    }

    #region 関数　

    /// <summary>
    /// Sends the text as the charge-info dimension, with no metric.
    /// </summary>
    IEnumerator ChargeInfoPost ( string text ) {
        i_BaseInfomationSetter();

        SetCustomDimension( Consts.eCustomDimension.eCHARGE_INFO, text );

        // Every coroutine sends these same fixed strings with value 1, so the dimension and metric
        // values set just before are what differ between post types.
        ga.analytics.TrackEvent( "eventCategory", "eventLabel", "eventAction", 1 );
        ga.analytics.TrackAppview( VIEW_NAME );
        // Code before the first yield runs inside StartCoroutine, so the data is sent during the
        // PostMessage call and the coroutine ends one frame later.
        yield return null;
    }

    /// <summary>
    /// Ad text goes into the ad-info dimension, and the ad-view metric is set to 1.
    /// </summary>
    IEnumerator AdsViewPost ( string text ) {
        i_BaseInfomationSetter();

        SetCustomDimension( Consts.eCustomDimension.eADSInfo, text );
        SetCustomMetric( Consts.eCustomMetric.eAdsViewNum, 1 );

        ga.analytics.TrackEvent( "eventCategory", "eventLabel", "eventAction", 1 );
        ga.analytics.TrackAppview( VIEW_NAME );
        yield return null;
    }

    /// <summary>
    /// Uses the same ad-info dimension as AdsViewPost but sets the ad-push metric instead.
    /// </summary>
    IEnumerator AdsPushPost ( string text ) {
        i_BaseInfomationSetter( );

        SetCustomDimension( Consts.eCustomDimension.eADSInfo, text );
        SetCustomMetric( Consts.eCustomMetric.eAdsPushNum, 1 );

        ga.analytics.TrackEvent( "eventCategory", "eventLabel", "eventAction", 1 );
        ga.analytics.TrackAppview( VIEW_NAME );
        yield return null;
    }
       
    /// <summary>
    /// Puts the text into the free-text information dimension, with no metric.
    /// </summary>
    IEnumerator FailSituPost ( string text ) {
        i_BaseInfomationSetter( );

        SetCustomDimension( Consts.eCustomDimension.eInfomationText, text );

        ga.analytics.TrackEvent( "eventCategory", "eventLabel", "eventAction", 1 );
        ga.analytics.TrackAppview( VIEW_NAME );
        yield return null;
    }



    /// <summary>
    /// The stage name goes into the stage dimension, and the try metric is set to 1.
    /// </summary>
    IEnumerator TryStagePost ( string text ) {
        i_BaseInfomationSetter( );

        SetCustomDimension( Consts.eCustomDimension.eStageName, text );
        SetCustomMetric( Consts.eCustomMetric.eTryNum, 1 );

        ga.analytics.TrackEvent( "eventCategory", "eventLabel", "eventAction", 1 );
        ga.analytics.TrackAppview( VIEW_NAME );
        yield return null;
    }

    /// <summary>
    /// Same stage dimension as TryStagePost, with the success metric.
    /// </summary>
    IEnumerator SuccessStagePost ( string text ) {
        i_BaseInfomationSetter( );

        SetCustomDimension( Consts.eCustomDimension.eStageName, text );
        SetCustomMetric( Consts.eCustomMetric.eSuccessNum, 1 );

        ga.analytics.TrackEvent( "eventCategory", "eventLabel", "eventAction", 1 );
        ga.analytics.TrackAppview( VIEW_NAME );
        yield return null;
    }

    /// <summary>
    /// Same stage dimension as TryStagePost, with the fail metric.
    /// </summary>
    IEnumerator FailStagePost ( string text ) {
        i_BaseInfomationSetter( );

        SetCustomDimension( Consts.eCustomDimension.eStageName, text );
        SetCustomMetric( Consts.eCustomMetric.eFailNum, 1 );

        ga.analytics.TrackEvent( "eventCategory", "eventLabel", "eventAction", 1 );
        ga.analytics.TrackAppview( VIEW_NAME );
        yield return null;
    }
    #endregion

    #region カスタムディメンション

    /// <summary>カスタムディメンションを、リストでいうとこの末尾に追加する</summary>
    public void SetCustomDimension( Consts.eCustomDimension dimension, string value ) {
        // The enum's numeric value is the only index the library receives, so reordering
        // Consts.eCustomDimension changes which slot each value goes to.
        ga.analytics.SetCustomDimension( (int)dimension, value );
    }

    public void SetCustomMetric( Consts.eCustomMetric metric, int addValue ) {
        // The value is passed through unchanged; every caller in this class passes 1.
        ga.analytics.SetCustomMetric( (int)metric, addValue );
    }

    #endregion

}
