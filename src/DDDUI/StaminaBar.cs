/*
 * Shows a small on-canvas bar that follows a world transform's screen position and shrinks with
 * the ratio of current to max stamina from its Stats. It destroys itself, and drops its target's
 * entry from InGameHUD.usedStaminaBars, once the target is gone, stamina is full again, or max
 * stamina is zero.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace DDDUI
{
    public class StaminaBar : MonoBehaviour
    {
        public RectTransform bar;
        Transform target;
        Stats stat;

        public void SetTarget(Transform targetTransform, Stats stats)
        {
            target = targetTransform;
            stat = stats;
            GetComponent<RectTransform>().anchoredPosition = CameraExtension.GetCanvasPosition(Camera.main, target.position);
        }
        public void Refresh()
        {

        }

        public void SelfDestroy()
        {
            InGameHUD.usedStaminaBars.Remove(target);
            Destroy(gameObject);
        }

        void Update()
        {
            if (target == null)
            {
                SelfDestroy();
                return;
            }
            // Returning early on a zero max also prevents the division below from dividing by
            // zero.
            if (stat.currentStamina == stat.currentStats.maxStamina || stat.currentStats.maxStamina == 0)
            {
                SelfDestroy();
                return;
            }
            // Width is the stamina fraction; for example, 30 of 60 stamina scales the bar to 0.5.
            bar.localScale = new Vector3(stat.currentStamina / stat.currentStats.maxStamina, 1, 1);
            GetComponent<RectTransform>().anchoredPosition = CameraExtension.GetCanvasPosition(Camera.main, target.position);
        }
    }
}
