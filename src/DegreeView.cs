/*
 * Shows the player's degree from an upper bar reply, a raw JSON dictionary or a GameUser; each
 * source reduces to an icon id and a display name, which SetDegree applies.
 */
using System;
using System.Collections;
using UnityEngine;
using Evmelio.Api.Common;

/// <summary>
/// 階級表示: the player's degree, its icon "ico_degree(id)" and its name.
/// </summary>
public class DegreeView : MonoBehaviour
{
	public UISprite degreeIcon;		//!<階級アイコン
	public UILabel degreeName;		//!<階級名

	public void SetDataFromJson(UpperBarResponse upBar)
	{
		SetDegree(upBar.degreeIdStr, upBar.degreeDisplayName);
	}

	public void SetDataFromJson(IDictionary jsonData)
	{
		// Convert.ToString accepts a numeric id, and "as string" gives null when the name is not a
		// string.
		SetDegree(Convert.ToString(jsonData["degree_icon_img_id"]), jsonData["degree_display_name"] as string);
	}

	public void UpdateView(GameUser user)
	{
		SetDegree(user.degree_icon_img_id.ToString(), user.degree_display_name);
	}

	private void SetDegree(string iconId, string displayName)
	{
		degreeIcon.spriteName = "ico_degree" + iconId;
		degreeName.text = displayName;
	}
}
