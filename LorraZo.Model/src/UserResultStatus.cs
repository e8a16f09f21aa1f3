/*
 * Its default value has StatusCode SUCCESS, since that member is 0, and a null StatusMsg.
 */
namespace LorraZo.Model
{
  /// <summary>
  /// Holds status code and message to return after carrying out an operation.
  /// E.g. report creation
  /// </summary>
  public struct UserResultStatus
  {
    public ResultStatusCode StatusCode;
    public string StatusMsg;
  }
}
