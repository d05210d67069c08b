/// <summary>
/// One scene of a briefing (Resources "BriefingData"): its picture and its lines in order.
/// </summary>
public class BriefingData
{
	public string imgPath;		// 画像
	public string[] serifs;		// セリフ列
}
