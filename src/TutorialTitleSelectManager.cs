/*
 * Tutorial version of going to the mission: the briefing root is destroyed after 0.3 seconds and
 * Tutorial_Mission_Stage is loaded.
 */
using UnityEngine;

public class TutorialTitleSelectManager : TitleSelectManager
{
    #region ボタンイベント
   

    /// <summary>
    /// ミッション本編へ→ローディングを経て戦闘シーンへ
    /// </summary>

    public override void ToMissionMain()
    {
        Destroy(m_TitleBriefingRoot.gameObject,0.3f);
       UpperBarJSON.LoadNextScene("Tutorial_Mission_Stage");
    }
    #endregion
}
