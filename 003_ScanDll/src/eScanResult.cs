namespace ScanDll;

//
// 摘要:
//     扫描结果
public enum eScanResult
{
	/// <summary>
	/// Value 0, so an unset result defaults to None.
	/// </summary>
	None,
	NotPe,
	Protected,
	SafeDigitallySigned,
	SignatureSuccess,
	InValidFile
}
