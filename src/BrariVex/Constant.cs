using UnityEngine;

namespace BrariVex
{
    public class Constant
    {
        /// <summary>
        /// Guild emblem colours; guilds store indexes into this list.
        /// </summary>
        public static readonly Color[] GuildIconColorList = new Color[]
        {
            new Color(1.0f, 1.0f, 1.0f),
            new Color(0.86f, 0.2f, 0.2f),
            new Color(0.96f, 0.55f, 0.13f),
            new Color(0.98f, 0.85f, 0.2f),
            new Color(0.35f, 0.8f, 0.3f),
            new Color(0.2f, 0.75f, 0.85f),
            new Color(0.25f, 0.4f, 0.9f),
            new Color(0.6f, 0.3f, 0.85f),
            new Color(0.3f, 0.3f, 0.3f),
        };

        /// <summary>
        /// Field count of a room comment without the private-room value (see RoomComment).
        /// </summary>
        public const int RoomCommentLength = 4;

        /// <summary>
        /// Players needed before a room starts: a full room.
        /// </summary>
        public static int RoomStartUserCount(int maxUsers)
        {
            return maxUsers;
        }
    }
}
