/*
 * Turns a looping NGUI scroll of nine wrap children into a number picker for 0..max. Awake records
 * the wrap content's starting offset and item size. Each frame Update turns the scroll position
 * into an item index and labels the children around it with numbers wrapped into 0..max. GetNumber
 * reads the current value and SetNumber scrolls to a given one, both with the same position
 * formula.
 */
using UnityEngine;

public class WrapTextScript : MonoBehaviour {

    //UIScrollViewをインスペクターでセット
    public UIScrollView scroll;

    //WrapTextに設定する最大値
    public int max;

    //スクロール位置調整用
	private int scroll_number;
	private int scroll_offset;
	private int item_size;
	private int label_max = 9;

    void Awake () {
		// The scroll view's first child must carry the UIWrapContent; its starting y becomes the
		// zero point.
		scroll_offset = (int)-scroll.transform.GetChild(0).transform.localPosition.y;
		item_size = scroll.transform.GetChild (0).GetComponent<UIWrapContent> ().itemSize;
    }

	void Start () {
	}
	
	void Update () {
		// Example: offset 0, item size 100 and y=250 give index 2.
		int scroll_position = (Mathf.RoundToInt (scroll.transform.localPosition.y) - scroll_offset) / item_size;
        scroll_number = scroll_position;

		// With 9 labels this runs i = 0 to 3, labeling the current item, three after it and three
		// before it.
		for(int i=0; i<label_max/2; i++){
			int child_position = (scroll_number + i) % label_max;
			int number = (scroll_number + i) % (this.max+1);
			SetLabel(child_position, number);

			if(i > 0){
				child_position = (scroll_number - i) % label_max;
				number = (scroll_number - i) % (this.max+1);
				SetLabel(child_position, number);
			}
		}

		scroll.GetComponentInChildren<UIWrapContent>().WrapContent ();
	}

	void SetLabel(int child, int number)
	{
		// A negative remainder wraps to the end of the ring, for example -2 becomes child 7.
		child = (child < 0)? label_max + child : child;

		UILabel label = scroll.transform.GetChild(0).GetChild(child).GetComponentInChildren<UILabel>();
		if (label != null)
		{
			// Negative numbers wrap the same way, for example max 9 and -1 give 9.
			number = (number < 0)? max + 1 + number : number;
            label.text = number.ToString();
		}

	}
    //WrapTextの最大値設定
	public void SetMax(int _max)
	{
		this.max = _max;
	}
	
    //WrapTextの現在の値取得
    //マイナス値にならないように補正しつつ
    //スクロールオフセットをリセットしてから計算
	public int GetNumber()
	{
		float scroll_pos = Mathf.RoundToInt (scroll.transform.localPosition.y);
		// Example: max 9, item size 100, offset 0 and y=1200 give 12 % 10 = 2.
		int number = (Mathf.RoundToInt (scroll_pos) - scroll_offset) / item_size % (this.max+1);
		number = (number < 0)? this.max+1 + number : number;
		return number;
	}

    //WrapTextの値を指定した位置に移動
	public void SetNumber(int number){
		// Numbers above max are ignored; the scroll moves by the difference to the target
		// position.
		if(number <= this.max){
			Vector3 pos = scroll.transform.localPosition;
			pos.y = (number * item_size) + scroll_offset;
			scroll.MoveRelative(pos - scroll.transform.localPosition);
		}

	}
}
