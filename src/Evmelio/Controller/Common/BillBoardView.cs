/*
 * Renders the layers in _cullingMask through an off-screen camera that copies _targetCamera into a
 * RenderTexture. That texture is shown on this object's MeshRenderer through an Unlit/Texture
 * material. A caller must start the Init coroutine, which creates these resources and enables the
 * camera after the frame ends. Update moves that camera to follow the target camera each frame and
 * turns this object to face it, so both cameras must be set before updates run. ReleaseResources
 * destroys only what Init created and is called again on destroy.
 */
using UnityEngine;
using System.Collections;

namespace Evmelio.Controller.Common
{
    public class BillBoardView : MonoBehaviour
    {

        public int textureWidth = 128;
        public int textureHeight = 128;
        public int depthBuffer = 24;
        public RenderTextureFormat textureFormat = RenderTextureFormat.Default;
        public Camera _targetCamera = null;
        public Camera _camOffScreen = null;
        public RenderTexture _rt = null;
        public LayerMask _cullingMask;
        public Material _mat;
        /// <summary>
        /// Set once Init has created the camera, texture and material, so ReleaseResources never
        /// destroys references that were only assigned from outside.
        /// </summary>
        private bool _ownsResources;


        public BillBoardView() { }

        public void SetupBillboard()
        {

        }

        public IEnumerator Init()
        {
            // Calling Init again first frees the previous set before building a new one.
            ReleaseResources();
            var mr = GetComponent<MeshRenderer>();
            _mat = new Material(Shader.Find("Unlit/Texture"));
            _rt = new RenderTexture(textureWidth, textureHeight, depthBuffer, textureFormat);
            _mat.mainTexture = _rt;
            mr.material = _mat;
            var goCam = new GameObject("_offScreenCam", new System.Type[]{typeof(Camera)});
            _camOffScreen = goCam.GetComponent<Camera>();
            _ownsResources = true;
            // CopyFrom takes all settings from the target camera. The lines after it then replace
            // the mask, output texture, clear mode and rendering path.
            _camOffScreen.CopyFrom(_targetCamera);
            _camOffScreen.cullingMask = _cullingMask;
            _camOffScreen.targetTexture = _rt;
            _camOffScreen.clearFlags = CameraClearFlags.SolidColor;
            _camOffScreen.renderingPath = RenderingPath.UsePlayerSettings;
            // The off-screen camera is enabled only after the current frame ends.
            yield return new WaitForEndOfFrame();
            _camOffScreen.enabled = true;
        }
        IEnumerator Start()
        {
            yield return null;
        }

        void OnDestroy()
        {
            ReleaseResources();
        }

        private void ReleaseResources()
        {
            if (!_ownsResources) return;
            if (_camOffScreen != null) Destroy(_camOffScreen.gameObject);
            if (_rt != null) { _rt.Release(); Destroy(_rt); }
            if (_mat != null) Destroy(_mat);
            _ownsResources = false;
        }

        void Update()
        {
            _camOffScreen.transform.position = _targetCamera.transform.position;
            _camOffScreen.transform.localRotation = _targetCamera.transform.localRotation;
            // The forward axis points from the target camera toward this object, so the object
            // faces away from the camera along the line of sight.
            gameObject.transform.rotation = Quaternion.LookRotation(gameObject.transform.position - _targetCamera.transform.position);
        }

    }
}
