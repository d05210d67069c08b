using UnityEngine;
using System.Collections.Generic;
using FenvaTo;

public class DebugSceneScript : MonoBehaviour
{
    private Vector2 _scrollPos;
    private int _tmpIndex;
    private int _indexServerDomain;
    private int _indexAssetDomain;
    private int _indexBattleAssetDomain;
    
    private int _rowCount;
    private string[] _keys;
    private string[] _vals;
    private string[] _keysVals;

    readonly Dictionary<string, string> hostsDic = new Dictionary<string, string>
    {
        { "本番",        "http://i.game.example" },
        { "ステージング", "http://i-test.game.example" },
        { "開発マスター", "http://master.dev.example" },
        { "デバッグ", "http://debug.dev.example" },
        { "デバッグ2", "http://debug2.dev.example" },
        { "デバッグ3", "http://debug3.dev.example" },
        { "デバッグ4", "http://debug4.dev.example" },
        { "full_navtive_test", "http://dev-c-sub.dev.example/" },
        { "デバッグ_開発者A", "http://debug-dev-a.dev.example" },
        { "デバッグ_開発者B", "http://debug-dev-b.dev.example" },
        { "デバッグ_開発者C", "http://debug-dev-c.dev.example" },
        { "開発者A", "http://dev-a.dev.example/" },
        { "開発者A_2", "http://dev-a2.dev.example/" },
        { "開発者A_3", "http://dev-a3.dev.example/" },
        { "開発者A_4", "http://dev-a4.dev.example/" },
        { "開発者D", "http://dev-d.dev.example" },
        { "開発者B", "http://dev-b.dev.example" },
        { "開発者B_2", "http://dev-b2.dev.example" },
        { "開発者B_3", "http://dev-b3.dev.example" },
        { "開発者B_4", "http://dev-b4.dev.example" },
        { "開発者E", "http://dev-e.dev.example" },
        { "開発者E2", "http://dev-e2.dev.example" },
        { "開発者F", "http://dev-f.dev.example" },
        { "開発者G", "http://dev-g.dev.example" },
        { "開発者H", "http://dev-h.dev.example" },
        { "開発者I", "http://dev-i.dev.example" },
        { "開発者J", "http://dev-j.dev.example" },
        { "開発者C", "http://dev-c.dev.example" },
        { "開発者C_作業", "http://dev-c_work.dev.example" },
        { "開発者K", "http://dev-k.dev.example" },
        { "開発者L", "http://dev-l.dev.example" },
        { "開発者L_2", "http://dev-l2.dev.example" },
        { "開発者L_3", "http://dev-l3.dev.example" },
        { "開発者M", "http://dev-m.dev.example" },
        { "開発者N", "http://dev-n.dev.example" },
        { "開発者N2", "http://dev-n2.dev.example" },
        { "開発者O", "http://dev-o.dev.example" },
        { "開発者P", "http://dev-p.dev.example" },
        { "開発者Q", "http://dev-q.dev.example" },
        { "開発者R", "http://dev-r.dev.example" },
        { "開発者S", "http://dev-s.dev.example" },
        { "開発者T", "http://dev-t.dev.example" },
        { "開発者U", "http://dev-u.dev.example" },
        { "開発者V", "http://dev-v.dev.example" },
        { "開発者W", "http://dev-w.dev.example" },
        { "検証チーム", "http://qa-team.dev.example" },
    };

    readonly string[] ASSET_DOMAIN = {
        "http://mission.game.example",
        "http://debug.dev.example",
        "http://dev-j.dev.example",
    };

    readonly string[] BATTLE_ASSET_DOMAIN = {
        "http://img.game.example",
        "http://master.dev.example",
        "http://debug.dev.example",
    };

    private GUILayoutOption[] _optButton;
    private GUILayoutOption[] _optGridButton;
    private GUILayoutOption[] _optScrollView;

    private string debugMessage = string.Empty;

