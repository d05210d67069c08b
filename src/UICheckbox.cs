/*
 * Shows either a checked or an unchecked child view, and applies the serialized isChecked value
 * once in Awake so the views match it from the start.
 */
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
    //
    // フィールド
    //
    public bool isChecked = false;

    [SerializeField] 
    GameObject _checkedView = null;
    [SerializeField] 
    GameObject _notCheckedView = null;

    //
    // メソッド
    //
    private void Awake() {
        SetChecked(isChecked);
    }

    public void SetChecked(bool isChecked)
    {
        this.isChecked = isChecked;
        _checkedView.SetActive(isChecked);
        _notCheckedView.SetActive(!isChecked);
    }

    public void OnChecked()
    {
        // Flips the state; SetChecked then stores it and swaps which view is active.
        isChecked = !isChecked;
        SetChecked(isChecked);
    }

}
