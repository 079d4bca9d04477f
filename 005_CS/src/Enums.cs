namespace CS
{
    /// <summary>
    /// The slope taken when no slope definition fits, in the order of the Start Process list.
    /// </summary>
    public enum DefaultSlopeTypes
    {
        SteeperSlopes = 1,
        FlatterSlopes = 2,
        MatchPreviousSlope = 3
    }

    /// <summary>
    /// The type of a level group: ground levels, finished levels; progress levels come after.
    /// </summary>
    public enum CoordsGrpType
    {
        GL = 1,
        FL = 2
    }
}
