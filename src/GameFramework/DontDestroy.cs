/*
 * Keeps its GameObject alive across scene loads, starting from Awake.
 */
using UnityEngine;
namespace GameFramework
{
    public class DontDestroy : MonoBehaviour
    {
        void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }
    }
}
