using UnityEngine;

/// <summary>
/// 自身をカメラに向かせ続ける
/// UI表示で利用
/// </summary>
public class billboard : MonoBehaviour {
	/// <summary>
	/// Keeps the object facing the same way as the camera.
	/// </summary>
	private Camera m_Camera;
    // Use this for initialization
    void Start()
    {
        if (GameObject.Find("UI Root (3D)") != null)
        {    //戦闘中のときは、戦闘画面を見る
            m_Camera = GameObject.Find("UI Root (3D)").transform.Find("Camera").GetComponent<Camera>();
        }
        else
        {    //それ以外は、カメラのあるところから表示する
            m_Camera = Camera.main;
        }
        Update();
    }

	// Update is called once per frame
	void Update () {
		if(m_Camera == null)
		{
			m_Camera = Camera.main;
		}
        // The up vector is scaled by 270, but LookAt uses only its direction.
        transform.LookAt(transform.position + m_Camera.transform.rotation * Vector3.forward, m_Camera.transform.rotation * Vector3.up * 270.0f);

    }
}
