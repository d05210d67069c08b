/*
 * Holds Inspector references for a single skill's display widgets.
 */
using UnityEngine;

public class DetailsSkillPanel : MonoBehaviour
{
    public UILabel skillLabel;
    public UILabel nextSkillLabel;
    public UISlider skillNextLevelBar;
    public UILabel skillExplianLabel;
}
