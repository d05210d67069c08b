/*
 * Shows the popup for one opened drop. Initialize writes its name line, parents it at zero scale
 * and keeps the container. Update then polls that container each frame until its wide texture is
 * available and shows it. Close fades out and removes the popup's parts.
 */
using UnityEngine;

public class UIResultItemDetail : MonoBehaviour 
{
	UIResultContainer m_container;
	const int TEXTURE_WIDTH  = 70;
	const int TEXTURE_HEIGHT = 70;
	
	// Use this for initialization
	void Start () 
	{

	}
	
	// Update is called once per frame
	void Update () 
	{
		if(m_container != null)
		{
			SetTexture();
		}
	}
	
	/// <summary>
	/// The label depends on the type. Type 2 adds the count on a new line, and type 4 shows the
	/// name alone. For type 1, a count of 3 gives "Name + 2". Any other type with a count of 3
	/// gives "Name x 3". An empty name leaves the label unchanged.
	/// </summary>
	public void Initialize(UIResultScript.ResultDrops drop, UIResultContainer container)
	{
		if(drop.name.Length>0){
			if(drop.type == 2){ //ジュエルの場合
          		        transform.Find("Info").Find ("Label_info").GetComponent<UILabel>().text = drop.name+"\n"+drop.count;
			}else if(drop.type == 4){ //ショップアイテムの場合 =4
				transform.Find("Info").Find ("Label_info").GetComponent<UILabel>().text = drop.name;
			}else if(drop.type == 1){ //ユニット/パイロットの場合
				if(drop.count > 1){ //2体以上はアイテム化してるので +数段表示する
					transform.Find("Info").Find ("Label_info").GetComponent<UILabel>().text = drop.name+" + "+(drop.count-1);
				}else{
					transform.Find("Info").Find ("Label_info").GetComponent<UILabel>().text = drop.name;
				}
			}else{
				transform.Find("Info").Find ("Label_info").GetComponent<UILabel>().text = drop.name+" x "+drop.count;
			}
		}
    	transform.Find ("get_item_back").GetComponentInChildren<UILabel>().text = drop.type == 1 ? "DROP FOUND" : "DROP FOUND";
			
		transform.parent = GameObject.Find("ResultRoot").transform;
		transform.localPosition = Vector3.zero;

		//テクスチャのスケールを0にしておく
		transform.localScale = new Vector3(0, 0, 1);

		m_container = container;
	}

	public void Close()
	{
		Destroy(transform.Find("get_item_back").gameObject);
		Destroy(gameObject, 0.5f);

    	GameObject info1 = transform.Find("Info").Find("info_window1").gameObject;
		TweenAlpha.Begin(info1, 0.1f, 0);
    	GameObject info2 = transform.Find ("Info").Find("info_window2").gameObject;
		TweenAlpha.Begin(info2, 0.1f, 0);

	    UITweener uit;
    	GameObject info = transform.Find ("Info").Find("Label_info").gameObject;
        uit = info.GetComponent<UITweener>();
		uit.ResetToBeginning();
		uit.Play ();
		Destroy(info, 0.5f);
		
		
	    GameObject tex = transform.Find ("Texture").gameObject;
		TweenAlpha.Begin(tex, 0.1f, 0);
		
		Destroy(info, 0.5f);
	}

	/// <summary>
	/// Clearing m_container stops the polling in Update once a texture is shown. Images for types
	/// other than 1 are shrunk to 70 by 70.
	/// </summary>
	private void SetTexture()
	{
		Texture texture = null;

		if(m_container.GetWideTexture(ref texture))
		{
	    	GameObject tex = transform.Find ("Texture").gameObject;

			tex.GetComponent <UITexture>().mainTexture = texture;
			// アイテム画像の場合70x70に小さくする
			if( m_container.type != 1 ){
				tex.GetComponent <UITexture>().SetDimensions(TEXTURE_WIDTH,TEXTURE_HEIGHT);
			}
			

			tex.SetActive(true);

			
			m_container = null;
		}
	}
}
