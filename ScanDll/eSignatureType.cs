namespace ScanDll;

//
// 摘要:
//     特征类型
public enum eSignatureType
{
	/// <summary>
	/// Value 0, the default before any match type is set.
	/// </summary>
	None,
	Signature,
	Md5,
	/// <summary>
	/// The names the scan engine reads these types under.
	/// </summary>
	FileSignature = Signature,
	CHECKSUM = Md5
}
