/*
 * A component whose Start and Update are empty, so it adds no behaviour.
 */
using UnityEngine;

namespace Com.BriroRex.Pyramids
{
    public class LineBuilder : MonoBehaviour
    {
        private void Start()
        {

        }

        private void Update()
        {

        }
    }
}
