using UnityEngine;

namespace Com.BriroRex.Pyramids
{
    /// <summary>
    /// Specify maximum value via attribute.
    /// </summary>
    public class MaxAttribute : PropertyAttribute
    {
        /// <summary>
        /// Read by a property drawer, which is not enforced here.
        /// </summary>
        public readonly float max;

        public MaxAttribute(float max)
        {
            this.max = max;
        }
    }
}
