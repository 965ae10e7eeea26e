/*
 * Sends the clicked emote. The local player's Tank shows it at once, the sprite name is sent by
 * RPC to the other players, and then the picker two parents up is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BelvoTix
{
    public class ExpressionItem : MonoBehaviour
    {
        public void ExpressionButtonClick()
        {
            Sprite sprite= transform.GetComponent<Image>().sprite;
            var go = Tank.LocalPlayerInstance;
            if (go!=null)
            {
                Tank hero = go.GetComponent<Tank>();
                if (hero!=null)
                {
                    // Shown locally by a direct call. The RPC targets only the other players, so
                    // the sender does not show the emote twice.
                    hero.ShowExpressionRPC(new object[] { sprite.name });
                    hero.rangerView.RPC("ShowExpressionRPC", ObteZo.CustomTarget.Othter, sprite.name);
                }
             
            }

            // Closes the picker even when no local player exists.
            transform.parent.parent.gameObject.SetActive(false);
        }

    }
}
