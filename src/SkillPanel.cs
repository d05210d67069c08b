/*
 * Holds inspector-wired NGUI labels, slider, button and widget for one skill panel, with no
 * behaviour of its own.
 */
using UnityEngine;

/// <summary>
/// スキル表示パネル
/// </summary>
public class SkillPanel : MonoBehaviour
{
	public GameObject skilltextObject;
    
    public UILabel skillLabel;
	
    public GameObject nextleveltextObject;
	
	public UISlider skillNextLevelBar;
    
    public UILabel nextSkillLabel;
    
    public UILabel nextLevelLabel;
    
    public UILabel skillExplainLabel;
    
    public UIButton skillDetail;
    
    public UILabel skillText;
    
    public UIWidget skillWidget;
}
