namespace LanleVo.Start {

    using UnityEngine;

    /// <summary>The test orbit: the main orbit's common objects with one harness from src/Test.</summary>
    public static class TestOrbit {
        public static void Load(string harness) {
            GameObject scene = new GameObject("Scene");
            scene.SetActive(false);
            MainOrbit.Build(scene, false, Orbit.TestOrbit);
            scene.SetActive(true);
        }
    }
}
