namespace LanleVo {
  /// <summary>
  /// Unity stores enums by number, so append new orbits rather than inserting them.
  /// </summary>
  public enum Orbit {
    MainMenu,
    OrbitSelect,
    CreditsOrbit,
    MercuryOrbit,
    VenusOrbit,
    MarsOrbit,
    AsteroidBeltOrbit,
    TerraSquadEndingOrbit,
    TestOrbit
  } // end enum Orbit
} // end namespace
