/*
 * Hidden button with the same behaviour as DebugDataSaver: the instance whose Awake ran last is
 * returned by GetInstance, or null before that. TouchSecretButton tints while pressed over the
 * button and returns true only on the release frame over it; SetVisible shows or hides it.
 */
using UnityEngine;

/// <summary>
/// 隠しボタン。最初は非表示
/// </summary>
public class DebugDataSaverAlpha : MonoBehaviour
{
	[SerializeField]
	private OTSprite m_SecretButton = null;

	static DebugDataSaverAlpha m_Instance = null;

	public static DebugDataSaverAlpha GetInstance()
	{
		return m_Instance;
	}

	void Awake()
	{
		m_Instance = this;
		SetVisible( false );
	}

	/// <summary>
	/// ボタンの上で離した瞬間だけ true
	/// </summary>
	public bool TouchSecretButton()
	{
		Vector2 mpos = OT.view.mouseWorldPosition;
		if( Utility.JudgementUtility.JudgementPointToSprite( mpos, m_SecretButton ) )
		{
			if( Input.GetMouseButton(0) )
			{
				m_SecretButton.tintColor = Consts.TOUCH_COLOR;
			}
			if( Input.GetMouseButtonUp(0) )
			{
				m_SecretButton.tintColor = Consts.DEFAULT_COLOR;
				return true;
			}
		}
		else
		{
			m_SecretButton.tintColor = Consts.DEFAULT_COLOR;
		}

		return false;
	}

	public void SetVisible( bool isVis )
	{
		m_SecretButton.visible = isVis;
	}
}
