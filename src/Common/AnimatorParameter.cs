/*
 * Hashes the inspector-set parameter name once when the asset is enabled and caches it, so the
 * asset converts implicitly to that int ID wherever an animator call wants one.
 */
using UnityEngine;

namespace Com.BriroRex.Common {
    [CreateAssetMenu(menuName = "Crown Quest/AnimatorParameter")]
    public class AnimatorParameter : ScriptableObject
    {
        // Exposing ParamID prevents unexpected modifications
        [SerializeField] string paramName;
        public int ParamId => _paramId;
        private int _paramId;

        void OnEnable()
        {
            _paramId = Animator.StringToHash(paramName);
        }

        public static implicit operator int(AnimatorParameter animatorParam)
        {
            return animatorParam._paramId;
        }
    }
}
