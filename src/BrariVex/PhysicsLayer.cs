/*
 * Gives Unity layer indices names as integer constants, builds bitmasks from them for physics
 * queries, and offers predicates that classify a GameObject by its layer index. The masks set bit
 * (1 << index) for each layer, whereas the predicates compare the raw index.
 */
namespace BrariVex {
	public class PhysicsLayer
	{
		public const int Default = 0;
		public const int UI = 8;
		public const int FLOOR = 9;
		public const int WALL = 10;
		public const int PLAYER = 11;
		public const int ENEMY = 12;
		public const int PLAYER_BULLET = 13;
		public const int TRANSPARENT_WALL = 14;
		public const int InvisibleObstacle = 31;
        public const int ITEMS = 16;
        public const int ENERGY_WALL_SHIELD = 17;
        public const int PLAYER_HEAD = 18;
        public const int PLAYER_BODY = 19;
        public const int TIME_BOMB_BULLET = 21;
        public const int PICKUP_ITEM = 22;
        /// <summary>
        /// SKY has the same index 0 as Default, so an object on that layer matches both names.
        /// </summary>
        public const int SKY = 0;
        public const int DEADBODY = 23;
		
		/// <summary>
		/// Example: bits 11, 12 and 16 give 2048 + 4096 + 65536 = 71680.
		/// </summary>
		public const int LayerMasks_BulletHit = (1 << PLAYER) | (1 << ENEMY) | (1 << ITEMS);
		public const int LayerMasks_BulletAimTarget = (1 << FLOOR) | (1 << WALL) | (1 << ENEMY) | (1 << ITEMS) | (1 << ENERGY_WALL_SHIELD) | (1 << PLAYER_HEAD) | (1 << PLAYER_BODY);
		/// <summary>
		/// Bit 31 from InvisibleObstacle is the sign bit, so this int constant is negative.
		/// </summary>
		public const int LayerMasks_PlayerPlaceSkillItem = (1 << FLOOR) | (1 << WALL) | (1 << TRANSPARENT_WALL) | (1 << ITEMS) | (1 << ENERGY_WALL_SHIELD) | (1 << InvisibleObstacle);
		
		/// <summary>
		/// Accepts any of the three player layers: 11, 18 and 19.
		/// </summary>
		public static bool CollisionWithPlayer(UnityEngine.GameObject gameObject) {
			return gameObject.layer == PLAYER || gameObject.layer == PLAYER_HEAD || gameObject.layer == PLAYER_BODY;
		}
		
		public static bool CollisionWithItems(UnityEngine.GameObject gameObject) {
			return gameObject.layer == ITEMS;
		}
		
		public static bool CollisionWithEnemy(UnityEngine.GameObject gameObject) {
			return gameObject.layer == ENEMY;
		}
		
		public static bool CollisionWithFloor(UnityEngine.GameObject gameObject) {
			return gameObject.layer == FLOOR;
		}
		
		public static bool CollisionWithWall(UnityEngine.GameObject gameObject) {
			return gameObject.layer == WALL;
		}
		
		public static bool CollisionWithShield(UnityEngine.GameObject gameObject) {
			return gameObject.layer == ENERGY_WALL_SHIELD;
		}
	}
}
