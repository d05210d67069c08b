/*
 * A tutorial variant of the mission UI that stops the player from switching action type at will:
 * the option and both action buttons are disabled on any Suspend change and after every action
 * change, and EnableTouchingActionType turns the action buttons back on. Update applies a queued
 * action change held in m_changeOrder, where -1 means none, once both action buttons are active in
 * the hierarchy. Start and ResumeActionTypeButtonCB are overridden as empty, so the base versions
 * do not run.
 */
using UnityEngine;


public class TutorialUIMissionMainScript : UIMissionMainScript
{
    public GameObject scrollView;
    public override bool IsActiveArea
    {
        get
        {
            return m_isActiveArea;
        }
        set
        {
            m_isActiveArea = value;
        }
    }

    public override bool Suspend {
        get {
            return m_isSuspend;
        }
        set {
            m_isSuspend = value;
            
            // Only the singun button follows the suspend state; the other three are disabled
            // whether suspending or resuming.
            m_singunButton.isEnabled = !value;

            m_optionButton.isEnabled = false;
            m_actionAttackButton.GetComponent<UIButton>().isEnabled = false;
            m_actionStandButton.GetComponent<UIButton>().isEnabled = false;
        }
    }

    protected override void Start()
    {
    }

    private void Update()
    {
        if (m_changeOrder >= 0)
        {
            //変更先がリクエストした命令種と異なっていたら
            if (m_changeOrder != m_orderType)
            {
                //行動切り替えボタンが両方表示され、行動切り替え可能な段階になったか
                if (m_actionStandButton.activeInHierarchy && m_actionAttackButton.activeInHierarchy)
                {
                    //行動切り返しボタンが存在する状態になっているなら行動切り替えを行う
                    SetActionType(m_changeOrder, true);
                    // Clearing the request stops it from being applied again next frame.
                    m_changeOrder = -1;
                }
            }
            else
            {
                //変更指定された行動と現在の行動が一致しているのでリクエスト破棄
                m_changeOrder = -1;
            }
        }
    }

    public override void SetActionType(int type, bool manual)
    {
        base.SetActionType(type, manual);

        // Runs after the base change, so the buttons end up disabled whatever the base did to
        // them.
        DisableTouchingActionType();
    }

    public override void ResumeActionTypeButtonCB()
    {
    }

    public void EnableTouchingActionType()
    {
        m_actionAttackButton.GetComponent<UIButton>().isEnabled = true;
        m_actionStandButton.GetComponent<UIButton>().isEnabled = true;
    }

    public void DisableTouchingActionType()
    {
        m_actionAttackButton.GetComponent<UIButton>().isEnabled = false;
        m_actionStandButton.GetComponent<UIButton>().isEnabled = false;
    }
}
