/*
 * Lets the player pick a party to dissolve from a centered scroll of party cards. OpenPopup
 * instantiates the prefab, stores the callback and the one-based starting party number, and fills
 * each card before Start runs. Start then centers on that card. Each centering updates
 * _partyNumber, the prompt, the confirm button and the arrows. Desition destroys the cards, hides
 * the popup and passes _partyNumber to the callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DockDissolutionPopup : MonoBehaviour {

    private static string RESOURCE_PATH = "Prefabs/Dock/2.Popup/DockDissolutionPopup";    

    [SerializeField]
    private Animator _animator;
    [SerializeField]
    private UILabel _text;
    [SerializeField]
    private UICenterOnChild _centerOnCild;
    [SerializeField]
    private List<DockDissolutionPartyView> _viewList;

    [SerializeField]
    private UIGrid _grid;

    [SerializeField]
    private UIButton _desitionButton;

    [SerializeField]
    private UIButton _leftArrow;

    [SerializeField]
    private UIButton _rigthArrow;

    [SerializeField]
    private UIPanel _panel;

    private Action<int> _dissolutionCallback;

    private int _partyNumber;

    void Start()
    {
        // The panel stays invisible until the first centering finishes (see onFinished), so the
        // jump to the starting card is not shown.
        _panel.alpha = 0f;
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
        _animator.SetTrigger("start");
        _centerOnCild.onCenter = OnCenter;
        _centerOnCild.onFinished = onFinished;
        // _partyNumber is one-based here, so party 1 maps to _viewList[0]. It must lie between 1
        // and the card count.
        _centerOnCild.CenterOn(_viewList[_partyNumber - 1].gameObject.transform);

        EventDelegate.Add(_leftArrow.onClick, OnClickLeftArrow);
        EventDelegate.Add(_rigthArrow.onClick, OnClickRightArrow);
    }

    private void OnCenter(GameObject gm)
    {
        var view = gm.GetComponent<DockDissolutionPartyView>();
        if (view != null)
        {
            // _partyNumber follows whichever card is centered, so the arrows and Desition always
            // act on the middle card.
            _partyNumber = view.Number;
            _text.text = string.Format("[00FFFF]部隊{0} [-]を解散します。\nよろしいですか？", _partyNumber);
            // Confirm is enabled only for a card that placed at least one unit icon.
            _desitionButton.isEnabled = view.isEnable;
        }

        // The arrows hide at the ends. With 3 cards, party 1 hides the left arrow and party 3
        // hides the right one.
        _leftArrow.gameObject.SetActive(_partyNumber - 1 == 0 ? false : true);
        _rigthArrow.gameObject.SetActive(_partyNumber < _viewList.Count);
    }

    private void onFinished()
    {
        // Only the first finished centering raises the alpha; later ones leave it at 1.
        if (_panel.alpha == 0)
        {
            _panel.alpha = 1;
        }
    }

    public void Delete()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
        // The popup itself is moved 1000 units off to the side rather than destroyed. Only the
        // object tagged MessagePopPanel is destroyed.
        this.transform.localPosition = new Vector3(1000, 0, 0);
        Destroy(GameObject.FindGameObjectWithTag("MessagePopPanel"));
    }

    public void Desition()
    {
        foreach(var party in _viewList)
        {
            Destroy(party.gameObject);
        }
        Delete();
		if(_dissolutionCallback != null)
		{
        	_dissolutionCallback(_partyNumber);
		}
    }

    private void OnClickLeftArrow()
    {
        // The list index is _partyNumber - 1, and prev is one below that. For example, party 2 is
        // index 1, so prev is 0.
        var prev = (_partyNumber - 1) - 1;
        if(prev >= 0)
        {
            _centerOnCild.CenterOn(_viewList[prev].gameObject.transform);
        }
    }

    private void OnClickRightArrow()
    {
        var next = (_partyNumber - 1) + 1;
        if(next < _viewList.Count)
        {
            _centerOnCild.CenterOn(_viewList[next].gameObject.transform);
        }
    }

    private void SetViewList(string cost, GameObject[] party)
    {
        // Cards are numbered 1, 2, 3… by index and all get the same cost string. _viewList needs
        // at least party.Length entries, and each party object must carry a
        // PartyUnitCounterScript.
        for(int i = 0; i< party.Length; i++)
        {
            var unitScript = party[i].GetComponent<PartyUnitCounterScript>();
            var datas = unitScript.GetIconRawdata();
            _viewList[i].SetPartyView(i + 1, cost, datas);
        }
    }

    public static void OpenPopup(int partyNum, string cost, GameObject[] parties, Action<int> desitionCallback, Action callback)
    {
        var res =  Resources.Load(RESOURCE_PATH, typeof(GameObject)) as GameObject;

        var popup = GameObject.Instantiate(res) as GameObject;

        var dissolutionPopup = popup.GetComponent<DockDissolutionPopup>();
        dissolutionPopup._dissolutionCallback = desitionCallback;
        dissolutionPopup._partyNumber = partyNum;
        dissolutionPopup.SetViewList(cost, parties);
        // callback runs right after setup, before Start has played the sound and the opening
        // animation.
        if(callback != null)
            callback();
    }
}
