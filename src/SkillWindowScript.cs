/*
 * Queues pilot skill cut-ins and plays them one after another in a coroutine. Each cut-in shows
 * its pilot name, skill name, text and texture for 1.5 seconds, then fires the effect callback
 * once per target and effect pair, 0.8 seconds apart. OpenWindow plays whatever Init has queued.
 * After the last cut-in the window destroys itself and invokes the completion callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkillWindowScript : MonoBehaviour 
{
	public GameObject m_playerWindowFrame;
	public UILabel m_playerNameLabel;
	public UILabel m_playerSkillNameLabel;
	public UILabel m_playerExplainLabel;
	public UITexture m_playerPilotTex;

	public GameObject m_enemyWindowFrame;
	public UILabel m_enemyNameLabel;
	public UILabel m_enemySkillNameLabel;
	public UILabel m_enemyExplainLabel;
	public UITexture m_enemyPilotTex;

	private List<PilotCutinObject> m_cutinList;
	private System.Action	m_cb;
	private System.Action<int, int>	m_effectCb;

	private int m_forceId;

	void	Awake()
	{
		m_cutinList = new List<PilotCutinObject>();
	}

	void Update () 
	{
	}

	/// <summary>
	/// Appends to the queue instead of replacing it; a null array queues nothing, but the callbacks
	/// are still stored.
	/// </summary>
	public void	Init(int forceID, PilotCutinObject[] cutinArray, System.Action cb, System.Action<int, int> effectCb)
	{
		if(cutinArray != null)
		{
			for (int i = 0; i < cutinArray.Length; i++)
			{
				m_cutinList.Add(cutinArray[i]);
			}
		}
		m_forceId = forceID;
		m_cb = cb;
		m_effectCb = effectCb;
	}
	
	public void	OpenWindow()
	{
		StartCoroutine(WaitCutin());
	}

	IEnumerator WaitCutin()
	{
		List<int>	targetList = new List<int>();

		foreach(PilotCutinObject cutin in m_cutinList)
		{
			m_playerNameLabel.text = cutin.m_pilotName;
			m_playerSkillNameLabel.text = cutin.m_skillName;
			m_playerExplainLabel.text = cutin.m_explain;
			Material newMat = new Material(Shader.Find("Unlit/Transparent Colored"));
			newMat.mainTexture = cutin.m_pilotTex;
			m_playerPilotTex.material = newMat;
			m_playerWindowFrame.SetActive(true);

			for (int i = 0; i < cutin.m_targetIDs.Length; i++)
			{
				targetList.Add(cutin.m_targetIDs[i]);
			}

			yield return new WaitForSeconds(1.5f);
			m_playerWindowFrame.SetActive(false);
			m_enemyWindowFrame.SetActive(false);


			// Targets run in the outer loop, so two targets with three effects give six calls
			// taking 4.8 seconds.
			for (int i = 0; i < cutin.m_targetIDs.Length; i++)
			{
				for (int j = 0; j < cutin.m_effects.Length; j++)
				{
					m_effectCb(cutin.m_targetIDs[i], cutin.m_effects[j]);
					yield return new WaitForSeconds(0.8f);
				}
			}
		}
		CloseWindow();
	}

	void CloseWindow()
	{
		// Destroy takes effect at the end of the frame, so the callback below still runs.
		Destroy(gameObject);
		if(m_cb != null)
		{
			m_cb();
		}
	}
}
