/*
 * Opens the battle-start shutter: PlayBattleStart activates the object and sets the Animator's
 * "isItOpen" bool, then a coroutine destroys the object after one second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// バトルスタート時のスクリプトバトル画面シャッターブリュー
/// </summary>
public class BattleStartSctiptView : MonoBehaviour {

    public List<Animation> animationClipList = null;
    public List<TweenPosition> animationTWPosition = null;

    /// <summary>
    /// シャッターが開いて行くアニメーション
    /// </summary>
    public void PlayBattleStart()
    {
        gameObject.SetActive(true);
        var anim = gameObject.GetComponent<Animator>();
        anim.SetBool ("isItOpen",true);

        // The coroutine is started by name, and its one-second wait is fixed whatever the clip
        // length is.
        StartCoroutine("OnStartedAnimation");
    }

    /// <summary>
    /// アニメーション終わったら破棄
    /// </summary>
    /// <returns></returns>
    IEnumerator OnStartedAnimation()
    {
            
        yield return new WaitForSeconds(1);
        Destroy(gameObject);
    }
}
