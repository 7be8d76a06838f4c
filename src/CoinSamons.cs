/*
 * Spawns a burst of coins that fly to the player's coin icon, then removes them. SetInitialize
 * clones the template coin once per coin and then destroys the template. Update waits until every
 * coin reports arrival, destroys them all and marks itself finished for isEndAction.
 */
using UnityEngine;
using System.Collections.Generic;

public class CoinSamons : MonoBehaviour
{

	[SerializeField]
	private CoinObj	m_CoinBase;


	private int	m_Sequence;
	private List<CoinObj>	m_CoinsList = new List<CoinObj>();


	void Update()
	{
		switch( m_Sequence )
		{
		case 00:
			break;

		case 10:

			// With zero coins the list is empty, so this step finishes on its first frame.
			bool isend = true;

			for(int i = 0; i < m_CoinsList.Count; i++)
			{
				if( !m_CoinsList[i].EndAction())
				{
					isend = false;
					break;
				}
			}

			if(isend == true)
			{
				m_Sequence = 900;
			}

			break;

		case 900:

			ListObjectAllDelete();
			m_Sequence = 1000;

			break;

		case 1000:
			break;
		}
	}


	public void SetInitialize( int getcoinNum, Vector2 GetPoint )
	{
		OTSprite	TargetCoinMark = PlayerUI.GetInstanse().GetCoinSprite();
		for(int i = 0; i < getcoinNum; i++)
		{
			CoinObj	tCoinobj = GameObject.Instantiate( m_CoinBase ) as CoinObj;
			// Coin i of getcoinNum takes its burst angle and its stagger delay from i.
			tCoinobj.SetInitializeCoinThrow( TargetCoinMark, GetPoint, 0.1f * i , getcoinNum, i );

			m_CoinsList.Add( tCoinobj );
		}

		GameObject.DestroyObject( m_CoinBase.gameObject );

		m_Sequence = 10;
	}

	public void ListObjectAllDelete()
	{
		for(int i = 0; i < m_CoinsList.Count; i++)
		{
			GameObject.DestroyObject( m_CoinsList[i].gameObject );
		}

		m_CoinsList.Clear();
	}

	/// <summary>
	/// アクション終了かを返す
	/// </summary>
	/// <returns></returns>
	public bool isEndAction()
	{
		return (m_Sequence == 1000);
	}

}
