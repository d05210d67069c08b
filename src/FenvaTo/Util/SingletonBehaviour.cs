/*
 * Gives each subclass T a lazily found, cached instance and removes duplicate components when they
 * wake.
 */
using UnityEngine;

namespace FenvaTo.Util
{
    /*
     * Singleton が必要なClass はこれを継承して作ってください。
     */
    public class SingletonBehaviour<T> : BaseBehaviour where T : BaseBehaviour
    {
        private static T s_instance;
        
        public static T Instance{
            get{
                // The cache is used until Unity reports the object destroyed; FindObjectOfType
                // finds only active objects, and when none exists an error is logged and null
                // returned.
                if( s_instance == null ){
                    //シーン間を跨るフレーム処理があるClass の場合
                    //  FindObject からすぐに取得できない可能性があるため、
                    //  場合によっては，先頭に DontDestoryOnLoad を呼び、安必ず取得できるようにしてください
                    s_instance = (T)FindObjectOfType(typeof(T));
                    if( s_instance == null ){
                        Debug.LogError("Singleton Behaviour '" + typeof(T) + "' call by Someone, But nowhere exist this Scene.");
                    }
                }
                return s_instance;
            }
            protected set{ s_instance = value; }        // できれば Instance を上書きしたいシーン限定Singleton のケースでないと触らないこと
        }
        
        void Awake(){
            // Destroy(this) removes only this component, not its GameObject, when another instance
            // is already the singleton.
            if (SingletonBehaviour<T>.Instance != this){ // 複数同じSingleton がいたら、後方を消す
                Destroy(this);
            }
            Debug.Log(typeof(T) + " Awake");
        }
    }
}
