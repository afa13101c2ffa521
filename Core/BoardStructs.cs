/*--------------------------------------------------------------------
 * FILE: BoardStructs.cs
 *
 * DESCRIPTION: This file contains all the structs that are used by
 *              the board
 *--------------------------------------------------------------------
 */


namespace MonopolXP
{
    /// <summary>
    /// Rectangle of a board element, given by its Left/Top corner and its Width/Height, plus the
    /// side on which its owner indicator is placed.
    /// </summary>
    public struct LocationAndSize
    {
        public int Width;
        public int Height;
        public int Left;
        public int Top;
        public MetaData.eOwnerIdicatorLocation OwnerIndicatorLocation;
    }

    /// <summary>
    /// Rectangle for a house display, with the picture and text to show in it and an AddOrNew flag.
    /// </summary>
    public struct HouseLocationSize
    {
        public MetaData.eAddOrNew AddOrNew;
        public int Left;
        public int Top;
        public int Width;
        public int Height;
        public string Picture;
        public string Text;
    }

    /// <summary>
    /// A bare Left/Top position with no size.
    /// </summary>
    public struct Location
    {
        public int Left;
        public int Top;
    }
}
