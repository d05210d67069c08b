using UnityEngine;

// 合計コストオーバーのダイアログはこれ
public class CostOverDialog : MonoBehaviour
{
	public event System.EventHandler OnDialogClosed;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	/// <summary>
	/// Raises OnDialogClosed before destroying the dialog, so handlers can still read it.
	/// </summary>
	public void OnOKButtonClick ()
	{
		if (OnDialogClosed != null) {
			OnDialogClosed (this, System.EventArgs.Empty);
		}
		Destroy (gameObject);
	}
}
