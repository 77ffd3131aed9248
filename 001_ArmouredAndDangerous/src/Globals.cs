/*
 * Declares the shared enumerations for tank kinds, tank condition and the steps of a player's
 * move, from selection through targeting and attack to cancel.
 */
namespace Armoured_And_Dangerous
{
    public enum TANKTYPE
    {
        SRHD,
        LRLD,
        RADAR,
        MEDIC,
        MINESWEEPER,
    }

    public enum TANKSTATUS
    {
        ACTIVE,
        DEAD,
        DISABLED
    }

    public enum MoveStatus
    {
        SELECT_TANK,
        SELECT_MOVE,
        MOVE_TANK,
        MOVE_TARGETTING,
        PRIMARY_TARGETTING,
        PRIMARY_ATTACK,
        SECONDARY_TARGETTING,
        SECONDARY_ATTACK,
        CANCEL,
    }
}
