/// <summary>
/// 普通のクラス用シングルトン。instance を最初に触った時に new T() で作る。
/// </summary>
public class Singleton<T> where T : class, new()
{
	private static T s_Instance;

	public static T instance
	{
		get
		{
			if( s_Instance == null )
			{
				s_Instance = new T();
			}
			return s_Instance;
		}
	}
}
