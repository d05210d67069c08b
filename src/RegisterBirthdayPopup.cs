/*
 * Collects a birth date from three NGUI inputs and sends it to the server. Each check method and
 * RefreshDateValue parse the text, clamp it into range and write it back to both label and value,
 * keeping the shared _yearValue, _monthValue and _dayValue fields in step. onPressedConfirmButton
 * swaps to a confirm dialog that shows the date. OnSubmitBirthday swaps back and posts the date to
 * /api/gp/setBirthday, while OnCancelSubmit only swaps back. Every request outcome hides the popup
 * and pops BackButtonController.
 */
using UnityEngine;
using Evmelio.Common;
using System;
using FenvaTo;
using FenvaTo.ServerRequest;
using MiniJSON;
using System.Collections;
using System.Collections.Generic;

public class RegisterBirthdayPopup : MonoBehaviour {
    [SerializeField] private GameObject BirthDayDlg;
    [SerializeField] private GameObject ConfirmDlg;
    [SerializeField] private UILabel BirthdayConfirmInfo;
    [SerializeField] private UIInput yearInput;
    [SerializeField] private UIInput monthInput;
    [SerializeField] private UIInput dayInput;

    #region
    Action callBackMethod;

    /// <summary>
    /// The year range is 1901 to 2016 inclusive; the day limit is computed per month instead of
    /// held in a constant.
    /// </summary>
    const int MAX_YEAR = 2016;
    const int MIN_YEAR = 1901;
    const int MAX_MON = 12;
    const int MIN_MON = 1;
    const int MIN_DAY = 1;

    /// <summary>
    /// Shared date parts, written by the check methods and RefreshDateValue and read by
    /// SubmitBirthday and the confirm text.
    /// </summary>
    int _dayValue = 1;
    int _yearValue = 1901;
    int _monthValue = 1;
    private void Awake()
    {
        // Starts on the input dialog, with the confirm dialog hidden.
        BirthDayDlg.gameObject.SetActive(true);
        ConfirmDlg.gameObject.SetActive(false);
    }
    private void RefreshDateValue()
    {
        int.TryParse(yearInput.label.text, out _yearValue);
        // Example: "1850" clamps to 1901 and "2040" to 2016, and the clamped text replaces what
        // was typed.
        _yearValue = Mathf.Clamp(_yearValue, MIN_YEAR, MAX_YEAR);
        yearInput.label.text = _yearValue.ToString();
        yearInput.value = _yearValue.ToString();

        int.TryParse(monthInput.label.text, out _monthValue);
        _monthValue = Mathf.Clamp(_monthValue, MIN_MON, MAX_MON);
        monthInput.label.text = _monthValue.ToString();
        monthInput.value = _monthValue.ToString();

        string currentDayString = dayInput.label.text;
        // When a TryParse fails, it writes 0 into the out field; the clamp above raises a year or
        // month of 0 to its minimum, so DaysInMonth receives a valid date here.
        int currenMonthDayCount = DateTime.DaysInMonth(_yearValue, _monthValue);
        // Example: year 2015, month 2 and day "31" give 28 days, so the day becomes 28; with year
        // 2016 it becomes 29. Day text that is not a number keeps its label as typed.
        if (int.TryParse(currentDayString, out _dayValue))
        {
            _dayValue = Mathf.Clamp(_dayValue, MIN_DAY, currenMonthDayCount);
            dayInput.label.text = _dayValue.ToString();
            dayInput.value = _dayValue.ToString();
        }

        // The final values are re-read from each input's value, so the fields end up matching what
        // the inputs now hold rather than the label text.
        if (!int.TryParse(monthInput.value, out _monthValue))
        {
            Debug.LogError("something went wrong with the ngui month inputfield, please check the config!");
        }
        if (!int.TryParse(yearInput.value, out _yearValue))
        {
            Debug.LogError("something went wrong with the ngui year inputfield, please check the config!");
        }
        if (!int.TryParse(dayInput.value, out _dayValue))
        {
            Debug.LogError("something went wrong with the ngui day inputfield, please check the config!");
        }
    }

    private void SubmitBirthday()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
        string apiUrlStr = "/api/gp/setBirthday";
        ServerRequestJson submitBirthdayRequest = ServerRequest.NewJsonRequest(GameConfig.ServerDomain + apiUrlStr,
            ResponseType.Text,
            0,
            30f,
            true);

