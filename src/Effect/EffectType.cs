namespace LanleVo.Effect {
    /// <summary>
    /// Keys of the general effect pools. Unity stores enums by number, so keep the existing order
    /// and append new types. NONE comes first, so an unset effect field means no effect, and
    /// GeneralEffectsPoolManager.GetPoolFor returns null for it.
    /// </summary>
    public enum EffectType {
        NONE,
        PLAYERFIST_IMPACT,
        COIN,
        BIG_COIN,
        ELECTRIC_EXPLOSION,
        MARS_PUNCH_IMPACT,
        MARS_BLOCK,
        ASTEROID_BELT_HTF_NODE_EXPLOSION
    } // end enum EffectType
} // end namespace LanleVo.Effect
