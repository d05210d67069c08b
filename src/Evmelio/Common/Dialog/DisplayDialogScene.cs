/*
 * Plays a scripted dialogue scene. Character name and pages of lines come from a JSON text asset,
 * and each click advances one line through AutoTextInput. deserialize fills dialogDatas and then
 * calls init, which sets label styles and shows the first page. After that, chgView steps
 * serifIndex through the current page's lines and index through the pages. It calls the
 * overridable finalize hook when all pages are used up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

using Evmelio.Common;

namespace Evmelio.Common.Dialog
{
    public class DisplayDialogScene : MonoBehaviour {

        #region public member variables
        public UILabel label_name;
        public UILabel label_text;
        public UISprite img_master;

        protected string chara_name;
        /// <summary>
        /// Pages are kept in JSON order. index picks the page, and serifIndex picks the line within
        /// it.
        /// </summary>
        protected ArrayList dialogDatas = new ArrayList();
        protected int index = 0;
        protected int dataCount = 0;
        protected int serifIndex = 0;
        protected string[] serifs;
        protected int serifLength;
        protected Animator bAnitor;
        protected string speech_text;
        #endregion

        /// <summary>
        /// One page: an image name and the lines spoken on it.
        /// </summary>
        protected class DialogData
        {
            public string imgPath;
            public string[] serifs;
        }

        #region protected methods
        /// <summary>
        /// Both labels are registered with AutoTextInput before any text is set on them.
        /// </summary>
        protected virtual void Awake ()
        {
            AutoTextInput.Instance.setLabel(this.label_name);
            AutoTextInput.Instance.setLabel(this.label_text);
        }

        protected virtual void Update()
        {
            AutoTextInput.Instance.updateText();
        }

        /// <summary>
        /// Expects "name" and "datas" keys, with each datas element holding "imgPath" and a
        /// "serifs" array. A missing datas or serifs list gives null, and reading Count on it
        /// throws. The local dataCount shadows the field, which is set later in init.
        /// </summary>
        protected void deserialize(IDictionary jsonDict)
        {
            // 読み込んだjsonを解析
            // 台詞　などはリストの方に格納

            chara_name = (string)jsonDict["name"];
            IList datas = jsonDict["datas"] as IList;
            int dataCount = datas.Count;

            for(int i=0; i<dataCount; i++)
            {
                DisplayDialogScene.DialogData dialogData = new DisplayDialogScene.DialogData();
                IDictionary data = datas[i] as IDictionary;
                dialogData.imgPath = data["imgPath"] as string;
                IList serifArray = data["serifs"] as IList;
                dialogData.serifs = new string[serifArray.Count];
                for (int j = 0; j < serifArray.Count; j++)
                {
                    dialogData.serifs[j] = (string)serifArray[j];
                }

                // Entries are appended, so a second deserialize call adds to the pages already
                // loaded.
                this.dialogDatas.Add(dialogData);
            }


            init();
        }
        
        /// <summary>
        /// The resource path is plain concatenation: path "Dialog/" with fileName "intro" loads
        /// "Dialog/intro". A missing asset leaves ta null, and ta.text throws.
        /// </summary>
        protected virtual IDictionary getJson(string fileName, string path)
        {
            TextAsset ta = Resources.Load(path + fileName) as TextAsset;
            string jsonString = ta.text;

            IDictionary jsonDict = Json.Deserialize(jsonString) as IDictionary;
            return jsonDict;
        }

        protected void init()
        {
            dataCount = dialogDatas.Count;

            // font style
            setFontStyle(this.label_name, 26, 1,0);
            setFontStyle(this.label_text, 26, 2, 8);
            // name
            setText(this.label_name, chara_name);

            // Shows the page at index, which is 0 on first use. serifIndex is still at its initial
            // 0.
            setView(index);
            bAnitor = GetComponent<Animator>();
        }

        protected void OnEnable()
        {
            // NGUI's fallThrough sends clicks that hit no other collider to this object, which is
            // how OnClick fires anywhere on screen.
            UICamera.fallThrough = gameObject;
        }

        protected void OnDisable()
        {
            UICamera.fallThrough = null;
        }

        protected void OnClick()
        {
            chgView();
        }

        protected virtual void chgView()
        {
            // While a line is still being typed out, a click passes the same line with false
            // instead of advancing.
            if(AutoTextInput.is_start_speech)
            {
                AutoTextInput.Instance.setText(speech_text , false);
            }
            else
            {
              int ss = ++serifIndex;
                if(ss >= serifLength)
                {
                  if((index += 1) < dataCount)
                  {
                    serifIndex = 0;
                    setView(index);
                  }else{
                    // index and serifIndex stay past the end, so each later click reaches finalize
                    // again.
                    finalize();
                  }
                }else{
                    setSerif();
                }
            }
        }

        protected virtual void setView(int i)
        {
            // setView does not reset serifIndex; its callers set it to 0 first.
            serifs = (dialogDatas[i] as DialogData).serifs;
            serifLength = serifs.Length;

            // 台詞
            setSerif();
        }

        protected void setSerif() {
            speech_text = serifs[serifIndex];

            AutoTextInput.Instance.setText(speech_text , true);
        }


        protected void setImage(string str)
        {
            img_master.spriteName = str;
        }

        protected void setText(UILabel label, string str)
        {
            label.text = str;
        }

        void setFontStyle(UILabel label, int fontsize, int sX, int sY)
        {
            label.fontSize = fontsize;
            label.spacingX = sX;
            label.spacingY = sY;
        }

        // shuryou 
        protected virtual void finalize()
        {
        }
        #endregion

        #region public methods


		// sound
        public void play_sound_window_in()
        {
        }

		// next_event
		public void openingEnd()
		{
		}

        public void serifStart()
        {
            AutoTextInput.Instance.setLabel(this.label_text);
        }


        #endregion
    }

}
