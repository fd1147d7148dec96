namespace LanleVo.Projectile
{
    /// <summary>
    /// Keys of the shot spawn effect pools. Unity stores enums by number, so keep the existing
    /// order and append new types. NONE comes first, so an unset field means no spawn effect, and
    /// ShotSpawnPoolManager.GetPoolFor returns null for it.
    /// </summary>
    public enum ShotSpawnType
    {
        NONE,
        VENUS_ELECTRIC_SHOT_SPAWN,
        VENUS_DEFLECT_SHOT_SPAWN
    } // end enum ShotSpawnType
} // end namespace LanleVo.Projectile