        submitBirthdayRequest.SuccessRequestEvent += delegate(ServerRequestJson req, IDictionary jsonResponse) {
            // The cast unboxes directly, so "success" must arrive as a JSON boolean.
            bool success = (bool) jsonResponse["success"];

            if (!success)
            {
                // Even on failure, the popup closes and the back stack is popped after the error
                // is shown.
                ErrorManager.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, "只今生年月日を登録できません、お手数ですが、後ほど改めて試してください。", null, string.Empty);
            }

            gameObject.SetActive(false);
            // b.ファイナライズ
            SingletonMonoBehaviour<BackButtonController>.Instance.Pop();
        };
        submitBirthdayRequest.FailRequestEvent += delegate(IServerRequest loginRequest, string reason)
        {
            ErrorManager.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason, null, string.Empty);

            gameObject.SetActive(false);
            // b.ファイナライズ
            SingletonMonoBehaviour<BackButtonController>.Instance.Pop();
        };
        // Sent as the form field "input", holding a JSON object of strings such as
        // {"inputYear":"1990","inputMonth":"4","inputDay":"7"}.
        string sendInput = Json.Serialize(new Dictionary<string, object>()
                                          {
            {"inputYear", _yearValue.ToString()},
            {"inputMonth", _monthValue.ToString()},
            {"inputDay", _dayValue.ToString()}
        });
       
        WWWForm _params = new WWWForm();
        _params.AddField("input", sendInput);
        StartCoroutine(submitBirthdayRequest.Request(_params));
    }

    public void OnYearNumberCheck()
    {
        // Reads UIInput.current, which NGUI sets only while an input's event is being notified, so
        // this method must be wired as that input's callback.
        string currentYearString = UIInput.current.label.text;
        if (int.TryParse(currentYearString, out _yearValue))
        {
            _yearValue = Mathf.Clamp(_yearValue, MIN_YEAR, MAX_YEAR);
            UIInput.current.label.text = _yearValue.ToString();
            UIInput.current.value = _yearValue.ToString();
        }
        else
        {
            // On a failed parse, TryParse leaves _yearValue at 0 and the method only logs;
            // RefreshDateValue restores a clamped value before confirming.
            Debug.LogError("something went wrong with the ngui inputfield, please check the config!");
        }
    }
    public void OnMonthNumberCheck()
    {
        string currentMonString = UIInput.current.label.text;
        if (int.TryParse(currentMonString, out _monthValue))
        {
            _monthValue = Mathf.Clamp(_monthValue, MIN_MON, MAX_MON);
            UIInput.current.label.text = _monthValue.ToString();
            UIInput.current.value = _monthValue.ToString();
        }
        else
        {
            Debug.LogError("something went wrong with the ngui inputfield, please check the config!");
        }
    }
    public void OnDateNumberCheck()
    {
        // Refreshing first takes year and month from their inputs, so the day limit below uses the
        // current month.
        RefreshDateValue();

        string currentDayString = UIInput.current.label.text;
        int currenMonthDayCount = DateTime.DaysInMonth(_yearValue, _monthValue);

        if (int.TryParse(currentDayString, out _dayValue))
        {
            _dayValue = Mathf.Clamp(_dayValue, MIN_DAY, currenMonthDayCount);
            UIInput.current.label.text = _dayValue.ToString();
            UIInput.current.value = _dayValue.ToString();
        }
        else
        {
            Debug.LogError("something went wrong with the ngui day inputfield, please check the config!");
        }
    }

    public void onPressedConfirmButton()
    {
        // Refreshes before building the confirm text, so the text shows clamped values even if no
        // check callback fired.
        RefreshDateValue();
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
        BirthDayDlg.gameObject.SetActive(false);
        ConfirmDlg.gameObject.SetActive(true);
        BirthdayConfirmInfo.text = _yearValue +"年"+_monthValue+"月"+_dayValue+"日";
    }
    public void OnSubmitBirthday()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
        BirthDayDlg.gameObject.SetActive(true);
        ConfirmDlg.gameObject.SetActive(false);
        // SubmitBirthday sends the shared fields as they were last refreshed on confirm.
        SubmitBirthday();
    }
    public void OnCancelSubmit()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_CLOSE_POPUP.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
        BirthDayDlg.gameObject.SetActive(true);
        ConfirmDlg.gameObject.SetActive(false);
    }
    public void OnPressedBackButton()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_BACK_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
        // Back pops the popup without sending anything.
        SingletonMonoBehaviour<BackButtonController>.Instance.Pop();
    }
    #endregion
}
