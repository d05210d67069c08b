/*
 * Carries a failed request's id, a numeric Code, an optional AppCode and the server's Error
 * payload, and exposes Type and DisplayMessage straight from that payload. Constructors that have
 * no server payload store a new empty Error, so those two properties read its fields instead of a
 * null reference. The WWW constructor sets Code to -1 and the parameterless one sets it to -2.
 */
using System;

namespace Evmelio.Http
{
  public class ApiException : Exception
  {
    /// <summary>
    /// Re-tags another ApiException with a new request id: the message, Code, AppCode and Error are
    /// all copied from e, and e becomes the inner exception.
    /// </summary>
    public ApiException(int reqId, ApiException e)
      : base(string.Format("{0}", e.Message), e)
    {
      RequestId = reqId;
      Code = e.Code;
      AppCode = e.AppCode;
      Error = e.Error;
    }
    
    /// <summary>
    /// Error is an empty Error here so Type and DisplayMessage do not dereference null.
    /// </summary>
    public ApiException(int reqId, int code, string message)
      : base(message)
    {
      RequestId = reqId;
      Code = code;
      Error = new Error();
    }
    
    public ApiException(int reqId, int code, string message, Exception cause)
      : base(message, cause)
    {
      RequestId = reqId;
      Code = code;
      Error = new Error();
    }
    
    public ApiException(int reqId, int appCode, int code, string message)
      : base(message)
    {
      RequestId = reqId;
      AppCode = appCode;
      Code = code;
      Error = new Error();
    }

    /// <summary>
    /// The message is "reqId : error_code : error_message"; for example, reqId 7 with error_code 3
    /// gives "7 : 3 : " followed by the server text.
    /// </summary>
    public ApiException(int reqId, int code, Error err)
      : base(reqId + " : " + err.error_code + " : " + err.error_message)
    {
      RequestId = reqId;
      Code = code;
      Error = err;
    }

    /// <summary>
    /// For transport failures: the message joins reqId, e.Message and the request URL on a new
    /// line, and Code is fixed at -1.
    /// </summary>
    public ApiException(int reqId, Exception e, UnityEngine.WWW www)
      : base(reqId + " : " + e.Message + "\nURL: " + www.url)
    {
      RequestId = reqId;
      Code = -1;
      Error = new Error();
    }

    public int Code { get; protected set; }
    
    public int AppCode { get; protected set; }
    
    public Error Error { get; protected set; }
    
    /// <summary>
    /// リクエストを一意に示すためのID
    /// </summary>
    public int RequestId { get; protected set; }
    
    /// <summary>
    /// サーバから返却されるエラー種別
    /// </summary>
    public int Type
    {
      get { return Error.error_code; }
    }

    /// <summary>
    /// サーバから返却されるエラー内容。サーバ内でChangeLanguageが利いてる場合、このエラー文字列はserver.jaの翻訳文字列に変換されます。
    /// </summary>
    public string DisplayMessage
    {
      get { return Error.error_message; }
    }
    
    /// <summary>
    /// HTTPリクエストの発生元が何かが分かる、という理由でリクエストエラーの時に一時保持したかったので作りました。
    /// </summary>
    public ApiException() : base()
    {
      RequestId = 0;
      Code = -2;
      Error = new Error();
    }

    /// <summary>
    /// AppCode stays 0 unless the appCode constructor or the copying constructor set it.
    /// </summary>
    public override string ToString()
    {
      return "AppCode:" + AppCode + " Code:" + Code + " Message:" + Message;
    }
  }
  
}
