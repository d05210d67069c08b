/*
 * Holds a texture sheet and one rectangle per direction, and points a UITexture at the sheet with
 * a chosen rectangle as its UV area; the data comes from Init or the serialized fields.
 */
using UnityEngine;

namespace Evmelio.Chronicle
{
    public class IsometricSprite : MonoBehaviour
    {
        #region Variables

        [SerializeField]
        private Texture2D _textureSheet;
        [SerializeField]
        private Rect[] _rectSheet;
        [SerializeField]
        private float _fov;
        #endregion

        #region Methods

        public int GetFOV()
        {
            return Mathf.RoundToInt(_fov);
        }

        public bool IsLargeMS
        {
            get
            {
                return _fov >= 10f;
            }
        }

        public void Init(Texture2D sheet, Rect[] rects, float fov)
        {
            _textureSheet = sheet;
            _rectSheet = rects;
            _fov = fov;
        }

        public int GetNumberOfDirections()
        {
            return _rectSheet != null ? _rectSheet.Length : 0;
        }

        public void SetSprite(UITexture _targetTexture, int index)
        {
            _targetTexture.mainTexture = _textureSheet;
            // index must lie between 0 and GetNumberOfDirections() - 1, or the array access
            // throws.
            _targetTexture.uvRect = _rectSheet[index];
        }
        #endregion
    }

}
