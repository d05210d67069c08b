/*
 * Holds inspector-assigned dialog, info, option and game-over prefabs plus two colour pairs; Start
 * and Update are empty, so it does nothing at runtime.
 */
using UnityEngine;

public class TestDialogScript : MonoBehaviour
{
	public UIDialogScript m_dialogPrefab;
	public UnitInfoScript m_unitInfoPrefab;
	public OptionScript m_optionPrefab;
	public GameOverScript m_gameoverPrefab;
	public UIInfoWindowScript m_infoWindowPrefab;
	
	// Use this for initialization
	void Start ()
	{
	}

	public Color front_color = Color.blue;
	public Color back_color = Color.blue;
	
	public Color front_color_2 = new Color(1.0f,0,0,1);
	public Color back_color_2 = new Color(1.0f,0,0,1);
	
	int res;
	
	GameOverScript obj;
	
	// Update is called once per frame
	void Update () {
	}
}
