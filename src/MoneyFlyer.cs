/*
 * Flies FLY_NUM copies of the hidden money sprite from one point to another along a sine arc. Each
 * copy sets off FLY_SPACE counts after the previous one. SetFlyObject removes old copies and
 * starts a run, ExecUpdate advances it each frame, and isEndAction reports when the last copy has
 * landed.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// リザルトのお金演出：m_MoneyBase の複製（"Money" + 番号）が、少しずつずれて from から to へ弧を描いて飛ぶ。
/// 持ち主（MiniGameTotal）が毎フレーム ExecUpdate を呼ぶ
/// </summary>
public class MoneyFlyer : MonoBehaviour
{
	//お金のひな形（見えない）
	[SerializeField] private OTSprite	m_MoneyBase;

	private const int	FLY_NUM = 8;			// 飛ぶ枚数
	private const float	FLY_SPACE = 4.0f;		// 1枚ごとの出発のずれ（62.5で1秒）
	private const float	FLY_TIME = 30.0f;		// 1枚が飛ぶ時間
	private const float	FLY_HEIGHT = 80.0f;		// 弧の高さ

	private List<OTSprite>	m_MoneyList = new List<OTSprite>();
	private Vector2	m_From;
	private Vector2	m_To;
	private float	m_ActionCount;
	private int		m_Sequence;

	private void Awake()
	{
		m_MoneyBase.visible = false;
	}

	public void SetFlyObject( Vector2 from, Vector2 to )
	{
		ClearObject();
		m_From = from;
		m_To = to;
		for( int i = 0; i < FLY_NUM; i++ )
		{
			OTSprite money = GameObject.Instantiate( m_MoneyBase ) as OTSprite;
			money.gameObject.name = "Money" + i.ToString();
			money.transform.parent = this.transform;
			money.worldPosition = from;
			m_MoneyList.Add( money );
		}
		m_ActionCount = 0.0f;
		// m_Sequence is 0 when idle or cleared, 10 while flying and 1000 once finished.
		m_Sequence = 10;
	}

	public void ExecUpdate()
	{
		switch( m_Sequence )
		{
		case 10:
			m_ActionCount += Time.deltaTime * 62.5f;
			for( int i = 0; i < m_MoneyList.Count; i++ )
			{
				// Example: at count 23, copy 2 has per = (23 − 8) / 30 = 0.5. It is halfway along,
				// at the full 80 units above the straight line.
				float per = ( m_ActionCount - FLY_SPACE * i ) / FLY_TIME;
				// 出発前と到着後は見えない
				m_MoneyList[i].visible = ( per > 0.0f && per < 1.0f );
				per = Mathf.Clamp01( per );
				m_MoneyList[i].worldPosition = m_From + ( m_To - m_From ) * per + new Vector2( 0.0f, Mathf.Sin( Mathf.PI * per ) * FLY_HEIGHT );
			}
			// The run ends when the last copy lands, at 4 × 7 + 30 = 58 counts, about 0.93 s.
			if( m_ActionCount >= FLY_SPACE * ( FLY_NUM - 1 ) + FLY_TIME )
			{
				m_Sequence = 1000;
			}
			break;

		case 1000:
			break;
		}
	}

	public bool isEndAction()
	{
		return m_Sequence == 1000;
	}

	public void ClearObject()
	{
		for( int i = 0; i < m_MoneyList.Count; i++ )
		{
			GameObject.DestroyObject( m_MoneyList[i].gameObject );
		}
		m_MoneyList.Clear();
		m_Sequence = 0;
	}
}
