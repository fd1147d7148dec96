using UnityEngine;
using LanleVo.Util;
using SVGImporter;

namespace LanleVo.Effect {
    /*
     * This class will randomize the sprites that it can randomize through.
     */
    public class SpriteShifter : MonoBehaviour {
        private static readonly int X_SCALE = 1;
        private static readonly int Y_SCALE = 1;
        private static readonly int Z_SCALE = 1;
        [SerializeField]
        private SVGRenderer spriteToShift;
        [SerializeField]
        private GameObject spriteDatabase;
        [Header("Rotation Configuration")]
        [SerializeField]
        private bool isRotatable;
        [SerializeField]
        private int sides;
        private SVGRenderer[] sprites;

        private void Awake() {
            // Every SVGRenderer on the database object is a candidate; the list is fixed after
            // Awake.
            sprites = spriteDatabase.GetComponents<SVGRenderer>();
        }

        private void OnEnable() {
            Randomize();
        }

        private SVGRenderer GetRandomSprite() {
            return sprites[Random.Range(0, sprites.Length)];
        }

        private void Randomize() {
            spriteToShift.vectorGraphics = GetRandomSprite().vectorGraphics;
            if (isRotatable) {
                RandomizeRotationAndReflection(spriteToShift.transform);
            }
        }

        //This is to deal with randomness of rotation beyond the initial
        //21 degree issue. When rotation occurs the potential of up to 360,
        //even 357 is potential, can occur with a lot of sprites not fitting
        //in a way that will look seamless with their surroundings.
        private void RandomizeRotationAndReflection(Transform t) {
            // sides must be positive; with sides 4, maxRotations is 0 to 3 before the sign flip.
            int maxRotations = Random.Range(0, sides);
            int x = X_SCALE;
            int y = Y_SCALE;
            float turn = CommonFigures.THREE_SIXTY / sides;

            if (Probability.Roll(Probability.FIFTY_PCT)) {
                maxRotations *= -1;
            }
            if (Probability.Roll(Probability.FIFTY_PCT)) {
                x = -1;
            }
            if (Probability.Roll(Probability.FIFTY_PCT)) {
                y = -1;
            }
            // Rotate adds to the current rotation rather than replacing it.
            t.Rotate(new Vector3(0f, 0f, turn * maxRotations));
            // Scale is rewritten to unit size, so each axis is either mirrored or not, and any
            // other scale is lost.
            t.localScale = new Vector3(x, y, Z_SCALE);
        }
    }
}
