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
	InValidFile,
	/// <summary>
	/// The names the scan engine reads these results under.
	/// </summary>
	eUnknown = None,
	eScanSuccess = SignatureSuccess,
	INFECTED_AND_CC = SignatureSuccess,
	eSearchInDb = SafeDigitallySigned
}
