/*
 * Redirects the dock menu's unit-list button while the dock or start-bonus tutorials are
 * unfinished. Show reads the tutorial flags from the cached API response, runs the base Show, and
 * then retargets any button whose target is "unity:MSList". The button array and the background
 * sizes are cached once, in GetButtons.
 */
using System;
using UnityEngine;
using Evmelio.Api.User;
using Index = Evmelio.Api.User.Index;
using Evmelio.Tutorial.StartBonus;

public class DockMenuManager : MenuManager
{
    public StartBonusPanel startBonusPanel;

    protected override void GetButtons()
    {
        // menuBtns is filled only once, so defaultBgSize keeps the sizes found on the first call
        // even if child buttons change later.
        if (menuBtns != null) return;

        menuBtns = GetComponentsInChildren<MenuButton>();
        // defaultBgSize runs parallel to menuBtns: entry i holds the background size of button i.
        defaultBgSize = new Vector2[menuBtns.Length];
        int i = 0;
        foreach (MenuButton m in menuBtns)
        {
            defaultBgSize[i++] = m.BackgroundSize;
        }
    }

    //  ターゲットの設定を行うように
    public override void Show()
    {
        // Defaults to true, so a missing response or a missing bonus_tutorial leaves the buttons
        // with their normal targets.
        bool isDockCleared = true;
        Index index = Evmelio.Manager.ApiManager.GetResponse<Index>();
        if (index != null && index.bonus_tutorial != null)
        {
            isDockCleared = index.bonus_tutorial.dock_cleared;
        }

        //MenuManager.Showを呼び出し
        base.Show();

        //  今回対象となるボタンに対して　ボタンを作成する設定
        if (isDockCleared == false)
        {


            for (int i = 0; i < menuBtns.Length; i++)
            {
                // The unit list button is sent to the tutorial list while dock is not cleared. The
                // check below then sees target "unity:MSList" only if SetTarget leaves target
                // unchanged.
                if (menuBtns[i].target == "unity:MSList")
                {
                    menuBtns[i].SetTarget("unity:TutorialMSList");
                }
            }
        }


        //リスト取得
        var retentionList = StartBonusRetentionData.listStartBonus;

        //ベネファイたむの処理
        if (retentionList != null)
        {
            //ボタン全てを回すループ
            for (int i = 0; i < menuBtns.Length; i++)
            {
                if (menuBtns[i].target == "unity:MSList")
                {
                    //URLの変更
                    for (int j = 0; j < retentionList.Count; j++)
                    {
                        // Every retention entry with ID 2 that is not cleared calls SetTarget, in
                        // list order. The redirect happens only if the button still reads
                        // "unity:MSList" at this point.
                        if (retentionList[j].ID == 2 && retentionList[j].IsCleared() == false)
                        {
                            menuBtns[i].SetTarget(retentionList[j].URL);
                        }
                    }
                }
            }
        }
    }
}
