using System;

namespace Evmelio.Util
{
  /// <summary>
  /// ログアウト用例外
  /// </summary>
  public class SilentException : Exception
  {
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="message">message</param>
    public SilentException(string message) : base(message) { }
    
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="message">message</param>
    /// <param name="e">元の例外</param>
    public SilentException(string message, Exception e) : base(message, e) { }
  }
}
