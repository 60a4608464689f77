/*
 * Destroys its GameObject timer seconds after Start runs.
 */
using UnityEngine;

namespace GameFramework
{
    public class DestoryOverTime : MonoBehaviour
    {
		public  float timer;
        // Use this for initialization
        void Start()
        {
            Destroy(gameObject, timer);
        }


    }
}
