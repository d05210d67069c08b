/*
 * Confirms equipping a part: Init shows the part name and keeps the calling dialog, and confirming
 * passes control back to it.
 */
using FenvaTo;
using UnityEngine;
using Evmelio.Manager;

/// <summary>
/// ドッグ換装ポップアップの最終画面。
/// </summary>
public class DockRemodelingFinalCheckDialog : MonoBehaviour
{
	private RemodelingDialog remodelingDialog;

	[SerializeField] private UILabel _label = null;

	public void Init(RemodelingDialog _remodelingDialog, string partsName)
	{
		_label.text = partsName + "を装着しますか？";
		remodelingDialog = _remodelingDialog;
	}
		
	public void GoNextAction()
	{
		// Needs Init to have run first; otherwise remodelingDialog is null and this throws.
		remodelingDialog.ItemUseRepuest ();
	}

	public void CloseAction()
	{
		SoundManager.Instance.LoadAndPlayUISE (SoundDiv.SE_CLOSE_POPUP.GetSoundName(), AudioClipLoader.Instance);
		Destroy(gameObject);
	}
}
