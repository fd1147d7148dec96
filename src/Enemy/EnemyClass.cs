namespace LanleVo.Enemy {
    /// <summary>
    /// How a spawned enemy is driven: OrbitController switches on the LinearController or
    /// TargetedController of LINEAR and TARGETED enemies, and GameController ends a SESSION rather
    /// than killing it. Unity stores enums by number, so keep the existing order and append new
    /// classes.
    /// </summary>
    public enum EnemyClass {
        LINEAR,
        TARGETED,
        ANCHORED,
        SESSION,
        OTHER
    } // end enum EnemyClass
} // end namespace LanleVo.Enemy
