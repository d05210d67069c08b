/*
 * Asset that stores tutorial talk entries as five separate lists: ids, action types, names, image
 * titles and messages.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TutorialTalkList : ScriptableObject
{
	public List<int> id = new List<int> ();
	public List<int> actionType = new List<int>();
	public List<string> name = new List<string>();
	public List<string> imageTitle = new List<string>();
	public List<string> Message = new List<string>();
}
