/*
 * Each click steps Time.timeScale through the configured multipliers and shows the current one;
 * destroying the object resets speed to 1.
 */
using UnityEngine;

/// <summary>
/// プレイ速度を倍速にするスクリプト
/// Scene上に置くと何倍速に切り替えるボタンが設置される
/// </summary>
public class PlayTimeMultiplier : MonoBehaviour {
    [SerializeField]
    protected int[] _timeScales = new int[] { 1 };
    [SerializeField]
    protected UILabel _lbTimeScale;
    
    private int _index;
    private float _initTimeScale;
    
	void Start () {

	}

    void OnDestroy()
    {
        // Sceneが変わった時に1倍速に自動的に戻すように
        Time.timeScale = 1;
    }
	
    public void OnClick()
    {
        // Wraps around; with {1, 2, 4}, clicks give x2, x4, then x1 again.
        _index = ++_index % _timeScales.Length;
        _lbTimeScale.text = string.Format("x{0}", _timeScales[_index]);
        Time.timeScale = _timeScales[_index];
    }
}
