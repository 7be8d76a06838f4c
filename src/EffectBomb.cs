/*
 * Plays a one-shot sprite animation at a position given by SetPosition, then hides the sprite and
 * reports isEnd.
 */
using UnityEngine;

public class EffectBomb : MonoBehaviour 
{
	[SerializeField] OTSprite  m_Eff = null;

	const int  MAISUU = 6;
	const float ANIM_SPEED = 6.0f;

	private int m_Sequnese = 0;

	float m_AnimCount = 0.0f;


	private void Update()
	{
		switch( m_Sequnese )
		{
		case 0:
				// At 62.5 units per second, each 6-unit step lasts about 0.096 seconds.
				m_AnimCount += Time.deltaTime * 62.5f;
				if( m_AnimCount >= ANIM_SPEED )
				{
					// Keeping the remainder stops leftover time from being lost.
					m_AnimCount %= ANIM_SPEED;
					// The sprite advances until frame 5, and on the following step it is hidden
					// instead.
					if( m_Eff.frameIndex >= 5 )
					{
						m_Eff.visible = false;
						m_Sequnese = 1000;
					}
					else
					{
						m_Eff.frameIndex++;
					}
				}

			break;

		case 1000:

			break;
		}
	}

	public void SetPosition( Vector2 pos )
	{
		m_Eff.worldPosition = pos;
	}

	public bool isEnd()
	{
		return ( m_Sequnese == 1000 );
	}

}
