/*
 * Keeps a list of prefab instances parented under this object. On wake it creates the configured
 * amount, deactivated, and marks itself ready. A request returns the first inactive instance, and
 * the caller then positions and activates it; deactivating an instance makes it available again.
 * When all instances are in use, the pool adds a new one if it may grow and otherwise returns
 * null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LanleVo.Pool
{
    public class ObjectPool : MonoBehaviour
    {
        /* ATTRIBUTES */
        [SerializeField] private GameObject pooledObject;
        [SerializeField] private int pooledAmount;
        [SerializeField] private bool willGrow;

        private bool isReady;

        private List<GameObject> pooledObjects;

        private void Awake()
        {
            pooledObjects = new List<GameObject>();

            for (int i = 0; i < pooledAmount; i++)
            {
                GameObject obj = Instantiate(pooledObject, this.transform);
                obj.SetActive(false);
                pooledObjects.Add(obj);
            }
            // Set only after every initial instance exists. The pool managers poll this flag
            // before reporting themselves ready.
            isReady = true;
        }

        public GameObject GetPooledObject()
        {
            for(int i = 0; i < pooledObjects.Count; i++)
            {
                // Free means inactive in the hierarchy, so the scan returns the earliest free
                // slot. With the first three of five in use, the fourth is returned.
                if(pooledObjects[i].activeInHierarchy == false)
                {
                    return pooledObjects[i];
                }
            }

            if (willGrow == true)
            {
                // The new instance joins the list and is reused once it is deactivated. The list
                // never shrinks.
                GameObject obj = Instantiate(pooledObject, this.transform);
                pooledObjects.Add(obj);
                return obj;
            }

            return null;
        }

        /// <summary>
        /// Builds a new list on every call and returns an empty list, not null, when nothing is
        /// active.
        /// </summary>
        public List<GameObject> GetActiveObjects()
        {
            var list = new List<GameObject>();

            for(int i = 0; i < pooledObjects.Count; i ++)
            {
                
                if(pooledObjects[i].activeInHierarchy == true)
                {
                    list.Add(pooledObjects[i]);
                }
            }

            return list;
        }

        public bool IsReady
        {
            get { return isReady; }
        }
    }
}
