/*
 * Plain data describing one pilot skill cut-in and its targets.
 */
using UnityEngine;

public class PilotCutinObject
{
	public int[] m_targetIDs;
	public string m_pilotName;
	public string m_skillName;
	public string m_explain;
	public int[] m_effects;
	public Texture2D m_pilotTex;
}
