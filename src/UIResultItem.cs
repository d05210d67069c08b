/*
 * Shows the drops from a result as a grid of boxes and opens them one at a time. Initialize lays
 * out one container per drop and starts two image loads for each: a small image handed to the
 * container, and a wide image that the detail popup later reads from it. The caller then
 * alternates OpenBox with polling IsFinishDetail. m_count is the shared cursor into m_container
 * and m_drops.
 */
using UnityEngine;
using System.Collections;

using FenvaTo.ServerRequest;
using Evmelio.Api.Common;

public class UIResultItem : MonoBehaviour 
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
	/// The grid has up to four columns and one to three rows. ofs_tbl_h gives the start index in
	/// container_ofs_x for a row of 4, 3, 2 or 1 items, and ofs_tbl_v gives the start index in
	/// container_ofs_y for 1, 2 or 3 rows. With 6 drops, vert is 2; row 0 uses x indices 0 to 3 and
	/// y index 3, and row 1 uses x indices 7 and 8 and y index 4.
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

        // Rounds up to whole rows. With no drops, (0 - 1) / 4 truncates to 0, so vert is 1 and
        // that row holds no items.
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
			// Leaves the remaining count for the next row, so only the last row can be shorter
			// than four.
			total_count -= 4;
		}

		m_drops = drops;
	}

	/// <summary>
	/// Uses the same layout for server drop records. Each record is then copied into a ResultDrops
	/// so the rest of the class works on one type; is_first_seen is false here.
	/// </summary>
	public void Initialize(DropsBase[] drops)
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
                m_container[pos].Initialize(drops[pos].rarity, container_ofs_x[ofs_tbl_h[horz - 1] + h], container_ofs_y[ofs_tbl_v[vert - 1] + v], drops[pos].acquired_id);
								
                StartCoroutine(LoadBackgroundTexture(pos, drops[pos].detail.drop_id, drops[pos].type));				
                StartCoroutine(LoadBackgroundWideTexture(pos, drops[pos].detail.drop_id, drops[pos].type));				
			}
			num ++;
			total_count -= 4;
		}

		m_drops = new UIResultScript.ResultDrops[drops.Length];
		for (int i = 0; i < m_drops.Length; i++)
		{
			m_drops[i] = new UIResultScript.ResultDrops();
			m_drops[i].count = drops[i].detail.count;
			m_drops[i].drop_id = drops[i].detail.drop_id;
			m_drops[i].type    = drops[i].type;
			m_drops[i].rarity  = drops[i].detail.rarity;
		    m_drops[i].new_drop_code = drops[i].acquired_id;	
		    m_drops[i].is_first_seen = false;	
			m_drops[i].name = drops[i].detail.name;
		}
	}
	
	/// <summary>
	/// Opens the next box. For type 2 drops, it adds the count to the UpperBarJSON above the object
	/// named Teltarel, when that object exists. After a box opens, m_count is at most the container
	/// count, so the result is false; it is true only when called with every box already open.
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
		// Before any box is opened, pos is -1, which reports true.
		int pos = m_count - 1;

		if (pos < 0 || pos >= m_container.Length) return true;

		return m_container[pos].IsOpenBox();
	}

	/// <summary>
	/// Polled each frame. The first call after the box finishes opening creates the popup; a later
	/// frame with a mouse press closes it, swaps the container texture and returns true.
	/// GetMouseButtonDown only reports the press frame.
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
    /// Type 1 loads through AssetManager, so id 12 gives card/small/small_0012.png. Other types
    /// request ServerDomain plus /img_gundam/, IMG_VER and card/item/0012.png. A failed server
    /// request starts this coroutine again with the same arguments.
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
					m_container[no].m_wideTexture = null;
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
	/// Puts the larger image in m_wideTexture, where UIResultItemDetail polls for it. Server
	/// failures are only logged.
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
				Debug.Log( "Error " + reason );
			};
			
			StartCoroutine( req.Request( null ) );
		}
	}
	
	
    public bool IsFinishRead()
    {
    	return true;
    }
}
