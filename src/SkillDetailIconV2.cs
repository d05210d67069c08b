/*
 * Holds label and slider references for one skill entry, filled in by the skill detail popups.
 */
using UnityEngine;

public class SkillDetailIconV2 : MonoBehaviour
{
    public UILabel skillNameLabel;
    public UILabel skillExplainLabel;
    public UISlider skillNextLevelBar;
    public UILabel nextSkillLabel;
    public UILabel skillLevelLabel;
    public UILabel skillExpLabel;
    public UILabel nextleveltext;
}
