/*
 * A confirmation popup for disbanding a mission party. Start opens it and writes the party number
 * from MissionPartyManager.party_flag into CheckText. On confirm it clears the party, reloads the
 * party display, closes the popup and clears the console's info.
 */
using UnityEngine;
using Evmelio.Common;
using FenvaTo;

public class DockMissionDismissCheckPopup : MonoBehaviour {
    //アニメーションの切り替え用
    private bool isShowing = false;
    public Animator animator;

    void Start()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);

        Toggle();

        int tmp_index = GameObject.Find("MissionPartyManager").GetComponent<MissionPartyManager>().party_flag;
        // "[00FFFF]...[-]" is NGUI color markup, so with party_flag 2 the text "部隊2" is drawn in
        // cyan.
        GameObject.Find("CheckText").GetComponent<UILabel>().text = "[00FFFF]部隊" + tmp_index + " [-]を解散します。\nよろしいですか？";

    }

    //アニメーションの切り替え
    public void Toggle()
    {
        // The first call moves the popup to the origin and plays "start"; the next plays "close"
        // in place.
        if (!isShowing)
        {
            this.gameObject.transform.localPosition = new Vector3(0, 0, 0);
            this.animator.SetTrigger("start");
            this.isShowing = true;
        }
        else
        {
            this.animator.SetTrigger("close");
            this.isShowing = false;
        }
    }

    //表示は素通りなのでメッセージ破棄のみ
    public void removeMenu()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
        this.gameObject.transform.localPosition = new Vector3(1000.0f, 0, 0);
        Object.Destroy(GameObject.FindGameObjectWithTag("MessagePopPanel"));
    }

    //パーティー情報の削除
    public void ClearUnit()
    {
        MissionPartyManager party_manager = GameObject.Find("MissionPartyManager").GetComponent<MissionPartyManager>();

        //解散させて読み込み
        party_manager.ClearParty();
        // SetParty runs after ClearParty so the display reloads from the cleared party.
        party_manager.SetParty();
    }

    //解散してメッセージ破棄
    public void OnPressedDesitionBtn()
    {
        ClearUnit();
        removeMenu();
        // The console info is cleared after the popup is removed.
        GameObject.Find("MissionPartySettingRoot/Console").GetComponent<DockMissionPartyConsole>().ClearInfo();
    }
}
