/*
 * Shows a number of up to seven digits on sprites Number_1 to Number_7, where key 1 is the ones
 * digit, in a colour the caller can set. PlayAnimation clamps the value, lays out and tints the
 * visible digits, and then scrambles them via InvokeRepeating. After delay, StopChangeNumber
 * cancels the scramble and writes the real digits. A value of zero or below shows "MISS" at once.
 * SetDisplayColor only stores the colour, so it takes effect at the next layout from PlayAnimation
 * or ShowMissSprite.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Evmelio.Controller.Battle
{
    /// <summary>
    /// ダメージ表示クラス
    /// </summary>
    public class NumberDisplayController : MonoBehaviour
    {

        private int _currentValue;
        private int _maxLength;
        /// <summary>
        /// The x position read in Awake, which every layout offsets from, so repeated layouts do
        /// not drift.
        /// </summary>
        private float _currentVecX;
        /// <summary>
        /// Defaults to white until SetDisplayColor is called.
        /// </summary>
        Color32 _targetClr = Color.white;
        private Dictionary<int, UISprite> _spriteDictionary = new Dictionary<int, UISprite>();


        void Awake()
        {
            _currentVecX = this.transform.localPosition.x;
            _spriteDictionary.Add(1, this.transform.Find("Number_1").GetComponent<UISprite>());
            _spriteDictionary.Add(2, this.transform.Find("Number_2").GetComponent<UISprite>());
            _spriteDictionary.Add(3, this.transform.Find("Number_3").GetComponent<UISprite>());
            _spriteDictionary.Add(4, this.transform.Find("Number_4").GetComponent<UISprite>());
            _spriteDictionary.Add(5, this.transform.Find("Number_5").GetComponent<UISprite>());
            _spriteDictionary.Add(6, this.transform.Find("Number_6").GetComponent<UISprite>());
            _spriteDictionary.Add(7, this.transform.Find("Number_7").GetComponent<UISprite>());
        }

        /// <summary>
        /// 数字表示色設定
        /// </summary>
        /// <param name="newClr">表示色</param>
        public void SetDisplayColor(Color32 newClr)
        {
            _targetClr = newClr;
        }
        /// <summary>
        /// ダメージの数字表示
        /// </summary>
        /// <param name="applyValue">表示する値</param>
        /// <param name="delay">演出時間</param>
        public void PlayAnimation(long applyValue, float delay)
        {
            // The long is compared against 9999999 and clamped to that seven-digit maximum.
            // Smaller values are cast to int, and 0 or below leads to the MISS display.
            _currentValue = (applyValue >= 9999999f) ? 9999999 : (int)applyValue;
            _maxLength = _currentValue.ToString().Length;
            if (_currentValue > 0)
            {
                RayoutChange(_maxLength);
                // Scrambles about once per frame, since 0.01 s is shorter than most frames, until
                // the delayed StopChangeNumber cancels it.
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
        /// MISS時表示
        /// </summary>
        public void ShowMissSprite()
        {
            // Lays out four sprites, so key 4 on the left gets "M" and key 1 on the right gets
            // "S". Any running scramble is not cancelled here.
            RayoutChange(4);
            this._spriteDictionary[4].spriteName = "M";
            this._spriteDictionary[3].spriteName = "I";
            this._spriteDictionary[2].spriteName = "S";
            this._spriteDictionary[1].spriteName = "S";
        }

        #region"Private関数"
        /// <summary>
        /// 数字の変動演出
        /// </summary>
        private void StartChangeNumber()
        {
            foreach (UISprite sprite in _spriteDictionary.Values)
            {
                // Int Random.Range excludes its upper bound, so the scrambled digits run from 0 to
                // 8.
                sprite.spriteName = UnityEngine.Random.Range(0, 9).ToString();
            }
        }
        /// <summary>
        /// 本来の数字表示
        /// </summary>
        private void StopChangeNumber()
        {

            // With no arguments, this cancels every Invoke on this component, both the scramble
            // and a pending stop.
            CancelInvoke();
            if (_currentValue > 0)
            {
                int changeNumber = _currentValue;
                foreach (int position in _spriteDictionary.Keys)
                {
                    // Every key is written, hidden ones included. For 507, key 2 gets 507 % 100 /
                    // 10 = 0 and key 3 gets 5.
                    int restNumber = FindPosition(changeNumber, position);
                    _spriteDictionary[position].spriteName = restNumber.ToString();
                }
            }
            else
            {
                this._spriteDictionary[4].spriteName = "M";
                this._spriteDictionary[3].spriteName = "I";
                this._spriteDictionary[2].spriteName = "S";
                this._spriteDictionary[1].spriteName = "S";
            }


        }
        /// <summary>
        /// 引数で指定されたその桁の整数値
        /// </summary>
        private int FindPosition(int applyValue, int position)
        {
            // With a = 10^position and b = 10^(position-1), position 1 returns the ones digit.
            int a = (int)Mathf.Pow(10, position);
            int b = (int)Mathf.Pow(10, position - 1);
            return (applyValue % a / b);
        }
        /// <summary>
        /// 各スプライトの初期設定
        /// </summary>
        private void RayoutChange(int length)
        {
            // The object moves left by 17 units per missing digit out of seven. For 3 digits that
            // is base - 68.
            transform.localPosition = new Vector3(_currentVecX - (7 - length) * 34f / 2f, transform.localPosition.y, 0f);
            foreach (int Key in _spriteDictionary.Keys)
            {
                if (Key <= length) 
                {
                    _spriteDictionary[Key].enabled = true;
                    // The colour is applied only to the sprites shown. Hidden sprites keep
                    // whatever tint they had before.
                    _spriteDictionary[Key].color = _targetClr;
                }
                else
                {
                    _spriteDictionary[Key].enabled = false;
                }
            }
        }

        #endregion

    }
}
