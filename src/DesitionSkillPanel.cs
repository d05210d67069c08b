/*
 * Holds one skill row's label and detail button for the status windows.
 */
using UnityEngine;

public class DesitionSkillPanel : MonoBehaviour
{
    public UILabel skillLabel;
    public UIButton skillDetail;
}
