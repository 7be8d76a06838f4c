/*
 * Shows a countdown that fades out each number, started by StartCountDown and polled with isEnd.
 * Each number is written, faded to transparent over one timed pass, then decremented until it
 * reaches zero.
 */
using UnityEngine;
using Utility;

public class CountDownObject : MonoBehaviour
{
	[SerializeField] private OTTextSprite 	m_Text;

	private int m_Sequense;
	private int	m_NowCount;
	private float	m_ProductionCounter;

	// 最初の挙動
	private void Awake()
	{
	}


	private void Update()
	{
	
		switch( m_Sequense )
		{
		// お待ち
		case 0:
			break;


		case 10:
			m_Text.text = m_NowCount.ToString();
			m_Sequense = 20;
			break;


		case 20:		// 表示してストップ
			// The scale of 62.5 per second makes the 60-unit fade last 0.96 seconds.
			m_ProductionCounter += Time.deltaTime * 62.5f;
			
			// 徐々に薄く
			if( m_ProductionCounter >= 60.0f )
			{
				m_ProductionCounter = 0.0f;
				
				m_Sequense = 30;
			}
			else
			{
				float Nowparcent = m_ProductionCounter / 60.0f;
				
				m_Text.alpha = 1.0f - Nowparcent;
			}
			break;


		case 30:

			// A start value of 3 shows 3, 2 and 1. A start value of 0 or below still shows that
			// value once before ending.
			m_NowCount--;

			if( m_NowCount <= 0 )
			{
				m_Sequense = 100;
			}
			else
			{
				m_Sequense = 10;
			}
			break;


		// 終わる
		case 100:
			break;
		}
	}

	public void StartCountDown( int StartCount )
	{
		m_NowCount = StartCount;
		m_Sequense = 10;
	}


	public bool isEnd()
	{
		return m_Sequense == 100;
	}

}
