using System;
using System.Collections.Generic;
using TNetSdk;

namespace BrariVex
{
    /// <summary>
    /// Quick match: asks the room server for the rooms of the mode's group (base id plus the game
    /// server's delta) and picks the fullest one that still has a seat, is neither closed nor
    /// private, and is of the player's room level (MiscData.RoomLevelOfKD); the result is the
    /// room's id, or false when there is none.
    /// </summary>
    public class SearchRoomLogic
    {
        public const int PageSize = 100;

        public Action<bool, int> SearchRoomResult;

        private int m_GroupId;
        private GamePlayMode m_PlayMode;

        public SearchRoomLogic(NetworkLoginScript.GroupID groupId, int serverGroupDelta, GamePlayMode playMode)
        {
            m_GroupId = (int)groupId + serverGroupDelta;
            m_PlayMode = playMode;
        }

        public void SearchRoom()
        {
            if (!TNetManager.Instance().IsConnected)
            {
                Finish(false, -1);
                return;
            }
            TNetManager.Instance().Connection.AddEventListener(TNetEventRoom.GET_ROOM_LIST, OnRoomList);
            TNetManager.Instance().ApplyRoomList(m_GroupId, 0, PageSize, RoomDragListCmd.ListType.not_full);
        }

        private void OnRoomList(TNetEventData evt)
        {
            if ((int)evt.data["groupId"] != m_GroupId)
                return;
            TNetManager.Instance().Connection.RemoveEventListener(TNetEventRoom.GET_ROOM_LIST, OnRoomList);

            GameData gameData = GameApp.GetInstance().GetGameData();
            int myLevel = MiscData.RoomLevelOfKD((int)gameData.Level, gameData.GetKDValue());
            RoomDragListResCmd.RoomInfo best = null;
            foreach (RoomDragListResCmd.RoomInfo info in (List<RoomDragListResCmd.RoomInfo>)evt.data["rooms"])
            {
                if (info.m_online_user >= info.m_max_user || info.m_max_user != MiscData.GetMaxUserCountOfCreateRoom(m_PlayMode))
                    continue;
                RoomComment comment = new RoomComment();
                try
                {
                    if (!comment.ParseComment(info.m_comment))
                        continue;
                }
                catch (Exception)
                {
                    continue;
                }
                if (comment.mbClosed || comment.IsPrivate() || comment.miKDValue != myLevel)
                    continue;
                if (best == null || info.m_online_user > best.m_online_user)
                    best = info;
            }
            if (best != null)
                Finish(true, best.m_room_id);
            else
                Finish(false, -1);
        }

        private void Finish(bool success, int roomId)
        {
            if (SearchRoomResult != null)
                SearchRoomResult(success, roomId);
        }
    }
}
