/*
 * Shows a network wait mask whose icon stays hidden for one second after each enable and then
 * spins every frame.
 */
using System.Collections;
using GameFramework;
using UnityEngine;
using UnityEngine.UI;

namespace LANVAZA.UI
{
    public class NetworkWaitMaskViewScript
    {
        private Image iconImage;

        public NetworkWaitMaskViewScript() {}

        public void Awake(CustomView view)
        {
            iconImage = view.transform.Find("Center/Icon").GetComponent<Image>();
        }
        
        public void OnEnable(CustomView view)
        {
            view.StartCoroutine(OpenRotateIcon());
        }
        
        public IEnumerator OpenRotateIcon()
        {
            iconImage.gameObject.SetActive(false);
            // Each enable starts this delay again, so a mask shown for less than a second never
            // reveals the icon.
            yield return new WaitForSeconds(1.0f);
            iconImage.gameObject.SetActive(true);
            while(true)
            {
                yield return null;
                // Turns the icon by -400 degrees per second about z, scaled by each frame's time.
                iconImage.transform.localEulerAngles += new Vector3(0.0f, 0.0f, Time.deltaTime * -400.0f);
            }
        }
    }
}
