/*
 * Holds the label references for the top status bar and handles its back button. The labels are
 * grouped in the serializable TeltaRelResponse so they can be assigned in the inspector.
 */
using System;
using UnityEngine;

namespace FenvaTo{
    public class DockUpBarJSON :MonoBehaviour {

        [System.Serializable]
        public class TeltaRelResponse {
            public UILabel name;
            public UILabel level;
            public UILabel energy;
            public UILabel energy_max;
            public UILabel attack_energy;
            public UILabel attack_energy_max;
            public UILabel defense_energy;
            public UILabel defense_energy_max;
            public UILabel exp;
            public UILabel next_level_exp;
            public UILabel friend;
            public UILabel friend_max;
            public UILabel yeen;
        }
        public TeltaRelResponse m_response;

        public void OnBackButtonClick(){
            // LoadingURL is a static member, so the home path set here is still there after the
            // scene change below.
            WebViewController.LoadingURL = WebViewController.Host + "/user/home/";
            // The WebView scene loads in the background while this bar's GameObject is destroyed
            // at once on the next line.
            Application.LoadLevelAsync( "WebView" );
            DestroyImmediate(gameObject);
        }

    }
}
