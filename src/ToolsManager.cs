/*
 * Provides a lazily created on-screen log. The Instance getter loads and instantiates the
 * Tools/UI_Tools prefab when no instance exists, and the prefab's ToolsManager sets instance in
 * Awake, which Unity runs during Instantiate for an active object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ToolsManager : MonoBehaviour
{
    private static ToolsManager instance;
    [SerializeField]
    private Text logText;

    public static ToolsManager Instance
    {
        get
        {
            if (instance == null)
            {

                Instantiate(Resources.Load<GameObject>("Tools/UI_Tools"));
                
            }
            return ToolsManager.instance;
        }
    }

    private void Awake()
    {
        instance = this;
    }
     
    public void Log(string msg)
    {
        // Puts a newline between entries but not before the first one.
        if (!string.IsNullOrEmpty(logText.text)) logText.text += '\n';
        logText.text += msg;
    }
    public void LogFormat(string format,params object[]args)
    {
        Log(string.Format(format, args));
    }

}
