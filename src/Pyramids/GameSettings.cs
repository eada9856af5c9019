/*
 * Holds three inspector-filled lists of Block assets, left and right stone blocks and scaffold
 * blocks, and returns the serialized lists themselves, not copies, through read-only properties.
 */
using System.Collections.Generic;
using UnityEngine;
using Com.BriroRex.Pyramids;

namespace Com.BriroRex.Pyramids
{
    [CreateAssetMenu(menuName = "Pyramids/GameSettings")]
    public class GameSettings : ScriptableObject
    {

        [SerializeField] private List<Block> _stoneBlocksLeft;
        [SerializeField] private List<Block> _stoneBlocksRight;
        [SerializeField] private List<Block> _scaffoldsBlocks;

        public List<Block> StoneBlocksLeft => _stoneBlocksLeft;

        public List<Block> StoneBlocksRight => _stoneBlocksRight;

        public List<Block> ScaffoldsBlocks => _scaffoldsBlocks;
    }
}
