/*
 * Holds one selectable background's data: its database id, name, two load paths, and a serialized
 * marker object exposed through NewPop.
 */
using UnityEngine;

public class Background : MonoBehaviour {
    // Fieldのデータベースのid
    public int id = 0;
    public string name;
    public string thumbnailLoadingPass; //サムネイル読み込み用
    public string backgroundLoadingPass; //背景読み込み用
    // new表示
    [SerializeField]
    private GameObject newPop = null;

    public GameObject NewPop
    {
        get { return this.newPop; }
        set { this.newPop = value; }
    }
}
