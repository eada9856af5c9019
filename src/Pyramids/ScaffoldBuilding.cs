/*
 * Raises the static OnBuild event with this object's position on each frame that Right Control
 * goes down.
 */
using UnityEngine;

namespace Com.BriroRex.Pyramids
{
    public class ScaffoldBuilding : MonoBehaviour
    {
        public static event UnityEngine.Events.UnityAction<Vector3> OnBuild;

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.RightControl))
            {
                OnBuild.Invoke(transform.position);
            }
        }
    }
}
