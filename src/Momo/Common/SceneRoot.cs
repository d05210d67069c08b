/*
 * Scene root: the first one to wake starts BootManager initialisation with Boot as its callback,
 * and later ones call Boot directly, which registers the GameObject with SceneManager.
 */
using UnityEngine;
using Momo.Util;
using UnityEngine.Events;

namespace Momo.Common
{
    /// <summary>
    /// シーンルート
    /// </summary>
    public class SceneRoot : BaseMonobehaviour
    {
        public int targetFrameRate = Config.TARGET_FRAME_RATE;

        /// <summary>
        /// This is static, so it survives scene loads, and Init always returns true, so the boot
        /// path runs only once.
        /// </summary>
        private static bool BOOT = false;

        protected override void Awake()
        {
            base.Awake();
            if (!BOOT)
            {
                BOOT = BootManager.Init(Boot);
            }
            else
            {
                Boot();
            }
        }

        protected virtual void Boot()
        {
            // シーンマネージャ登録
            SceneManager.Instance.Register(gameObject);
        }

        protected virtual void Start()
        {
            Application.targetFrameRate = targetFrameRate;
        }
    }
}
