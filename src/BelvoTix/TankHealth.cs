/*
 * Stores a tank's health and shows it as a fill fraction on the tank's own bar and, for the
 * player, on a screen bar found in Awake. The first value written to CurrentHealth while
 * m_StartingHealth is zero becomes the full-health reference. For example, writing 200 and then 50
 * gives a fill of 0.25.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BelvoTix
{
    /// <summary>
    /// 坦克血量
    /// </summary>
    public class TankHealth : MonoBehaviour
    {
        public Image fillImage;

        private Image uiFillImage;

        public bool isPlayer = false;

        private float m_CurrentHealth;

        public float CurrentHealth
        {
            get { return m_CurrentHealth; }
            set
            {
                if (m_StartingHealth == 0) { m_StartingHealth = value; }

                m_CurrentHealth = value;

                if (isPlayer && uiFillImage)
                {
                    uiFillImage.fillAmount = m_CurrentHealth / m_StartingHealth;
                }

                fillImage.fillAmount = m_CurrentHealth / m_StartingHealth;
            }
        }

        [System.NonSerialized]
        public float m_StartingHealth;//初始血量


        private void Awake()
        {
            // The screen bar is looked up by hierarchy path only for the player's tank. If the
            // path is absent, uiFillImage stays null and the setter skips that bar.
            if (isPlayer && GameObject.Find("HealthDisplay/Fill Area/HealthFill"))
            {
                uiFillImage = GameObject.Find("HealthDisplay/Fill Area/HealthFill").GetComponent<Image>();
                uiFillImage.fillAmount = 1;
            }
            this.fillImage.GetComponent<Image>().fillAmount = 1;
        }

        // Update is called once per frame
        private void Update()
        {
        }
    }
}
