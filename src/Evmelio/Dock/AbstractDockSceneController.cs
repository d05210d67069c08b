/*
 * Shared base for dock screens: it subscribes to the common menu, hides the main panel when
 * certain menu entries are clicked, and builds JSON requests with a 30-second timeout. Their
 * success handler copies the response's error block into DockResponseManager and stores the data
 * only when no error is shown. AddCommonEvent adds loading dismissal and error popups to such a
 * request.
 */
using UnityEngine;
using System.Collections;
using FenvaTo.ServerRequest;
using Evmelio.Common;

namespace Evmelio.Dock
{
    public abstract class AbstractDockSceneController : AbstractSceneController
    {
        public UIPanel mainContainerPanel;

        protected override void Awake()
        {
            base.Awake();

            if (commonMenuManager != null)
            {
                // Subscribing only when commonMenuManager exists lets scenes without the common
                // menu still run this Awake.
                commonMenuManager.onClick += OnClickMenu;
                
                commonMenuManager.SetBackgroundPosition(CommonMenuManager.MenuType.DOCK);
            }
        }

        protected override void OnClickMenu(CommonMenuManager.MenuType type)
        {
            // Only these three menu types hide the panel, by alpha rather than by deactivating it;
            // other types leave it visible.
            if (type == CommonMenuManager.MenuType.DOCK || type == CommonMenuManager.MenuType.GACHA || type == CommonMenuManager.MenuType.MENU)
            {
                mainContainerPanel.alpha = 0;
            }
        }

        protected ServerRequestJson CreateCommonRequest(string url, ResponseType requestType, bool parseJson = true)
        {
            var request = ServerRequest.NewJsonRequest(url, requestType, 0, 30.0f);
            
            request.SuccessRequestEvent += ((ServerRequestJson req, System.Collections.IDictionary jsonResponse) => {
                DockResponseManager.m_response = new DockResponse();
                DockResponseManager.m_response.error = new Error();
                // The boxed error_code is unboxed as long, which needs the parser to have stored
                // it as a long, and is then narrowed to int.
                var jsonError = jsonResponse["error"] as System.Collections.IDictionary;
                DockResponseManager.m_response.error.error_code 
                    = (int) ((long)jsonError["error_code"]);
                DockResponseManager.m_response.error.error_message
                    = (string)jsonError["error_message"];
                
                // An error shows only when the code is nonzero and the message is non-empty; code
                // 5 with an empty message goes to the else branch, and its data is stored like a
                // success.
                if (DockResponseManager.m_response.error.error_code != 0 &&
                    DockResponseManager.m_response.error.error_message != string.Empty ) {
                    SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(DockResponseManager.m_response.error.error_code, 
                                                                            DockResponseManager.m_response.error.error_message,
                                                                            null, string.Empty);
                } else {
                    DockResponseManager.SetData(jsonResponse);

                    DockResponseManager.needToGetUnitsData = false;
                }
            });
            request.SuppressAllError();

            return request;
        }

        /// <summary>
        /// Every outcome dismisses the loading indicator; failures then show
        /// ERROR_CODE_REQUEST_FAILED with the reason, and timeouts show code 408. Being virtual, a
        /// subclass can override this set of handlers.
        /// </summary>
        protected virtual void AddCommonEvent(ServerRequestJson request)
        {
            request.SuccessRequestEvent += ((ServerRequestJson req, System.Collections.IDictionary response) => {
                SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();
            });
            request.FailRequestEvent += ((IServerRequest loginRequest, string reason) => {
                SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();
                SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason, null, string.Empty);
            });
            request.TimeoutEvent += ((IServerRequest loginRequest) => {
                SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();
                SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(408, "Time out", null, string.Empty);
            });
        }
    }
}
