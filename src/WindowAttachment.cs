/*
 * Scales a window between 1% of its recorded size and the full size over 10 frame counts (0.16 s),
 * in either direction, keeping z as recorded. Both directions share one counter that resets when
 * an animation finishes, so each open or close starts from zero.
 */
using UnityEngine;

/// <summary>
/// ウィンドウの開閉演出。Awake で BaseSizeSet → WindowMinimumSizeSet してから、
/// WindowAugMent / WindowContract を終わるまで毎フレーム呼ぶ。
/// </summary>
public class WindowAttachment : MonoBehaviour
{
	private const float WINDOW_ACTION_COUNT = 10.0f;	// 開閉にかけるカウント（62.5で1秒）
	private const float WINDOW_MINIMUM_RATE = 0.01f;	// 最小サイズの倍率

	private Vector3	m_BaseSize;				// ウィンドウ本来の大きさ
	private float	m_WindowActionCount = 0.0f;

	// ベースのタテヨコを記録
	protected void BaseSizeSet()
	{
		// If this step is skipped, m_BaseSize stays zero and every later scale is zero on x and y.
		m_BaseSize = this.transform.localScale;
	}

	// 最小サイズにする
	protected void WindowMinimumSizeSet()
	{
		i_SetSizeRate( WINDOW_MINIMUM_RATE );
		m_WindowActionCount = 0.0f;
	}

	/// <summary>
	/// 最小サイズからベースまで広げる。広がりきったら true
	/// </summary>
	public bool WindowAugMent()
	{
		m_WindowActionCount += Time.deltaTime * 62.5f;
		if( m_WindowActionCount >= WINDOW_ACTION_COUNT )
		{
			this.transform.localScale = m_BaseSize;
			// 次の演出は最初から
			m_WindowActionCount = 0.0f;
			return true;
		}
		float per = m_WindowActionCount / WINDOW_ACTION_COUNT;
		// Example: at count 5, per is 0.5 and the rate is 0.01 + 0.99 × 0.5 = 0.505.
		i_SetSizeRate( WINDOW_MINIMUM_RATE + ( 1.0f - WINDOW_MINIMUM_RATE ) * per );
		return false;
	}

	/// <summary>
	/// ベースから最小サイズまで縮める。縮みきったら true
	/// </summary>
	public bool WindowContract()
	{
		m_WindowActionCount += Time.deltaTime * 62.5f;
		if( m_WindowActionCount >= WINDOW_ACTION_COUNT )
		{
			i_SetSizeRate( WINDOW_MINIMUM_RATE );
			// 次の演出は最初から
			m_WindowActionCount = 0.0f;
			return true;
		}
		// This mirrors WindowAugMent: count 5 also gives 0.505, and count 0 gives the full size.
		float per = 1.0f - m_WindowActionCount / WINDOW_ACTION_COUNT;
		i_SetSizeRate( WINDOW_MINIMUM_RATE + ( 1.0f - WINDOW_MINIMUM_RATE ) * per );
		return false;
	}

	private void i_SetSizeRate( float rate )
	{
		this.transform.localScale = new Vector3( m_BaseSize.x * rate, m_BaseSize.y * rate, m_BaseSize.z );
	}
}
