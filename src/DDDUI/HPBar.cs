using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DDDUI
{
    public class HPBar : MonoBehaviour
    {
        public RectTransform bar;

        Transform target;
        Stats stat;

        public bool followTarget = true;
        public bool selfDestroy = true;

        /// <summary>
        /// Set target and its status.
        /// </summary>
        /// <param name="targetTransform">The target's transform.</param>
        /// <param name="stats">The target's stats.</param>
        public void SetTarget(Transform targetTransform, Stats stats)
        {
            target = targetTransform;
            stat = stats;

            // The bar removes itself two seconds after the last SetTarget or Refresh unless
            // followed by another.
            Invoke("SelfDestroy", 2);
        }

        public void Refresh()
        {
            CancelInvoke("SelfDestroy");
            Invoke("SelfDestroy", 2);
        }

        /// <summary>
        /// Destroys itself.
        /// </summary>
        public void SelfDestroy()
        {
            // Bars with selfDestroy off stay up while their target exists.
            if (!selfDestroy && target != null)
                return;

            // Removing the entry lets InGameHUD.SetHPBar create a new bar for the same target
            // later.
            InGameHUD.usedHPBars.Remove(target);
            Destroy(gameObject);
        }

        private void Update()
        {
            if(target == null)
            {
                SelfDestroy();
                return;
            }

            if(stat.currentHP <= 0 || stat.currentStats.maxHP == 0)
            {
                SelfDestroy();
            }

            // A ratio below zero is clamped to zero; maxHP of zero, which a kept bar can reach here,
            // shows an empty bar.
            bar.localScale = new Vector3(stat.currentStats.maxHP == 0 ? 0 : Mathf.Max(0, stat.currentHP / stat.currentStats.maxHP), 1, 1);

            if (followTarget)
                GetComponent<RectTransform>().anchoredPosition = Camera.main.GetCanvasPosition(target.position);
        }
    }
}
