using UnityEngine;

/// <summary>
/// 文字送り: types a line into a label one character every 0.1 s; the screen that uses it calls
/// updateText every frame. Typing waits until a label is handed on (the briefing does that from an
/// animator event, after its first line is set).
/// </summary>
public class AutoTextInput
{
	private const float DISPLAY_INTERVAL = 0.1f;	/// 1文字表示するための経過時間

	private static AutoTextInput _instance;

	/// <summary>
	/// セリフの表示中フラグ
	/// </summary>
	public static bool is_start_speech = false;

	private UILabel _label;
	private string _speechText = string.Empty;
	private float _elapsedTime;

	public static AutoTextInput Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new AutoTextInput();
			}
			return _instance;
		}
	}

	/// <summary>
	/// 文字を出すラベル
	/// </summary>
	public void setLabel(UILabel label)
	{
		_label = label;
	}

	/// <summary>
	/// With isTyping the line is typed out from the start; without it the whole line shows at once
	/// and typing stops.
	/// </summary>
	public void setText(string text, bool isTyping)
	{
		_speechText = text;
		_elapsedTime = 0f;
		is_start_speech = isTyping;
		if (_label != null) _label.text = isTyping ? string.Empty : text;
	}

	public void updateText()
	{
		if (!is_start_speech || _label == null)
		{
			return;
		}
		_elapsedTime += Time.deltaTime;
		int dispCharNum = (int)(_elapsedTime / DISPLAY_INTERVAL);
		if (dispCharNum >= _speechText.Length)
		{
			dispCharNum = _speechText.Length;
			is_start_speech = false;
		}
		_label.text = _speechText.Substring(0, dispCharNum);
	}
}
