/*
 * Defines the internal MiniMapType enum, implicitly numbered zero through two.
 */
using Microsoft.Xna.Framework;

namespace JaltaTro
{
    enum MiniMapType
    {
        /// <summary>
        /// Value 0, so default(MiniMapType) and unassigned fields are SCROLLING, not NONE.
        /// </summary>
        SCROLLING,
        POSITION_MAPPING,
        NONE
    }
}
