namespace LanleVo.Enemy {
    /// <summary>
    /// Keys of the enemy pools. Unity stores enums by number, so keep the existing order and append
    /// new types.
    /// </summary>
    public enum EnemyType {
        ELECTRIC_METEOR,
        DECOY_ELECTRIC_METEOR,
        ELECTRIC_MINE,
        JUGGLER,
        METEOR_SESSION,
        STATION_SHOOTER,
        METEOR,
        DWARF,
        JUGGLER_SESSION,
        ALTERNATING_ELECTRIC_METEOR,
        STATION_SHOOTER_SESSION_1,
        STATION_SHOOTER_SESSION_2,
        STATION_SHOOTER_SESSION_X,
        ARC_STAR,
        CRYSTAL,
        WING_SHOOTER
    } // end enum EnemyType
} // end namespace LanleVo.Enemy
