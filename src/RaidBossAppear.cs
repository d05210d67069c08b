/*
 * Drives a raid boss appearance animation through the Animator's "index" parameter and reports a
 * skip through the onAnimationDone delegate.
 */
using UnityEngine;

public class RaidBossAppear : MonoBehaviour
{
    public OnAnimationDone onAnimationDone;
    public RaidBossInfoView mainBoss;
    public RaidBossInfoView subBossRight;
    public RaidBossInfoView subBossLeft;

    private int cnt = 0;
    private int limit = 2;

	/// <summary>
	/// 破棄
	/// </summary>
	void OnDestroy()
	{
        onAnimationDone = null;
	}

    private void setData(RaidBossInfoView view, RaidBossInfoData data)
    {
        view.setData(data, null);
    }

    public void motionEnd()
    {
        // cnt is incremented before the check, so the first call sets index 1 and the second
        // reaches limit 2 and returns without touching the Animator.
        if (++cnt >= limit)
        {
            return;
        }

        Animator ani = GetComponent<Animator>();
        ani.SetInteger("index", cnt);
    }


    public void OnSkip()
    {
        if (onAnimationDone != null)
        {
            onAnimationDone();
        }
    }

    public delegate void OnAnimationDone();
}
