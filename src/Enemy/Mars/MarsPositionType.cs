namespace LanleVo.Enemy.Mars
{
    /// <summary>
    /// The side of a position Mars moves to; EnemyHook raises its hooks for LEFT and RIGHT. Unity
    /// stores enums by number, so keep the existing order and append new values.
    /// </summary>
    public enum MarsPositionType
    {
        LEFT,
        RIGHT
    } // end enum MarsPositionType
} // end namespace LanleVo.Enemy.Mars
