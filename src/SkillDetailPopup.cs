/*
 * Holds inspector links to a popup panel and its skill detail script.
 */
using UnityEngine;
using Evmelio.Util;
using Evmelio.Manager;
using FenvaTo.ServerRequest;
public class SkillDetailPopup : MonoBehaviour 
{
	public UIPanel _popup;
	public SkillDetailPopupScript _skillDetailPopupScript;
}
