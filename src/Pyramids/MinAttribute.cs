using UnityEngine;

namespace Com.BriroRex.Pyramids
{
    /// <summary>
    /// Specify minimum value via attribute.
    /// </summary>
    public class MinAttribute : PropertyAttribute
    {
        /// <summary>
        /// Read by a property drawer, which is not enforced here.
        /// </summary>
        public readonly float min;

        public MinAttribute(float min)
        {
            this.min = min;
        }
    }
}
