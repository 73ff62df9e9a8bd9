using UnityEngine;

namespace BrariVex
{
    /// <summary>
    /// What the local player asks for this frame: a move direction in world space (y unused) and
    /// whether the trigger is held. The HUD writes them; the player reads them each DoLogic.
    /// </summary>
    public class InputController
    {
        protected Vector3 m_MoveDirection = Vector3.zero;

        public Vector3 MoveDirection
        {
            get { return m_MoveDirection; }
            set { m_MoveDirection = value; }
        }

        public bool IsFire { get; set; }

        public bool EnableMoveInput { get; set; } = true;

        public bool EnableShootingInput { get; set; } = true;

        public virtual void Init()
        {
            m_MoveDirection = Vector3.zero;
            IsFire = false;
            EnableMoveInput = true;
            EnableShootingInput = true;
        }

        /// <summary>
        /// A joystick offset (x right, y forward, length up to 1) turned to world space by the
        /// camera's heading, so pushing up runs where the camera looks.
        /// </summary>
        public void SetJoystickDirection(Vector2 stick)
        {
            if (stick.sqrMagnitude > 1f)
            {
                stick.Normalize();
            }
            BaseCameraScript camera = GameApp.GetInstance().GetGameScene().GetCamera();
            Quaternion heading = Quaternion.Euler(0f, camera.GetVirtualPlayer().rotation.eulerAngles.y, 0f);
            m_MoveDirection = heading * new Vector3(stick.x, 0f, stick.y);
        }

        public virtual void Update(float deltaTime)
        {
        }
    }
}
