/*
 * Runs a debug-build-only panel for choosing which backend server the game talks to. The static
 * domain fields hold the current choices, and Init and the Set methods push them into GameConfig.
 * Awake first fills three name/url lists from bundled JSON text resources. It then asks the
 * current GameConfig.ServerDomain for server info and replaces each list whose key appears in the
 * reply. OnGUI draws the current domain, a button back to the Login scene, a stats viewer toggle
 * and a three-column grid of server buttons built from serverList only. Pressing a server button
 * saves its url to PlayerPrefs and applies it through GameConfig.
 */
namespace Evmelio.Common.Util
{
	using UnityEngine;

	using FenvaTo.ServerRequest;

	using LitJson;

	using System.Collections.Generic;

	using FenvaTo;

	public class DevelopSettingsController : MonoBehaviour
	{
		/// <summary>
		/// Shown on the line below the current server domain in the panel's text field; it is
		/// public and static, so code outside this class can set it.
		/// </summary>
		public static string message = string.Empty;

		/// <summary>
		/// PlayerPrefs key the chosen server url is written under when a server button is pressed;
		/// this class writes it but never reads it.
		/// </summary>
		public const string DEV_SERVER_DOMAIN = "debServerDomain";

		/// <summary>
		/// Current backend domain. Init replaces it only with a non-empty value, and the server
		/// buttons in OnGUI overwrite it with the pressed entry's url.
		/// </summary>
		public static string serverDomain = "http://devserver.example"; //初期値

		public static string reviewDomain = "https://audit.example"; //審査用サーバ

		public static string httpsDomain = "https://api.example"; //https対応サーバ

		/// <summary>
		/// アセットサーバのドメイン
		/// </summary>
		public static string assetServerDomain = "http://cdn.example";

		/// <summary>
		/// Joined after GameConfig.ServerDomain and a slash to form the server info url, so a
		/// domain D requests D + "/dev/server_info/".
		/// </summary>
		private string serverInfoPath = "dev/server_info/"; 

		/// <summary>
		/// Static, so the stats toggle state is shared by every instance of this component rather
		/// than reset with each one.
		/// </summary>
		private static bool useStatsView;

		/// <summary>
		/// Layout resolution the panel is designed for. OnGUI scales by screen size divided by
		/// this, so a 960x1440 screen scales both axes by 2.
		/// </summary>
		private Vector2 guiScreenSize = new Vector2(480, 720);

		// サーバ一覧で使用
		private List<string[]> serverList;

		/// <summary>
		/// Each entry is a two-element array holding a name at index 0 and a url at index 1. Awake
		/// fills this list and the one below, but OnGUI does not draw them.
		/// </summary>
		private List<string[]> assetServerList;

		private List<string[]> battleAssetServerList;

		private Vector2 scrollPosition;

		private Font _guiFont;
		/// <summary>
		/// Loads the font from Resources on first access and caches it; if the load returns null,
		/// the next access tries again.
		/// </summary>
		public Font GUIFont
		{
			get
			{
				if(_guiFont == null)
				{
					_guiFont = Resources.Load<Font>("Font/FOT-NewRodinPro-B");
				}
				return _guiFont;
			}
		}

		public static void SetDevelopServer()
		{
			GameConfig.SetDevelopServer(serverDomain);
		}

		public static void SetDevelopAssetServer()
		{
			GameConfig.SetDevelopAssetServer(assetServerDomain);
		}

		public static void SetReviewDomain()
		{
			GameConfig.SetDevelopEnviroment(reviewDomain);
		}

		public static void SetHttpsDomain()
		{
			GameConfig.SetHttpsEnviroment(httpsDomain);
		}

		static BaseServerRequest.FailEventHandler cqf;

		/// <summary>
		/// Both setters run even when the argument is null or empty, so the existing serverDomain
		/// and assetServerDomain are still pushed into GameConfig.
		/// </summary>
		public static void Init(string serverDomain)
		{
			if(!string.IsNullOrEmpty(serverDomain))
			{
				DevelopSettingsController.serverDomain = serverDomain;
			}
			SetDevelopServer();
			SetDevelopAssetServer();
		}

