/*
 * Holds the center and under nend banners, records their clicks in flags through handlers
 * subscribed in Start, and shows or hides each banner on request. Showing a banner clears its
 * click flag, so each flag reports a click made since that banner was last shown.
 */
using UnityEngine;
using NendUnityPlugin.AD;
using System;

public class NendBannerObject : MonoBehaviour {

	// Script or Inspectorから各フィールドを操作するための変数
	[SerializeField]
	private NendAdBanner m_Banner;
	[SerializeField]
	private NendAdBanner m_UnderBanner;

	internal bool m_isCenterBannerClicked = false;
	internal bool m_isUnderBannerClicked = false;
	// Use this for initialization
	void Start () {
		// 広告がクリックされた際の処理を登録
		m_Banner.AdClicked += new EventHandler(m_Banner_AdClicked);
		m_UnderBanner.AdClicked += new EventHandler(m_UnderBanner_AdClicked);
	}

	void m_Banner_AdClicked( object sender,EventArgs e )
	{
        m_isCenterBannerClicked = true;
	}

	void m_UnderBanner_AdClicked( object sender, EventArgs e )
	{
		m_isUnderBannerClicked = true;
	}

	public void SetBannerVisible(bool isVis)
	{
		if ( isVis )
		{
			m_isCenterBannerClicked = false;
			m_Banner.Show();
			m_Banner.Resume();
		}
		else
		{
			m_Banner.Hide();
		}
	}

	public void SetUnderBanner(bool isVis)
	{
		if ( isVis )
		{
			m_isUnderBannerClicked = false;
			m_UnderBanner.Show();
			m_UnderBanner.Resume();
		}
		else
		{
			m_UnderBanner.Hide();
		}
	}
}
