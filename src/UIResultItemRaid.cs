/*
 * Runs the same drop-box flow as UIResultItem, but takes only ResultDrops. Initialize lays out a
 * container per drop and starts two image loads per drop. OpenBox advances the m_count cursor, and
 * IsFinishDetail is polled to show and dismiss each drop's popup.
 */
using UnityEngine;
using System.Collections;

using FenvaTo.ServerRequest;

//レイドボス討伐報酬画面

public class UIResultItemRaid : MonoBehaviour 
{
	public UIResultContainer prefab_container;
	public UIResultItemDetail prefab_detail;
	public float[] container_ofs_x;
	public float[] container_ofs_y;

	UIResultContainer[] m_container;
	UIResultItemDetail m_detail;
	UIResultScript.ResultDrops[] m_drops;
	int m_count = 0;
    Texture2D[] m_textures;

	// Use this for initialization
	void Start () 
	{

	}
	
	// Update is called once per frame
	void Update () 
	{


	}
	
	/// <summary>
	/// The grid has up to four columns and three rows. With 5 drops, row 0 uses x indices 0 to 3
	/// and row 1 uses x index 9; the y indices are 3 and 4. With no drops, one empty row is walked.
	/// </summary>
	public void Initialize(UIResultScript.ResultDrops[] drops)
	{	
		int[] ofs_tbl_h = new int[4] {9, 7, 4, 0};
		int[] ofs_tbl_v = new int[3] {5, 3, 0};

		int total_count = drops.Length;

		transform.parent = GameObject.Find("ResultRoot").transform;
		transform.localPosition = Vector3.zero;
		transform.localScale    = Vector3.one ;

        m_container = new UIResultContainer[total_count];

        int vert = (total_count - 1) / 4 + 1;

		int num = 0;

		for(int v=0;v<vert;v++)
		{
			int horz = total_count < 4 ? total_count : 4;

			for(int h=0;h<horz;h++)
			{
				int pos = v * 4 + h;

	            m_container[pos] = Instantiate(prefab_container);
		        m_container[pos].Initialize(drops[pos].rarity, container_ofs_x[ofs_tbl_h[horz - 1] + h], container_ofs_y[ofs_tbl_v[vert - 1] + v], drops[pos].new_drop_code);

                StartCoroutine(LoadBackgroundTexture(pos, drops[pos].drop_id, drops[pos].type));
                StartCoroutine(LoadBackgroundWideTexture(pos, drops[pos].drop_id, drops[pos].type));

			}

			num ++;
			total_count -= 4;
		}

		m_drops = drops;
	}
	
	/// <summary>
	/// Type 2 drops add their count to the UpperBarJSON funds when the Teltarel object exists.
	/// After a box opens the result is false; it is true only when no box is left.
	/// </summary>
	public bool OpenBox()
	{
		if (m_count >= m_container.Length) return true;

		m_container[m_count].BoxOpen();

		if(m_drops[m_count].type == 2)
		{
			GameObject obj = GameObject.Find("Teltarel");
			if(obj != null)
			{
				obj.GetComponentInParent<UpperBarJSON>().AddFunds(m_drops[m_count].count);
			}
		}

		m_count ++;
		return m_container.Length < m_count;
	}

	public bool IsOpenBox()
	{
		int pos = m_count - 1;

		if (pos < 0 || pos >= m_container.Length) return true;

		return m_container[pos].IsOpenBox();
	}

	/// <summary>
	/// Must run every frame: GetMouseButtonDown only reports the press frame that closes the popup
	/// and moves to the next box.
	/// </summary>
	public bool IsFinishDetail()
	{
		if(!IsOpenBox())
		{
			return false;
		}

		if(m_detail == null)
		{
			m_detail = Instantiate(prefab_detail);
			m_detail.Initialize(m_drops[m_count - 1], m_container[m_count - 1]);
		}else if(Input.GetMouseButtonDown(0))
		{
			m_detail.Close();
			m_container[m_count - 1].ChangeItemTexture(m_drops[m_count - 1]);
			m_detail = null;

			return true;
		}

		return false;
	}

	public void Close()
	{
		UITweener uit = transform.GetChild(0).GetComponent<UITweener>();
		uit.ResetToBeginning();
		uit.PlayReverse();

		Destroy(gameObject,1);
	}

    /// <summary>
    /// Type 1 reads card/small/small_ plus the four-digit id through AssetManager. Other ids go to
    /// the server under card/item/. A null response clears the container texture, and a failure
    /// restarts this coroutine.
    /// </summary>
    private IEnumerator LoadBackgroundTexture(int no, int id, int type)
    {
        while (!Caching.ready) { yield return null; }

        // ファイル名生成
		string home;
		if(type == 1){ // ユニット
			home = "card/small/small_";
		}else{         // アイテム
			home = "card/item/";
		}
				

		if(type == 1){ // ユニット
	        AssetManager.LoadCacheOrDownLoadObject(string.Format("{0}{1:0000}.png", home, id), 1, typeof(Texture), (obj, info) =>
	        {
	            Texture2D texture = obj as Texture2D;
	            m_container[no].SetTexture(texture);
				m_container[no].type = type;
	        });
		}else{       // アイテム

			string path = "/img_gundam/" + FenvaTo.GameConfig.IMG_VER + home +string.Format("{0:0000}.png",id );
			BaseServerRequest req = ServerRequest.Create (FenvaTo.GameConfig.ServerDomain+path, ResponseType.Texture);
			req.SuccessRequestEvent	+= delegate(IServerRequest request, object response) {
				Texture2D tex = response as Texture2D;
				if( tex == null ){
	            	m_container[no].SetTexture(null);
				} else {
					m_container[no].SetTexture(tex);
					m_container[no].type = type;
				}
			};
			req.FailRequestEvent += delegate(IServerRequest request, string reason){
				StartCoroutine(LoadBackgroundTexture(no, id, type ));
			};
			
			StartCoroutine( req.Request( null ) );
		}

    }

	/// <summary>
	/// Fills m_wideTexture for the detail popup. Server failures are ignored.
	/// </summary>
	private IEnumerator LoadBackgroundWideTexture(int no, int id, int type)
    {
        while (!Caching.ready) { yield return null; }

        // ファイル名生成
		string home;
		if(type == 1){ // ユニット
			home = "card/mypage/mypage_";
		}else{         // アイテム
			home = "card/item/";
		}

		if(type == 1){ // ユニット
	        AssetManager.LoadCacheOrDownLoadObject(string.Format("{0}{1:0000}.png", home, id), 1, typeof(Texture), (obj, info) =>
	        {
	            Texture2D texture = obj as Texture2D;
	            m_container[no].m_wideTexture = texture;
	            m_container[no].type = type;
	        });
		} else {     // アイテム
	        string path = "/img_gundam/" + FenvaTo.GameConfig.IMG_VER
				+home+string.Format("{0:0000}.png", id ); 
			BaseServerRequest req = ServerRequest.Create (FenvaTo.GameConfig.ServerDomain+path, ResponseType.Texture);
			req.SuccessRequestEvent += delegate(IServerRequest request, object response) {
				Texture2D tex = response as Texture2D;
				if( tex == null ){
	            	m_container[no].m_wideTexture = null;
				} else {
					m_container[no].m_wideTexture = tex;
					m_container[no].type = type;
				}
			};
			req.FailRequestEvent += delegate(IServerRequest request, string reason){
			};
			
			StartCoroutine( req.Request( null ) );
		}
	}
		
    public bool IsFinishRead()
    {
    	return true;
    }
}
