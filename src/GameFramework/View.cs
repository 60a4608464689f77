/*
 * Base of the views that Facade hands messages to.
 */
using UnityEngine;

namespace GameFramework
{
    public abstract class View : MonoBehaviour, IView
    {
        public virtual void OnMessage(IMessage message)
        {
        }
    }
}
