/*
 * Contract for a server request driven as a Unity coroutine: Request returns an IEnumerator and
 * can post an optional WWWForm, while callers read progress, requestStatus and responseType and
 * release the request through Dispose. RequestStatus separates success from failure, timeout and
 * skip, and ResponseType chooses whether the body is text, bytes, a texture or an asset bundle.
 */
using System.Collections;
using UnityEngine;

namespace FenvaTo.ServerRequest
{
    public interface IServerRequest
    {
        string url { get; }
        float progress { get; }
        ResponseType responseType { get; }
        RequestStatus requestStatus { get; }
        IEnumerator Request(WWWForm post = null);
        void Dispose();
    }

    public enum RequestStatus
    {
        Stay = 0,
        Wait = 1,
        Success = 2,
        Fail = 3,
        Timeout = 4,
        Skip = 5,
    }

    public enum ResponseType
    {
        Text = 0,
        Bytes = 1,
        Texture = 2,
        AssetBundle = 3,
    }
}
