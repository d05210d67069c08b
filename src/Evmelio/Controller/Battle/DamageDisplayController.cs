/*
 * Shows a damage number on seven digit sprites under child objects Number_1 to Number_7, where key
 * 1 is the ones digit. PlayDamageAnimation clamps the value and sizes the layout to its digit
 * count. It then scrambles the digits through InvokeRepeating until an Invoke after delay runs
 * StopChangeNumber, which cancels the scramble and writes the real digits. A value that truncates
 * to zero or below shows "MISS" on four sprites at once. ShowMissSprite shows those letters
 * without stopping any running scramble.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace Evmelio.Controller.Battle
{
    /// <summary>
    /// ダメージ表示クラス
    /// </summary>
    public class DamageDisplayController : MonoBehaviour
    {

        private int _damage;
        private int maxLength;
        public bool isFriendFlg = false;
        private float[] spriteSize = 
        {
        0,34f,34f,34f,34f,34f,34f,34f
        };
        /// <summary>
        /// The x position read in Awake. Each layout offsets from it, so repeated calls do not add
        /// up.
        /// </summary>
        private float damageBaseVectorX;
        private Dictionary<int,UISprite> spriteDictionary = new Dictionary<int, UISprite>();


        void Awake()
        {
            damageBaseVectorX = this.gameObject.transform.localPosition.x;
            spriteDictionary.Add(1, this.gameObject.transform.Find("Number_1").GetComponent<UISprite>());
            spriteDictionary.Add(2, this.gameObject.transform.Find("Number_2").GetComponent<UISprite>());
            spriteDictionary.Add(3, this.gameObject.transform.Find("Number_3").GetComponent<UISprite>());
            spriteDictionary.Add(4, this.gameObject.transform.Find("Number_4").GetComponent<UISprite>());
            spriteDictionary.Add(5, this.gameObject.transform.Find("Number_5").GetComponent<UISprite>());
            spriteDictionary.Add(6, this.gameObject.transform.Find("Number_6").GetComponent<UISprite>());
            spriteDictionary.Add(7, this.gameObject.transform.Find("Number_7").GetComponent<UISprite>());
        }
        public void OnDestroy()
        {
            spriteDictionary.Clear();
            spriteDictionary = null;
        }




        /// <summary>
        /// ダメージの数字表示
        /// </summary>
        /// <param name="damage">ダメージ値</param>
        /// <param name="delay">演出時間</param>
        public void PlayDamageAnimation(float damage, float delay)
        {
            // Values from 9999999 up are clamped to the seven-digit maximum. Others are truncated,
            // so 0.9 becomes 0 and takes the MISS branch.
            _damage = (damage >= 9999999f) ? 9999999 : (int)damage;
            maxLength = _damage.ToString().Length;
            if (_damage > 0)
            {
                RayoutChange(maxLength);
                // A 0.01 s interval is shorter than most frames, so the scramble in practice
                // changes about once per frame until StopChangeNumber runs.
                InvokeRepeating("StartChangeNumber", 0.0f, 0.01f);
                Invoke("StopChangeNumber", delay);
            }
            else
            {
                RayoutChange(4);
                StopChangeNumber();
            }
            
        }
        /// <summary>
        /// Key 4 is the leftmost of the four shown sprites, so the letters read M, I, S, S from
        /// left to right.
        /// </summary>
        public void ShowMissSprite()
        {
            RayoutChange(4);
            this.spriteDictionary[4].spriteName = "M";
            this.spriteDictionary[3].spriteName = "I";
            this.spriteDictionary[2].spriteName = "S";
            this.spriteDictionary[1].spriteName = "S";
        }



        #region"Private関数"
        /// <summary>
        /// 数字の変動演出
        /// </summary>
        private void StartChangeNumber()
        {
            foreach (UISprite sprite in spriteDictionary.Values)
            {
                // Random.Range with int arguments excludes its upper bound, so scrambled digits
                // run from 0 to 8.
                sprite.spriteName = UnityEngine.Random.Range(0, 9).ToString();
            }
        }
        /// <summary>
        /// 本来の数字表示
        /// </summary>
        private void StopChangeNumber()
        {

            // CancelInvoke with no arguments stops the repeating scramble and any pending stop
            // call on this component.
            CancelInvoke();
            if (_damage > 0)
            {
                int changeNumber = _damage;
                // All seven keys are written, including hidden ones. For 1234, key 3 gets 1234 %
                // 1000 / 100 = 2 and keys 5 to 7 get 0.
                foreach (int position in spriteDictionary.Keys)
                {
                    int restNumber = FindPosition(changeNumber, position);
                    spriteDictionary[position].spriteName = restNumber.ToString();
                }
            }
            else
            {
                this.spriteDictionary[4].spriteName = "M";
                this.spriteDictionary[3].spriteName = "I";
                this.spriteDictionary[2].spriteName = "S";
                this.spriteDictionary[1].spriteName = "S";
            }


        }
        /// <summary>
        /// 引数で指定されたその桁の整数値
        /// </summary>
        private int FindPosition(int damage, int position)
        {
            // a and b are 10^position and 10^(position-1). For position 1 this gives damage % 10 /
            // 1, the ones digit.
            int a = (int)Mathf.Pow(10, position);
            int b = (int)Mathf.Pow(10, position - 1);
            return (damage % a / b);
        }
        /// <summary>
        /// 各スプライトの初期設定
        /// </summary>
        private void RayoutChange(int length)
        {
            // Each missing digit shifts the object left by half a 34-unit sprite. For 4 digits the
            // x becomes base - 3 * 17 = base - 51.
            this.gameObject.transform.localPosition = new Vector3(damageBaseVectorX - (7 - length) * 34f / 2f, this.gameObject.transform.localPosition.y, 0f);
            foreach (int Key in spriteDictionary.Keys)
            {
                // Only keys up to length are shown, which hides the high-order positions beyond
                // the number's digits.
                if (Key <= length) 
                {
                    spriteDictionary[Key].enabled = true;
                }
                else
                {
                    spriteDictionary[Key].enabled = false;
                }
            }
        }

        #endregion

    }
}
