/*
 * Only holds an inspector-assigned SortPop reference; it has no behaviour.
 */
using UnityEngine;

public class MSLimitPvpSort : MonoBehaviour {

	public SortPop pvpPopUp;
}