    public void Start()
    {
#if UNITY_EDITOR
#else
        if (!Debug.isDebugBuild)
#endif
        {
            Application.LoadLevel("LoadObjects");
            Destroy(gameObject);
        }

        _rowCount   = hostsDic.Count;
        _keys       = new string[_rowCount];
        _vals       = new string[_rowCount];
        _keysVals   = new string[_rowCount];

        hostsDic.Keys.CopyTo(_keys, 0);
        hostsDic.Values.CopyTo(_vals, 0);

        _optButton = new GUILayoutOption[] { GUILayout.Height(50f) };
        _optScrollView = new GUILayoutOption[] { GUILayout.ExpandWidth(true) };
        _optGridButton = new GUILayoutOption[] { GUILayout.ExpandWidth(true) };
        
        for (int i = 0; i < _rowCount; ++i) {
            _keysVals[i] = string.Format("  {0} {1}", _keys[i].PadRight(15,'　'), _vals[i]);
        }
    }
    
    private bool styleInited = false;
    
    private GUIStyle  _btnStyle;
    private GUIStyle  _vBarStyle;
    private GUIStyle  _hBarStyle;
    
    void InitStyle()
    {
        if (styleInited) { return; }
        
        _btnStyle = new GUIStyle(GUI.skin.button);
        _btnStyle.alignment = TextAnchor.MiddleLeft;
        _btnStyle.fixedHeight = 50f;
        
        _vBarStyle = new GUIStyle(GUI.skin.verticalScrollbar);
        _vBarStyle.fixedWidth = 40.0f;
        _vBarStyle.fixedHeight = 0;
        _vBarStyle.stretchHeight = false;
        _vBarStyle.stretchWidth = true;
        
        _hBarStyle = new GUIStyle(GUI.skin.horizontalScrollbar);
        _hBarStyle.fixedWidth = 0;
        _hBarStyle.fixedHeight = 40.0f;
        _hBarStyle.stretchWidth = false;
        _hBarStyle.stretchHeight = true;
        
        styleInited = true;
    }
    
    private void OnGUI()
    {
        if (Debug.isDebugBuild)
        {
            InitStyle();
            
            GUILayout.BeginVertical();
            
            if (GUILayout.Button("Go Initial Page", _optButton)) {
                Application.LoadLevel("LoadObjects");
            }
            
            if (GUILayout.Button("Login", _optButton)) {
                Application.LoadLevel("Login");
            }
            
            if (GUILayout.Button("Clear Cache", _optButton)) {
                Caching.CleanCache();
            }


            _scrollPos = GUILayout.BeginScrollView(_scrollPos, false, true, _hBarStyle,
                                                  _vBarStyle , _optScrollView);

            GUILayout.Label("Server Domain");
            _tmpIndex = GUILayout.SelectionGrid(_indexServerDomain, _keysVals, 1, _btnStyle, _optGridButton);
            if( _tmpIndex != _indexServerDomain ) {
                GameConfig.ServerDomain = _vals[_tmpIndex];
                _indexServerDomain = _tmpIndex;
            }

            GUILayout.Label("Asset Domain");
            _tmpIndex = GUILayout.SelectionGrid(_indexAssetDomain, ASSET_DOMAIN, 1, _btnStyle, _optGridButton);
            if( _tmpIndex != _indexAssetDomain ) {
                GameConfig.AssetBundleDomain = ASSET_DOMAIN[_tmpIndex];
                _indexAssetDomain = _tmpIndex;
            }

            GUILayout.Label("Battle Asset Domain");
            _tmpIndex = GUILayout.SelectionGrid(_indexBattleAssetDomain, BATTLE_ASSET_DOMAIN, 1, _btnStyle, _optGridButton);
            if (_tmpIndex != _indexBattleAssetDomain)
            {
                GameConfig.AssetBundleDomain = BATTLE_ASSET_DOMAIN[_tmpIndex];
                _indexBattleAssetDomain = _tmpIndex;
            }

            GUILayout.EndScrollView();

            debugMessage = "Server Domain is " + GameConfig.ServerDomain
                + "\nAsset Domain is " + GameConfig.AssetBundleDomain
                + "\nBattle Server Domain is " + GameConfig.AssetBundleDomain
                + "\nBattle Asset Domain is " + GameConfig.AssetBundleDomain
                 ;
            GUILayout.Label(debugMessage);

            GUILayout.EndVertical();
        }
    }
}
