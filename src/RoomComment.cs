/*
 * Holds a room's tab-separated metadata (K/D value, creation time, a started flag, game start time
 * and a privacy value), read from and written to a comment string. ParseComment fills the fields
 * from a string and ToString writes them back in the same order, so the two must change together;
 * the privacy value then drives HavePrivateProperty and IsPrivate.
 */
using System;
using System.Globalization;

public class RoomComment
{
  public RoomComment()
  {
  }

  public RoomComment( int KDValue, double time, bool bClosed, double gameStartTime, int privateValue = 0 )
  {
    miKDValue = KDValue;
    mCreateTime = time;
    mbClosed = bClosed;
    mGameStartTime = gameStartTime;
    mTeamBattlePrivateValue = privateValue;
  }

  // 是否有公开或者锁定信息
  public bool HavePrivateProperty()
  {
    return mTeamBattlePrivateValue != 0;
  }

  // 判断房间是否被锁
  public bool IsPrivate()
  {
    // Any nonzero value counts for HavePrivateProperty, but only a positive one counts here, so -1
    // has a private property yet is not locked.
    return mTeamBattlePrivateValue > 0;
  }

  // 解析房间字符串
  public bool ParseComment( string strRoomComment )
  {
    // Any empty field, including one left by a doubled or trailing tab, makes the whole string
    // invalid and leaves every field unchanged.
    string[] commentMembers = strRoomComment.Split( '\t' );

    bool bValid = true;
    for( int index = 0; index < commentMembers.Length; ++index )
    {
      if (string.IsNullOrEmpty(commentMembers[index]) == true)
      {
        bValid = false;
        break;
      }
    }

    if( bValid == true )
    {
      miKDValue        = int.Parse(commentMembers[0]);
      mCreateTime      = double.Parse(commentMembers[1], CultureInfo.InvariantCulture);
      // Any nonzero integer counts as closed, so "2" reads as true and ToString writes it back as
      // "1".
      mbClosed         = int.Parse(commentMembers[2]) != 0 ? true : false;
      mGameStartTime   = double.Parse(commentMembers[3], CultureInfo.InvariantCulture);
      // A string with exactly RoomCommentLength fields carries no privacy value, so the value is
      // reset to 0; any other count reads it from the fifth field.
      if( commentMembers.Length == BrariVex.Constant.RoomCommentLength )
        mTeamBattlePrivateValue = 0;
      else
        mTeamBattlePrivateValue = int.Parse(commentMembers[4]);
    }

    return bValid;
  }

  /// <summary>
  /// Always writes all five fields, for example "3\t12.5\t1\t40\t0". Doubles use the invariant
  /// culture's format, as ParseComment reads them.
  /// </summary>
  public override string ToString()
  {
    string retStr = String.Empty;

    retStr += miKDValue.ToString();
    retStr += "\t";
    retStr += mCreateTime.ToString(CultureInfo.InvariantCulture);
    retStr += "\t";
    retStr += (mbClosed == false) ? "0" : "1";
    retStr += "\t";
    retStr += mGameStartTime.ToString(CultureInfo.InvariantCulture);
    retStr += "\t";
    retStr += mTeamBattlePrivateValue.ToString();

    return retStr;
  }

  public int    miKDValue;       // K/D值
  public double mCreateTime;     // 创建时间
  public bool   mbClosed;        // 游戏是否开始
  public double mGameStartTime;  // 游戏开始时间
  public int    mTeamBattlePrivateValue; // 是否为私密房间
}
