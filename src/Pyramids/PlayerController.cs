/*
 * Maps one player's input to named axes and buttons of the legacy Input manager and carries that
 * player's color; each asset holds its own names, so several players share the code but read
 * different controls.
 */
using UnityEngine;

namespace Com.BriroRex.Pyramids
{
    [CreateAssetMenu(menuName = "Crown Quest/PlayerController")]
    public class PlayerController : ScriptableObject
    {
        [SerializeField] private Color _playerColor;
        [SerializeField] private string _horizontalAxisName = "Horizontal1";
        [SerializeField] private string _verticalAxisName = "Vertical1";
        [SerializeField] private string _jumpButtonName = "Jump1";
        [SerializeField] private string _attack = "Fire1";
        [SerializeField] private string _respawnPlayer = "Respawn1";

        public float HorizontalAxis => Input.GetAxis(_horizontalAxisName);
        public float VerticalAxis => Input.GetAxis(_verticalAxisName);
        /// <summary>
        /// GetButtonDown is true only in the frame the button went down, so Jump, Attack and
        /// RespawnPlayer report presses, not held buttons.
        /// </summary>
        public bool Jump => Input.GetButtonDown(_jumpButtonName);
        public bool Attack => Input.GetButtonDown(_attack);
        public bool RespawnPlayer => Input.GetButtonDown(_respawnPlayer);
        public Color PlayerColor => _playerColor;
    }
}
