/*
 * Animates one coin sprite. After SetInitializeCoinThrow, the coin bursts outward from a base
 * point to a spot on a circle, waits for a delay set by its index, then flies straight to a target
 * sprite and hides itself. Timing counters advance by Time.deltaTime * 62.5 each frame, so
 * ROTATION_TIME * 60 = 30 units take 0.48 seconds. EndAction reports arrival, which CoinSamons
 * polls for every coin.
 */
using UnityEngine;

public class CoinObj : MonoBehaviour
{
	[SerializeField]
	private OTSprite	m_Sprite;

	private Vector2		worldPosition	{ get { return m_Sprite.worldPosition; } set { m_Sprite.worldPosition = value;} }

	private int		m_Sequense;


	private const float	MAX_RADIUS		= 200f;
	private const float	ROTATION_TIME	= 0.5f;
	private const float	STRAIGHT_SPEED	= 16f;

	private OTSprite	TargetSprite;
	private Vector2	BasePosition;

	private int	m_CreatMax;
	private int	m_CreatIndex;
	private float	m_ActionCount;

	private float	m_delaytime;


	void Update()
	{
		switch( m_Sequense)
		{

		case 00:

			break;


		case 10:

			m_delaytime -= Time.deltaTime * 62.5f;
			if(m_delaytime <= 0f)
			{
				m_Sprite.visible = true;
				m_Sequense = 15;
			}

			break;
		case 15:

			m_ActionCount += ( Time.deltaTime * 62.5f );

			float tcos = (90f * 4.5f);

			if( m_ActionCount >= (ROTATION_TIME*60f))
			{
				float rate = 1f;
				m_Sprite.worldPosition = new Vector2( BasePosition.x + Mathf.Cos( (Mathf.PI/180) * tcos * rate ) * ( MAX_RADIUS * rate )
												, BasePosition.y + Mathf.Sin( (Mathf.PI/180) * tcos * rate ) * ( MAX_RADIUS * rate ) );

				m_ActionCount = 0;
				m_Sequense = 100;
			}
			else
			{
				float rate = m_ActionCount/(ROTATION_TIME*60f);
				m_Sprite.worldPosition = new Vector2( BasePosition.x + Mathf.Cos( (Mathf.PI/180) * tcos * rate ) * ( MAX_RADIUS * rate )
												, BasePosition.y + Mathf.Sin( (Mathf.PI/180) * tcos * rate ) * ( MAX_RADIUS * rate ) );

			}


			break;



		case 100:

			// The coin moves 16 units per frame regardless of frame time. Once it is within 16.8
			// it snaps onto the target, hides and stops at step 1000.
			m_Sprite.worldPosition = Vector2.MoveTowards( m_Sprite.worldPosition, TargetSprite.worldPosition, STRAIGHT_SPEED );
			float	dist = Vector2.Distance( m_Sprite.worldPosition, TargetSprite.worldPosition );

			if(Mathf.Abs(dist) <= STRAIGHT_SPEED*1.05f)
			{
				m_Sprite.worldPosition = TargetSprite.worldPosition;
				m_Sprite.visible = false;
				m_Sequense = 1000;
			}


			break;

		case 1000:
			break;


		//全体
		case 2000:
			// Each coin gets its own angle, 90° plus its share of a full turn, while the radius
			// grows from 0 to MAX_RADIUS. Example: with 4 coins, index 1 lands 200 units left of
			// the base, at 180°.
			m_ActionCount += ( Time.deltaTime * 62.5f );

			float tsin = (360f);	//回り
			float tsin2 = 90f;		//開始角度

			if( m_ActionCount >= (ROTATION_TIME*60f))
			{
				float rate = 1f;

				float rate2 = (float)m_CreatIndex/ (float)m_CreatMax;

				m_Sprite.worldPosition = new Vector2( BasePosition.x + Mathf.Cos( (Mathf.PI/180) * (tsin * rate2 + tsin2) * rate ) * ( MAX_RADIUS * rate )
												, BasePosition.y + Mathf.Sin( (Mathf.PI/180) * (tsin * rate2 + tsin2) * rate ) * ( MAX_RADIUS * rate ) );

				m_ActionCount = 0;
				// Staggers departure by 6 counter units per index, about 0.1 second each.
				m_delaytime= ( 0.1f * m_CreatIndex )*60f;
				m_Sequense = 2010;
			}
			else
			{
				float rate = m_ActionCount/(ROTATION_TIME*60f);

				float rate2 = (float)m_CreatIndex/ (float)m_CreatMax;

				m_Sprite.worldPosition = new Vector2( BasePosition.x + Mathf.Cos( (Mathf.PI/180) * (tsin * rate2 + tsin2) ) * ( MAX_RADIUS * rate )
												, BasePosition.y + Mathf.Sin( (Mathf.PI/180) * (tsin * rate2 + tsin2) ) * ( MAX_RADIUS * rate ) );

			}


			break;

		case 2010:
			m_delaytime -= Time.deltaTime * 62.5f;
			if(m_delaytime <= 0f)
			{
				m_Sequense = 100;
			}

			break;


		//全体 遅延あり
		case 2900:

			m_delaytime -= Time.deltaTime * 62.5f;
			if(m_delaytime <= 0f)
			{
				m_Sprite.visible = true;
				m_Sequense = 3000;
			}

			break;



		case 3000:
			m_ActionCount += ( Time.deltaTime * 62.5f );

			tcos = (90f * 4.5f);
			tsin = 360f / m_CreatMax * m_CreatIndex;

			if( m_ActionCount >= (ROTATION_TIME*60f))
			{
				float rate = 1f;
				m_Sprite.worldPosition = new Vector2( BasePosition.x + Mathf.Cos( (Mathf.PI/180) * (tcos * rate + tsin) ) * ( MAX_RADIUS * rate )
												, BasePosition.y + Mathf.Sin( (Mathf.PI/180) * (tcos * rate + tsin) ) * ( MAX_RADIUS * rate ) );

				m_ActionCount = 0;
				m_Sequense = 100;
			}
			else
			{
				float rate = m_ActionCount/(ROTATION_TIME*60f);
				m_Sprite.worldPosition = new Vector2( BasePosition.x + Mathf.Cos( (Mathf.PI/180) * (tcos * rate + tsin) ) * ( MAX_RADIUS * rate )
												, BasePosition.y + Mathf.Sin( (Mathf.PI/180) * (tcos * rate + tsin) ) * ( MAX_RADIUS * rate ) );

			}


			break;
		}
	}



	/// <summary>
	/// Places the coin at basePos, aims it at m_Target and leaves it visible in step 2000, the
	/// outward burst. creatMax must be above 0, since index / creatMax sets the angle.
	/// </summary>
	public void SetInitializeCoinThrow( OTSprite m_Target, Vector2 basePos, float delaysecond, int creatMax, int index )
	{
		m_Sprite.worldPosition = basePos;

		BasePosition	= basePos;
		TargetSprite = m_Target;

		m_delaytime = delaysecond*60f;
		m_Sprite.visible = false;

		m_CreatMax = creatMax;
		m_CreatIndex = index;

		m_Sequense = 10;

		m_Sprite.visible = true;
		m_Sequense = 2000;
	}

	public bool EndAction()
	{
		return m_Sequense == 1000;
	}



}
