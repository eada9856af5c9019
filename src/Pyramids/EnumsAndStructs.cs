/*
 * Declares shared enums for scenes, joysticks and cell states, and two structs that each pair a
 * grid cell with a block and a state; the two state enums list the same three values.
 */
using UnityEngine;


public enum GameScenes
{
    ISARTSCREEN,
    TITLESCREEN,
    HOMEPAGE,
    GAME
};

public enum Joystick
{
    JOYSTICK1,
    JOYSTICK2,
    JOYSTICK3,
    JOYSTICK4
};

namespace Com.BriroRex.Pyramids { 
    public enum PCellState
    {
        SCAFFOLD,
        STONE,
        EMPTY
    };

    public struct PCell
    {
        public Cell gridCell;
        public Block block;
        public PCellState state;
    };

public enum BrickState
{
    SCAFFOLD,
    STONE,
    EMPTY
};

public struct PyramidCell
{
    public Cell attachedCell;
    public BrickState state;
    public Block attachedBlock;

};

}
