/*
 * In Awake, hands the inspector-assigned camera, boss warning and warp objects to GlobalObject so
 * that other code can read them through its properties.
 */
namespace LanleVo {

    using UnityEngine;

    using LanleVo.Health;
    using LanleVo.Pool;

    public class Registrar : MonoBehaviour {
        [SerializeField] private Camera gameCamera;
        [SerializeField] private GameObject bossWarning;
        [SerializeField] private GameObject warp;

        private void Awake() {
            GlobalObject.Instance.RegisterMainCamera( gameCamera );
            GlobalObject.Instance.RegisterBossWarning( bossWarning );
            GlobalObject.Instance.RegisterWarp( warp );
        }
    }

}