		void Awake()
		{
			// サーバリスト取得
			TextAsset jsonText = Resources.Load<TextAsset>("Text/DevelopSettings/server_path");
			// The bundled JSON must be an array of string arrays in the [name, url] form; loading
			// it first gives the panel entries even if the request below fails.
			serverList = JsonMapper.ToObject<List<string[]>>(jsonText.text);

			// アセットサーバリスト取得
			TextAsset assetServerJsonText = Resources.Load<TextAsset>("Text/DevelopSettings/asset_server_path");
			assetServerList = JsonMapper.ToObject<List<string[]>>(assetServerJsonText.text);

			// バトルアセットサーバリスト取得
			TextAsset battleAssetServerJsonText = Resources.Load<TextAsset>("Text/DevelopSettings/battle_asset_server_path");
			battleAssetServerList = JsonMapper.ToObject<List<string[]>>(battleAssetServerJsonText.text);
			// ----------------------------------------------------
			// サーバから上の情報を取得して上書きする.
			// ----------------------------------------------------
			var serverInfoRequest = ServerRequest.Create(GameConfig.ServerDomain + "/" + serverInfoPath, 
				ResponseType.Text);
			// Each list is cleared and rebuilt only when its key is present in the reply, so a
			// missing key keeps the bundled entries. Every element must be an object with string
			// "name" and "url" fields.
			serverInfoRequest.SuccessRequestEvent += (serverRequest, response) =>
			{
				// The response is cast to string because the request was created with
				// ResponseType.Text; a reply that is not a JSON object gives null and changes
				// nothing.
				var cahcheResult = MiniJSON.Json.Deserialize((string)response) as Dictionary<string, object>;

				if( cahcheResult != null)
				{
					if(cahcheResult.ContainsKey("servers"))
					{
						serverList.Clear();
						var servers = cahcheResult["servers"] as System.Collections.IList;

						for (int i = 0; i < servers.Count ; i++)
						{
							var server = new string[2];
							var serverData = servers[i] as System.Collections.IDictionary;

							server[0] = (string)serverData["name"];
							server[1] = (string)serverData["url"];

							serverList.Add(server);
						}
					}

					if(cahcheResult.ContainsKey("asset_servers"))
					{
						assetServerList.Clear();
						var hotfixList = cahcheResult["asset_servers"] as System.Collections.IList;

						for (int i = 0; i < hotfixList.Count ; i++)
						{
							var server = new string[2];
							var serverData = hotfixList[i] as System.Collections.IDictionary;

							server[0] = (string)serverData["name"];
							server[1] = (string)serverData["url"];

							assetServerList.Add(server);
						}
					}

					if(cahcheResult.ContainsKey("battle_asset_servers"))
					{
						battleAssetServerList.Clear();
						var hotfixList = cahcheResult["battle_asset_servers"] as System.Collections.IList;

						for (int i = 0; i < hotfixList.Count ; i++)
						{
							var server = new string[2];
							var serverData = hotfixList[i] as System.Collections.IDictionary;

							server[0] = (string)serverData["name"];
							server[1] = (string)serverData["url"];

							battleAssetServerList.Add(server);
						}
					}
				}
			};
			// On failure the reason is only logged, and the lists stay as loaded from resources.
			serverInfoRequest.FailRequestEvent += (serverRequest, reason) =>
			{
				Debug.Log("Error " + reason);
			};
			// The request runs as a coroutine owned by this MonoBehaviour, so it stops if this
			// object is deactivated or destroyed.
			StartCoroutine(serverInfoRequest.Request());
		}

		void OnGUI()
		{
			// Outside debug builds nothing is drawn, but the GUI matrix is still reset.
			if (!Debug.isDebugBuild)
			{
				GUI.matrix = Matrix4x4.identity;
				return;
			}

			GUI.skin.font = this.GUIFont;
			GUI.skin.button.fontSize = 12;

			GUIUtility.ScaleAroundPivot(new Vector2(Screen.width / guiScreenSize.x, Screen.height / guiScreenSize.y), Vector2.zero);
			GUILayout.BeginArea(new Rect(0, 0, 420, 640));
			GUILayout.BeginVertical();

			GUILayout.TextField(
				GameConfig.ServerDomain + "\n" +
				message,
				GUILayout.Height(50)
			);

			GUILayout.BeginHorizontal();
			// ログイン画面に戻る
			if ( GUILayout.Button("<< Back Login ", GUILayout.Height(40)) )
			{
				Application.LoadLevel("Login");
			}

			if ( GUILayout.Button("Stats View", GUILayout.Height(40)) )
			{
				// The existing viewer is destroyed before a new one is created, so turning the
				// view on never leaves two viewers; the new one is placed at x 150.
				if(!useStatsView)
				{
					StatsViewer.Destroy();
					var obj = StatsViewer.Create(true);
					obj.position.x = 150f;
				}
				else
				{
					StatsViewer.Destroy();
				}

				useStatsView = !useStatsView;
			}
			GUILayout.EndHorizontal();

			GUILayout.EndVertical();

			GUILayout.Label("Select Server");
			scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.Height(500));
			// count is the number of buttons in the current row. A horizontal group opens at 0 and
			// closes at 3, so seven servers give rows of 3, 3 and 1, and the last row is closed
			// after the loop.
			var count = 0;
			foreach (var server_ in serverList)
			{
				if(count == 0)
				{
					GUILayout.BeginHorizontal();
				}

				if ( GUILayout.Button(server_[0], GUILayout.Height(40), GUILayout.Width(120)) )
				{	
					// The pressed url becomes the current domain, is saved to PlayerPrefs and is
					// applied right away.
					serverDomain = server_[1];

					PlayerPrefs.SetString(DEV_SERVER_DOMAIN, serverDomain);

					SetDevelopServer();
				}

				count++;

				if(count == 3)
				{
					GUILayout.EndHorizontal();
					count = 0;
				}
			}

			if(count != 0)
			{
				GUILayout.EndHorizontal();
			}

			GUILayout.EndScrollView();
			GUILayout.EndArea();
			// Resets the scaling from ScaleAroundPivot so it does not carry over to other GUI
			// drawing.
			GUI.matrix = Matrix4x4.identity;
		}
	}	
}
