using System.IO;

namespace CommonTypes
{
	/// <summary>
	/// バイナリで保存するもの（CommonUtil.Save が使う）。読めなかった時は FirstGameInit してから書き直す
	/// </summary>
	public interface IBinarySaveAble
	{
		void WriteBinary( BinaryWriter bw );
		void ReadBinary( BinaryReader br, FileHeader header );
		void FirstGameInit();
	}

	/// <summary>
	/// XMLで保存するもの（CommonUtil.Save が使う）
	/// </summary>
	public interface ISaveAble
	{
		void FirstGameInit();
	}
}
