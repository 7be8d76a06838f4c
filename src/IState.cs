namespace sytara
{
	/// <summary>
	/// ステートの共通インターフェース。入る時に Enter、毎フレーム Exec、抜ける時に Exit。
	/// </summary>
	public interface IState
	{
		void Enter();
		void Exec();
		void Exit();
	}
}
