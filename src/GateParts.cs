/*
 * Shows one numbered district gate and, while the global timer is open, its timer readout, a
 * two-frame flash of the gate and a pointing finger sprite. TimesUpdate advances the flash counter
 * by elapsed time, so it has to be called every frame. Touch is polled in the same way to catch a
 * left-button release over the gate. Visibility is driven by the shared Global flags isOpenTimer
 * and m_isGateTouchFlag. Hiding the timer or calling SetDefaultColor puts the gate back on its
 * base frame.
 */
using UnityEngine;

/// <summary>
/// 各街の管理パーツ
/// </summary>
public class GateParts : MonoBehaviour
{
	[SerializeField] private OTSprite				m_Gate			= null;
	[SerializeField] private OTTextSprite			m_GateText		= null;

	[SerializeField] private OTSprite				m_TimerFrame	= null;
	[SerializeField] private OTTextSprite			m_GateTimeText	= null;

	[SerializeField] private OTSprite				m_GateFinger	= null;
	private Vector2									m_BaseFingerDistanse;
	private float									m_AnimatinCounter;
	
	private int										m_GateID;
	
	private const int								GATE_FRAME_INDEX			= 6;
	/// <summary>
	/// Length of one flash cycle in counter units: the first half shows frame 6 and the second half
	/// shows frame 7.
	/// </summary>
	private const float								FLASH_RATE					= 60.0f;
	private const int								BASE_FINGER_FRAMEINDEX		= 12;

	void Awake()
	{
		m_GateFinger.visible = false;
		
		m_TimerFrame.visible = false;
		SetTimesTextUpdate (false);
		
		// Captures the finger's offset from the gate as laid out in the scene.
		m_BaseFingerDistanse = m_Gate.worldPosition - m_GateFinger.worldPosition;
	}
	
	/// <summary>
	/// 街のIDの設定
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void SetGateID( int id )
	{
		m_GateID = id;
		// IDs are zero-based, but the label shows them one-based, so id 0 reads "1番街".
		m_GateText.text = ( id + 1 ).ToString () + "番街";
		m_GateText.ForceUpdate ();
	}

	/// <summary>
	/// 街のテキスト更新(実質タイマー情報)
	/// </summary>
	public void TimesUpdate()
	{
		if ( Global.GetInstance().isOpenTimer )
		{
			SetTimesTextUpdate ( true );
			
			m_GateTimeText.text = Global.GetInstance().GetStageTimerText();
			m_GateTimeText.ForceUpdate ();
			
			m_TimerFrame.visible = true;
			m_GateFinger.visible = true;
			
			// The counter gains 62.5 units per second and wraps at 60, so one cycle lasts 0.96 s.
			// At counter 45, 45 / 30 = 1, which selects frame 7.
			m_AnimatinCounter += Time.deltaTime * 62.5f;
			m_AnimatinCounter %= FLASH_RATE;	
			m_Gate.frameIndex = GATE_FRAME_INDEX + (int)( m_AnimatinCounter / ( FLASH_RATE / 2.0f ) );
			
			float s = 20.0f;
			// t stays 0 up to counter 20, then ramps to 1 at 60. dis therefore goes from 0 to -40
			// at counter 40 and back to 0.
			float t = Mathf.Clamp ( (m_AnimatinCounter - s) / (FLASH_RATE - s), 0.0f, 1.0f );
			float dis = Mathf.Cos ( ( 180.0f * t + 90.0f ) * Mathf.Deg2Rad ) * 40.0f;
			
			// Frame 13 is used only while dis is near zero, which is for counter values up to 20
			// and just before the wrap.
			if ( Mathf.Abs ( dis ) <= 0.1f )
			{
				m_GateFinger.frameIndex = BASE_FINGER_FRAMEINDEX + 1;
			}
			else
			{
				m_GateFinger.frameIndex = BASE_FINGER_FRAMEINDEX;
			}
			
			m_GateFinger.alpha = 1.0f;
			
			// This flag overrides the visibility set above.
			if ( ! Global.GetInstance().m_isGateTouchFlag )
			{
				m_GateFinger.visible = false;
				m_GateFinger.alpha = 0.0f;
			}
			
			m_GateFinger.ForceUpdate ();
		}
		else
		{
			m_GateFinger.visible = false;
			m_GateFinger.alpha = 0.0f;
			
			SetTimesTextUpdate ( false );
			m_GateTimeText.ForceUpdate ();
			m_Gate.frameIndex = GATE_FRAME_INDEX;
		}
	}
	
	/// <summary>
	/// タイマー用テキストの表示更新
	/// </summary>
	/// <param name="isVis">If set to <c>true</c> is vis.</param>
	public void SetTimesTextUpdate( bool isVis )
	{
		m_TimerFrame.visible = isVis;
		m_GateTimeText.visible = isVis;
		
		m_TimerFrame.ForceUpdate ();
		m_GateTimeText.ForceUpdate ();

		// Hiding the timer also stops the flash on the base frame.
		if ( ! isVis )
		{
			m_Gate.frameIndex = GATE_FRAME_INDEX;
		}
	}
	
	/// <summary>
	/// 街のIDを取得
	/// </summary>
	/// <returns>The gate ID.</returns>
	public int GetGateID()
	{
		return ( m_GateID );
	}
	
	/// <summary>
	/// 街の座標設定
	/// </summary>
	/// <param name="pos">Position.</param>
	public void SetPosition( Vector2 pos )
	{
		m_Gate.worldPosition = pos;
	}
	
	public void SetPosition( float x, float y )
	{
		SetPosition ( new Vector2 ( x, y ) );
	}
	
	public Vector2 GetPosition()
	{
		return ( m_Gate.worldPosition );
	}
	
	/// <summary>
	/// デフォルト色設定
	/// </summary>
	public void SetDefaultColor()
	{
		m_Gate.tintColor = Consts.DEFAULT_COLOR;
		m_Gate.frameIndex = GATE_FRAME_INDEX;
		
		m_GateFinger.visible = false;
		m_GateFinger.alpha = 0.0f;
	}
	
	#region Touch

	/// <summary>
	/// Touch this instance.
	/// </summary>
	public bool Touch()
	{
		Vector2 pos = OT.view.mouseWorldPosition;
		
		if ( Utility.JudgementUtility.JudgementPointToSprite ( pos, m_Gate ) )
		{
			if ( Input.GetMouseButton ( 0 ) )
			{
				m_Gate.tintColor = Consts.TOUCH_COLOR;
			}

			// Returns true only on the frame the button is released over the gate.
			if ( Input.GetMouseButtonUp ( 0 ) )
			{
				m_Gate.tintColor = Consts.DEFAULT_COLOR;
				return ( true );
			}
			
		}
		else
		{
			m_Gate.tintColor = Consts.DEFAULT_COLOR;
		}
		
		return ( false );
	}

	#endregion
}
