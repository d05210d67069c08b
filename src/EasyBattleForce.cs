/*
 * One side of the battle scene. Initialize places the force under BattleMain and sets its tweens
 * to slide in from eight times its resting offset. It creates an EasyBattleUnit for each unit that
 * starts with life, leaving null slots for the rest, and starts a texture load for each.
 * BattleBegin and BattleEnd forward to the living units. IsLose and IsFinish sum up the units'
 * state and skip null slots.
 */
using UnityEngine;
using System.Collections;
using HtmlAgilityPack;
using Evmelio.Common;
using FenvaTo;
using Evmelio.Controller.Battle;
using Evmelio.Api.Common;
using Evmelio.Mission;
using Xft;


public class EasyBattleForce : MonoBehaviour
{
	public EasyBattleUnit m_prefab_unit           = null;              //!< ユニットオブジェクトのプレファブ
	public Vector3[]      m_position              = null;              //!< オブジェクトの座標
	public Vector3[]      m_rotation              = null;              //!< オブジェクトの回転
	private EasyBattleUnit[] m_units              = null;              //!< ユニットオブジェクト

    public void Initialize(int no, UIEasyBattleMain.EasyBattleForcesData force)
    {
        transform.parent = GameObject.Find("UI Root (3D)").transform.Find("BattleMain").transform;
        // The start point is eight times the resting offset; the TweenPosition below carries the
        // force in to m_position[no].
        transform.localPosition = m_position[no] * 8;
		transform.localRotation = Quaternion.Euler(m_rotation[no]);
		transform.localScale = Vector3.one;
		
		TweenPosition tween = this.gameObject.GetComponent<TweenPosition>();
		tween.from = m_position[no] * 8;
		tween.to = m_position[no];
		// The attacking side starts moving at 0.5s, the defending side at 0.8s.
		tween.delay = force.is_attack ? 0.5f : 0.8f;
		
		TweenAlpha alpha    = this.gameObject.GetComponent<TweenAlpha>();
		alpha.delay   = force.is_attack ? 0.5f : 0.8f;

        if (force.unit.Length > 0)
        {
            m_units = new EasyBattleUnit[force.unit.Length];
            for (int i = 0; i < force.unit.Length; i++)
            {
                if (force.unit[i].before_life > 0)
                {
                    m_units[i] = Instantiate(m_prefab_unit);
                    m_units[i].Initialize(force.unit[i], this.transform, no);
                    // Started only after the unit is stored and initialized, because
                    // LoadBackgroundTexture sets its texture through m_units[i].
                    StartCoroutine(LoadBackgroundTexture(no, i, force.unit[i].unit_id));
                }
                else
                {
                    // Null slots keep m_units indexed the same as force.unit, so the texture
                    // loader's index still matches.
                    m_units[i] = null;
                }
            }
        }
        else
        {
            m_units = new EasyBattleUnit[0];
        }
    }

	public void BattleBegin()
	{
		// ユニット達に攻撃命令を出す
		foreach (var unit in m_units)
		{
			if (unit != null)
			{
				unit.StartAttack();
			}
		}
	}

    public void BattleEnd()
    {
        // ユニット達の位置を戻す
        foreach (var unit in m_units)
        {
            if (unit != null)
            {
                unit.ResetPosition();
            }
        }
    }

	/// <summary>
	/// True when no non-null unit reports IsAlive, which includes an empty array or one with only
	/// null slots.
	/// </summary>
	public bool IsLose()
	{
		foreach (var unit in m_units)
		{
			if (unit != null && unit.IsAlive())
			{
				return false;
			}
		}
		return true;
	}

    /// <summary>
    /// True once every non-null unit has finished its life countdown; an empty array counts as
    /// finished.
    /// </summary>
    public bool IsFinish()
    {
        foreach (var unit in m_units)
        {
            if (unit != null && ! unit.IsFinish())
            {
                return false;
            }
        }
        return true;
    }

    // テクスチャ取得
    private IEnumerator LoadBackgroundTexture(int force_no, int no, int id)
    {
        // force_no picks the pattern (0 player, 1 enemy); the id is padded to four digits, for
        // example id 12 with force 0 gives "0012_player".
        string[] bf_folder = { "{0:0000}_player", "{0:0000}_enemy" };
        string downLoadFile = string.Format(bf_folder[force_no], id);
        int version = AssetManager.AssetBundleNameToVersion(downLoadFile);
        // The name's hash is the key into BattleController's texture pool.
        int hash = downLoadFile.GetHashCode();

        // A pooled texture is applied right away and no download is started.
        Texture2D tex = BattleController.GetTexture(hash) as Texture2D;
        if (tex != null)
        {
            m_units[no].SetTexture(tex);
            yield break;
        }

        // After a load or download, the texture is applied to this unit and pooled under the same
        // hash for later lookups.
        UnityEngine.Events.UnityAction<System.Object, ConnectResponceInfo> callbackMsTextureDownload = (downloadObject, info) =>
        {
            Texture2D dl_tex = downloadObject as Texture2D;
            m_units[no].SetTexture(dl_tex);
            BattleController.PoolTexture(hash, dl_tex);
        };

        yield return AssetManager.LoadCacheOrDownLoadObject(
             downLoadFile
            , version
            , typeof(Texture)
            , callbackMsTextureDownload
            , null
            , "Mspilot"
            , "Dummy/Battle/texture_dummy"
        );
    }
}
