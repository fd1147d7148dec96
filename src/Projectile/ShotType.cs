namespace LanleVo.Projectile
{
    /// <summary>
    /// Keys of the shot pools. The code names no shot type; each value is set in the scene data
    /// of a shooter and its ShotPool (src/Start), one for each orbit's shots. Unity stores enums by number, so append new types.
    /// </summary>
    public enum ShotType
    {
        MERCURY_SHOT,
        DWARF_SHOT,
        VENUS_SHOT,
        MARS_SHOT,
        ASTEROID_BELT_SHOT
    } // end enum ShotType
} // end namespace LanleVo.Projectile
