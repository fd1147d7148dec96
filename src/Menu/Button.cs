/*
 * Base class holding the effect object and sound shared by the menu button scripts.
 */
using UnityEngine;
using LanleVo.Util;

namespace LanleVo.Menu
{
    public class Button : MonoBehaviour
    {
        [SerializeField] protected GameObject effect;
        [SerializeField] protected AudioSource buttonSound;
    }
}
