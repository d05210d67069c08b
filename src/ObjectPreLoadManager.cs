/*
 * Walks a list of comma-separated step strings in a coroutine, preloading unit assets for "attack"
 * steps and recording readiness that other code polls. For an attack step it finds the unit
 * through ObjectMS_Manager.GetId_forObject, starts its model load, and waits on the model, texture
 * and effect flags in that order. The texture and effect waits are each capped at five seconds. A
 * step's index is flagged ready once it is processed, and the unit's positionInt is flagged when
 * its load was started here. InitSequence needs Awake to have set instance; SkipSequence restarts
 * the walk from a given step.
 */
using System;
using System.Collections;  // Coroutine
using System.Collections.Generic;  // Dictionary
using UnityEngine;
using Evmelio.Common;  // singleton
using Evmelio.ApiData;  // Api使用のため


public class ObjectPreLoadManager : MonoBehaviour
{
	/// <summary>
	/// Caps each of the texture and effect waits separately; the model wait has no cap.
	/// </summary>
	const int MODEL_READY_TIMEOUT = 5000; // milliseconds

	/// <summary>
	/// Readiness flags. Models are keyed by positionInt and steps by sequence index. Entries are
	/// only ever added as true; step flags are cleared when a new sequence starts.
	/// </summary>
	private static Dictionary<int, bool>	isModelReady	= new Dictionary<int, bool>();
	private static Dictionary<int, bool>	isSequenceReady	= new Dictionary<int, bool>();
	private static Queue<string>			_listObjects	= new Queue<string>();
	private static List<string>				_sequenceList	= new List<string>();
	/// <summary>
	/// Static loop counter shared by RunSequence and SkipSequence, so a restarted coroutine resumes
	/// from whatever value was last set here.
	/// </summary>
	private static int						_sequenceIndex	= 0;

	private static ObjectPreLoadManager instance;
	private static IList _localSequenceList;


	void Awake()
	{
		instance = this;
		_sequenceIndex = 0;
	}

	public static void InitSequence(IList sequenceList)
	{
		_sequenceIndex = 0;
		isSequenceReady.Clear();
		_localSequenceList = sequenceList;
		// Each list element must be a string, since RunSequence casts it.
		instance.StartCoroutine("RunSequence");
	}

	public static void SkipSequence(int skipAllNo)
	{
		//前のインスタンスが残っているかもしれないのでとりあえず止める
		instance.StopCoroutine("RunSequence");
		// Example: skipAllNo 5 with 10 steps gives index 4; skipAllNo 20 with 3 steps gives 2, the
		// last step. Ready flags from earlier steps are kept.
		_sequenceIndex = Mathf.Min(skipAllNo, _localSequenceList.Count) - 1;
		instance.StartCoroutine("RunSequence");
	}

	IEnumerator RunSequence()
	{
		System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();

		for (; _sequenceIndex<_localSequenceList.Count; ++_sequenceIndex)
		{
			string sequenceData = (string)_localSequenceList[_sequenceIndex];
			
			// "attack,12" splits to ["attack","12"]; Int32.Parse throws FormatException if the
			// second field is not numeric.
			string[] seqData = sequenceData.Split(new string[]{","}, StringSplitOptions.None);
			
			if (seqData[0] == "attack")
			{
				Debug.Log("sequenceIndex attack start : " + _sequenceIndex);
				int unitID = System.Int32.Parse(seqData[1]);
				var objMS = ObjectMS_Manager.GetId_forObject(unitID);
				if (objMS == null)
				{
					// Skipping here also skips the readiness flag below, so this step index is
					// never marked ready.
					continue;
				}

				Debug.Log(objMS.position);
				// Units already loaded skip every wait and are not added to isModelReady here,
				// though the step is still marked ready.
				if (objMS.modelAssetLoadFlg == false)
				{
					//プリロードStart
					StartCoroutine(objMS.LoadModelAsset());

					//モデルのロードが終わるまで待つ
					while (objMS.modelAssetLoadFlg == false)
					{
						yield return null;
					}

					//テクスチャのロードが終わるまで待つ
					sw.Reset();
					sw.Start();
					while (objMS.textureAssetLoadFlg == false)
					{
						yield return null;

						// Checked after the yield, so at least one frame passes; breaking on
						// timeout still continues to the next wait and the model is still marked
						// ready.
						if (sw.ElapsedMilliseconds > MODEL_READY_TIMEOUT)
						{
							Debug.LogWarning("Textures are not loaded properly for: " + objMS.name);
							break;
						}
					}
					
					//エフェクトのロードが終わるまで待つ
					sw.Reset();
					sw.Start();
					while (objMS.effectAssetLoadFlg == false)
					{
						yield return null;

						if (sw.ElapsedMilliseconds > MODEL_READY_TIMEOUT)
						{
							Debug.LogWarning("Effects are not loaded properly for: " + objMS.name);
							break;
						}
					}

					if (isModelReady.ContainsKey(objMS.positionInt) == false)
					{
						isModelReady.Add(objMS.positionInt, true);
					}
				}
				
				Debug.Log("sequenceIndex attack end");
			}
			else
			{
				Debug.Log("sequenceIndex:" + seqData[0] + " : " + _sequenceIndex);
			}

			if (isSequenceReady.ContainsKey(_sequenceIndex) == false)
			{
				isSequenceReady.Add(_sequenceIndex, true);
			}
		}
		yield return null;
	}


	/// <summary>
	/// (MonFlowで呼ばれるので)signedに注意してチェック
	/// </summary>
	/// <param name="index">Index.</param>
	public static bool isModelReadyCheck(int index)
	{
		if (isModelReady != null && isModelReady.ContainsKey(index))
		{
			return isModelReady[index];
		}

		return false;
	}

	/// <summary>
	/// (MonFlowで呼ばれるので)signedに注意してチェック
	/// </summary>
	/// <param name="index">Index.</param>
	public static bool isSequenceReadyCheck(int index)
	{
		// Asking about step n checks step n-1's flag: isSequenceReadyCheck(1) reports whether step
		// 0 finished, and 0 looks up key -1.
		if (isSequenceReady != null && isSequenceReady.ContainsKey(index-1))
		{
			return isSequenceReady[index-1];
		}

		return false;
	}
}
