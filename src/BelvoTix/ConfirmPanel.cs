/*
 * A generic two-button confirmation dialog. Callers assign okEventHandel and cancelEventHandel and
 * then call Show, which activates the panel and plays a punch-scale tween on the inner panel. Each
 * button hides the dialog before invoking its handler, so a handler that reopens the dialog is not
 * undone by that hide.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
namespace BelvoTix
{
    public class ConfirmPanel : MonoBehaviourBase
    {

        public GameObject innerPanel;
        public Text txtTitle;
        public Text txtContent;

        public Button btnOK;

        public Button btnCancel;

        public ConfirmHandleDelegate okEventHandel;
        public ConfirmHandleDelegate cancelEventHandel;

        void Start()
        {
            // The OK caption comes from GameData text entry "32", and the title is set to a fixed
            // string. This requires a child named "Text" under btnOK.
            btnOK.transform.Find("Text").GetComponent<Text>().text=GameData.getText("32");
            txtTitle.text = "提示";
        }

        public void OKClick()
        {
            this.gameObject.SetActive(false);
            if (okEventHandel!=null)
            {
                okEventHandel();
            }
            playSoundEffect("sound-ui-opera");

        }


        public void CancelClick()
        {
            this.gameObject.SetActive(false);
            if (cancelEventHandel!=null)
            {
                cancelEventHandel();
            }
            playSoundEffect("sound-ui-opera");
        }


        public void Show()
        {
            this.gameObject.SetActive(true);
            Debug.Log(innerPanel.transform.localScale);
            // Punches the x and y scale by 0.1 over 0.5 seconds with vibrato 3 and elasticity 1.
            // OnComplete resets the scale to exactly one so the dialog settles at its normal size.
            innerPanel.transform.DOPunchScale(new Vector3(0.1f, 0.1f, 0), 0.5f, 3, 1f).OnComplete(delegate {
                innerPanel.transform.localScale = Vector3.one;
            });
        }
    }
}
