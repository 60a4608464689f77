/*
 * The start: the host puts this on a new GameObject. Awake keeps it across scenes, creates the
 * state machine (with ThreadPoolManager, on the main thread before any network callback needs it)
 * and asks for the first state, GameStateLogin, which GameStateManager enters in its first Update.
 */
using GameFramework;
using UnityEngine;

public class GameMain : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        // A new run: singletons destroyed before (e.g. by an engine reset) may be created again
        SingletonRun.Current++;
        // Network callbacks reach ThreadPoolManager from other threads: it must exist before them
        ThreadPoolManager threadPool = Singleton<ThreadPoolManager>.Instance;
        Singleton<GameStateManager>.Instance.SetNextState("GameStateLogin");
    }
}
