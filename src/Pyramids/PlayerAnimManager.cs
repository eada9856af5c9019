/*
 * Resets the Animator's attacking, hurt and stun flags to false, using parameter keys read from
 * the assigned player's settings.
 */
using UnityEngine;

namespace Com.BriroRex.Pyramids {
    public class PlayerAnimManager : MonoBehaviour {
        private Animator animator;
        
        public Player2D myPlayer;

        private void OnEnable() {
            // The Animator is read from this GameObject on enable, so the handlers below need it
            // there and need myPlayer assigned.
            animator = GetComponent<Animator>();
        }
        
        public void OnAttackAnimEnded() {
            animator.SetBool(myPlayer.PlayerSettings.IsAttacking, false);
        }
        
        public void OnHurtAnimEnded() {
            animator.SetBool(myPlayer.PlayerSettings.IsHurt, false);
        }
        
        public void OnStunAnimEnded() {
            animator.SetBool(myPlayer.PlayerSettings.IsStun, false);
        }
    }
}
