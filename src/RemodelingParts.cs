/*
 * UI references for one remodeling-part row; num indexes that row's name and explanation.
 */
using UnityEngine;

/// <summary>
/// 機&霊シート,改修パーツ用
/// </summary>
public class RemodelingParts: MonoBehaviour {
	public UILabel partsLabel;
	public UILabel partsText;
	public UILabel attackText;
	public UILabel defenseText;
    public UILabel costText;
    public UITexture textureIcon;
    public int num;//パーツのカウント
}
