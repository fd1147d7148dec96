/*
 * Adds nothing to the base segment's visibility-driven rotation and collider behaviour.
 */
using LanleVo.Health;
using LanleVo.Util;
using SVGImporter;
using UnityEngine;

namespace LanleVo.Enemy {
    public class AsteroidBeltInertSegment : AsteroidBeltSegment {
    }
}
