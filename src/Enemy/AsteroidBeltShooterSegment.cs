/*
 * Fires one straight-moving pooled shot from a belt segment, with a pooled spawn effect at the
 * muzzle. It does nothing once its own health component reports the segment dead. Pools are looked
 * up by type on every call.
 */
using LanleVo.Health;
using LanleVo.Projectile;
using LanleVo.Util;
using SVGImporter;
using UnityEngine;

namespace LanleVo.Enemy {
    public class AsteroidBeltShooterSegment : AsteroidBeltSegment {

        [SerializeField] protected GameObject shotSpawn;
        [SerializeField] protected ShotType shotType;
        [SerializeField] protected ShotSpawnType shotSpawnType;
        [SerializeField] protected Vector2 shotParticlesOffset;
        [SerializeField] protected float shotSpeed;
        [SerializeField] protected float shotDamage;

        [Header("Shooter Health")]
        [SerializeField] protected AsteroidBeltSegmentHealth health;

        public void Shoot() {
            // Uses the health field of this class, not the base segmentHealth, so the two must
            // refer to the same health when one is meant.
            if (!health.IsAlive) {
                return;
            }

            GameObject shotSpawnInstance = GlobalObject.Instance.ShotSpawnPoolManager.GetPoolFor(shotSpawnType).GetPooledObject();
            // The effect is shifted by shotParticlesOffset in x and y but keeps its own pooled z.
            // Example: muzzle (1, 2) with offset (0, 0.5) gives (1, 2.5, z).
            shotSpawnInstance.transform.position = new Vector3(
                shotSpawn.transform.position.x + shotParticlesOffset.x,
                shotSpawn.transform.position.y + shotParticlesOffset.y,
                shotSpawnInstance.transform.position.z);
            shotSpawnInstance.transform.rotation = shotSpawn.transform.rotation;
            shotSpawnInstance.SetActive(true);

            GameObject shotInstance = GlobalObject.Instance.ShotPoolManager.GetPoolFor(shotType).GetPooledObject();
            LinearController shotController = shotInstance.GetComponent<LinearController>();
            shotController.Speed = shotSpeed;
            Damage shotDamageSubject = shotInstance.GetComponent<Damage>();
            shotDamageSubject.DamageAmount = shotDamage;

            // The shot starts at the muzzle without the particle offset and takes the muzzle
            // rotation, so it travels the way the muzzle faces.
            shotInstance.transform.position = new Vector3(shotSpawn.transform.position.x, shotSpawn.transform.position.y, shotInstance.transform.position.z);
            shotInstance.transform.rotation = shotSpawn.transform.rotation;
            shotInstance.GetComponent<LinearController>().enabled = true;
            shotInstance.SetActive(true);
        }
    }
}
