public enum BattleItemType
{
    Disable = -1,
    Orange,
    Green,
    Red,
    /// <summary>
    /// Values jump from Red (2) to Tower (9); the following tower kinds take 10 to 13.
    /// </summary>
    Tower = 9,
    TowerY,
    TowerBig,
    TowerX,
    TowerCross,
}
