/*
 * Maps each Orbit id to a GameObject, with one table for easy mode and one for hard. Awake builds
 * both dictionaries from the inspector arrays. GetOrbitFor picks the table by the current game
 * mode, so it works only after Awake has run.
 */
using UnityEngine;
using System.Collections.Generic;
using LanleVo.Progress;

namespace LanleVo.Menu
{
    public class OrbitDictionary : MonoBehaviour
    {
        [Header("Easy")]
        [SerializeField] private OrbitMap[] easyOrbitMap;

        [Header("Hard")]
        [SerializeField] private OrbitMap[] hardOrbitMap;

        private Dictionary<Orbit, GameObject> easyDictionary;
        private Dictionary<Orbit, GameObject> hardDictionary;

        void Awake()
        {
            easyDictionary = new Dictionary<Orbit, GameObject>();
            for (int i = 0; i < easyOrbitMap.Length; i++)
            {
                // Dictionary.Add throws on a repeated key, so each OrbitId may appear only once in
                // each array.
                easyDictionary.Add(easyOrbitMap[i].OrbitId, easyOrbitMap[i].Orbit);
            }

            hardDictionary = new Dictionary<Orbit, GameObject>();
            for (int i = 0; i < hardOrbitMap.Length; i++)
            {
                hardDictionary.Add(hardOrbitMap[i].OrbitId, hardOrbitMap[i].Orbit);
            }
        }

        public GameObject GetOrbitFor(Orbit id)
        {
            // Any mode other than EASY reads the hard table. An id missing from the chosen table
            // throws KeyNotFoundException.
            if (Game.currentGame.currentMode == GameMode.EASY)
            {
                return easyDictionary[id];
            }
            else
            {
                return hardDictionary[id];
            }

        }
    }

    /// <summary>
    /// Pair of an orbit id and its object, editable in the inspector and read-only from code.
    /// </summary>
    [System.Serializable]
    public struct OrbitMap
    {
        [SerializeField] private Orbit orbitId;
        [SerializeField] private GameObject orbit;

        public Orbit OrbitId
        {
            get { return orbitId; }
        }

        public GameObject Orbit
        {
            get { return orbit; }
        }
    }
}
