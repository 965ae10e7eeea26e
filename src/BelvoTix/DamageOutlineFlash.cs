using System.Collections;
using UnityEngine;

namespace BelvoTix
{
    /// <summary>
    /// Turns the tank's renderers red for a moment when it is hit.
    /// </summary>
    public class DamageOutlineFlash : MonoBehaviour
    {
        public Color flashColor = Color.red;
        public float flashTime = 0.15f;

        private bool isFlashing;

        /// <summary>
        /// A hit during a flash does not restart it, so the colours saved are always the tank's own.
        /// </summary>
        public void StartDamageFlash()
        {
            if (!isFlashing && gameObject.activeInHierarchy)
            {
                StartCoroutine(Flash());
            }
        }

        private IEnumerator Flash()
        {
            isFlashing = true;
            Renderer[] renderers = GetComponentsInChildren<Renderer>();
            Color[] colors = new Color[renderers.Length];
            for (int i = 0; i < renderers.Length; i++)
            {
                colors[i] = renderers[i].material.color;
                renderers[i].material.color = flashColor;
            }
            yield return new WaitForSeconds(flashTime);
            for (int i = 0; i < renderers.Length; i++)
            {
                if (renderers[i] != null)
                {
                    renderers[i].material.color = colors[i];
                }
            }
            isFlashing = false;
        }
    }
}
