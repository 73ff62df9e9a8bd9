/// <summary>
/// Groups payload classes that carry network and team-lobby results as plain public fields, with no
/// behaviour beyond their constructors. Most hold one or a few values, such as a result code, a
/// scene level and play mode, or a seat index, and several are empty markers whose type alone is
/// the message. JoinRoomEvent is built either from an error string, which always marks failure, or
/// from a RoomJoinResCmd result, which it maps to a success flag and an English message. A result
/// the switch does not list leaves the flag false and the message empty.
/// </summary>
public class TeamBattleEvent
{
  #region Client Pass
  // 网络连接结果
  public class NetworkConnectResult
  {
    public NetworkConnectResult(int reslutCode)
    {
      miResultCode = reslutCode;
    }

    public int miResultCode;
  }

  // 网络登录结果
  public class NetworkLoginResult
  {
    public NetworkLoginResult(int resultCode)
    {
      miResultCode = resultCode;
    }

    public int miResultCode;
  }

  // 开始游戏
  public class NetworkStartGame
  {
    public NetworkStartGame( int sceneLevel, BrariVex.GamePlayMode playMode )
    {
      miSceneLevel = sceneLevel;
      mPlayMode = playMode;
    }

    public int                  miSceneLevel;
    public BrariVex.GamePlayMode mPlayMode;
  }

  // 网络错误
  public class NetworkError
  {
    public NetworkError(string errorMessage)
    {
      mStrErrorMessage = errorMessage;
    }

    public string mStrErrorMessage = string.Empty;
  }

  // 尝试加入游戏的结果
  public class JoinRoomEvent
  {
    public JoinRoomEvent(string errorMsg)
    {
      mbEnterRoomSuccess = false;
      mStrErrorMsg = errorMsg;
    }

    public JoinRoomEvent( TNetSdk.RoomJoinResCmd.Result result )
    {
      switch (result)
      {
      case TNetSdk.RoomJoinResCmd.Result.ok:
        mbEnterRoomSuccess = true;
        mStrErrorMsg = string.Empty;
        break;
      case TNetSdk.RoomJoinResCmd.Result.no_exist:
        mbEnterRoomSuccess = false;
        mStrErrorMsg = "Fail to join the team. The team does not exist.";
        break;
      case TNetSdk.RoomJoinResCmd.Result.full:
        mbEnterRoomSuccess = false;
        mStrErrorMsg = "Fail to join the team. Team members have reached maximum.";
        break;
      case TNetSdk.RoomJoinResCmd.Result.gaming:
        mbEnterRoomSuccess = false;
        mStrErrorMsg = "Fail to join the team. The game has started.";
        break;
      case TNetSdk.RoomJoinResCmd.Result.pwd_error:
        mbEnterRoomSuccess = false;
        mStrErrorMsg = "Password error.";
        break;
      default:
        break;
      }
    }

    public bool   mbEnterRoomSuccess;
    public string mStrErrorMsg = string.Empty;
  }

  /// <summary>
  /// 组队大厅房间状态修改通知
  /// </summary>
  public class TeamBattleInfoUpdate
  {
    public TeamBattleInfoUpdate( BrariVex.GamePlayMode curPlayMode, BrariVex.GameMapType curMapType, bool bPrivate )
    {
      mCurPlayMode = curPlayMode;
      mCurMapType  = curMapType;
      mbPrivate    = bPrivate;
    }

    public BrariVex.GamePlayMode mCurPlayMode;
    public BrariVex.GameMapType  mCurMapType;
    public bool                 mbPrivate;
  }

  /// <summary>
  /// 组队大厅用户列表通知
  /// </summary>
  public class TeamBattleUpdateUserList
  {
  }

  /// <summary>
  /// 校验房间
  /// </summary>
  public class CheckComments
  {
  }

  /// <summary>
  /// 房间销毁
  /// </summary>
  public class TeamBattleRoomDestroy
  {
  }

  /// <summary>
  /// 请求换座
  /// </summary>
  public class ChangeSeatIndex
  {
    public ChangeSeatIndex( int targetSeatIndex )
    {
      miSeatIndex = targetSeatIndex;
    }

    public int miSeatIndex;
  }

  /// <summary>
  /// 换座结果
  /// </summary>
  public class ChangeSeatResult
  {
    public ChangeSeatResult( bool result )
    {
      mbResultOK = result;
    }

    public bool mbResultOK;
  }

  #endregion
}
