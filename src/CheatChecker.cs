/*
 * Keeps a history of commands in a list on one lazily created instance. Each SetCommnad call
 * appends a command and rescans the whole history for two fixed sequences. A match either grants
 * 100 coins or clears all stages through Global, then empties the history.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CheatChecker : MonoBehaviour {
	public enum eCommand
	{
		ePASSBOOK,
		eSHOP,
	}

	static CheatChecker	s_Instance = null;
	
	List<eCommand>	m_CommandStockList = new List<eCommand>();

	/// <summary>
	/// The first call creates a new GameObject carrying this component, and later calls return that
	/// same instance.
	/// </summary>
	public static CheatChecker GetInstance()
	{	if ( s_Instance == null )
		{	GameObject go = new GameObject( "CheatChecker" );
			s_Instance = go.AddComponent<CheatChecker>();
		}
		return s_Instance;
	}

	public void SetCommnad( eCommand com )
	{	m_CommandStockList.Add(com);
		i_CommnadCheck();
	}

	void i_CommnadCheck()
	{
		if ( m_CommandStockList.Count <= 0 ) return;
		{	eCommand[] checkCom = {eCommand.ePASSBOOK, eCommand.ePASSBOOK, eCommand.ePASSBOOK, eCommand.ePASSBOOK, eCommand.ePASSBOOK,
			eCommand.eSHOP, eCommand.eSHOP,
			eCommand.ePASSBOOK, eCommand.ePASSBOOK, eCommand.eSHOP};
			if ( i_ContainsCommandSequence(checkCom) )
			{	Global.GetInstance().AddCoin( false, 100);
				// Clearing the history stops the same run from matching again on the next command.
				m_CommandStockList.Clear();
			}
		}

		{	eCommand[] checkCom = {eCommand.ePASSBOOK, eCommand.ePASSBOOK, eCommand.ePASSBOOK, eCommand.ePASSBOOK, eCommand.ePASSBOOK,
			eCommand.eSHOP, eCommand.eSHOP, eCommand.eSHOP,
			eCommand.ePASSBOOK, eCommand.ePASSBOOK, eCommand.eSHOP};
			if ( i_ContainsCommandSequence(checkCom) )
			{	Global.GetInstance().CheatAllStageClear();
				Debug.Log( "CheatB" );
				m_CommandStockList.Clear();
			}
		}

	}



	/// <summary>
	/// True when checkCom occurs as an unbroken run anywhere in the history. A run cut off by the
	/// end of the history does not match.
	/// </summary>
	bool i_ContainsCommandSequence( eCommand[] checkCom )
	{
		if ( checkCom.Length <= 0 ) return false;
		Boolean isFound = false;

		for( int i=0; i<m_CommandStockList.Count; i++ )
		{	if ( checkCom[0] == m_CommandStockList[i])
			{	Boolean isMatch = true;	for(int j=1; j<checkCom.Length; j++)
				{	if ( i+j >= m_CommandStockList.Count ){ isMatch = false; break; }
					if ( m_CommandStockList[i+j] != checkCom[j]){ isMatch = false; break; }
				}
				if ( isMatch ){ isFound = true; break; }
			}
		}
		return isFound;
	}

}
