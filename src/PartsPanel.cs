/*
 * References for one equipment entry: an object, a label, a detail button and an int starting at
 * zero.
 */
using UnityEngine;

////////////////////////
// 装備品表示
////////////////////////
public class PartsPanel : MonoBehaviour 
{
	public GameObject PartsObject;
	public UILabel partsLabel;
	public UIButton partsDetail;
	public int num = 0;
}
