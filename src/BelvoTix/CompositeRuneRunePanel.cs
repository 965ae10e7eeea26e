/*
 * Lists every rune whose Level is 2 as craftable, creating one buy item per rune from a prefab
 * when the panel first starts. Each item's button passes that rune's ID to the need panel and
 * switches the view to it, but only when the rune has a recipe list.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace BelvoTix
{
    public class CompositeRuneRunePanel : MonoBehaviourBase
    {
        public GameObject buyItemPrefab;
        public GameObject content;
        public GameObject needPanel;
        public GameObject compositeRunePanel;

        void Start()
        {
            loadData();
        }

        void loadData()
        {
            //载入能被合成的勋章
            var runes = GameData.getAllData<RuneData>();
            // The Level == 2 filter alone decides which runes are offered for crafting.
            var list = from a in runes
                       where a.Level==2
                       select a;
            foreach (var data in list)
            {
                GameObject go = Instantiate(buyItemPrefab, Vector3.zero, Quaternion.identity);
                go.transform.SetParent(content.transform, false);
                CompositeRuneBuyItem item = go.GetComponent<CompositeRuneBuyItem>();
                item.txtTitle.text = data.Title;
                item.txtDes.text = data.Description;
                item.runeImage.sprite = Resources.Load<Sprite>(data.Image);

                // The lambda captures the foreach variable. Since C# 5, each iteration gets its
                // own variable, so every button opens its own rune.
                item.compositeButton.onClick.AddListener(() => {
                    Composite(data);
                });
            }
        }

        private void Composite(RuneData data)
        {
            // A rune with null RuneComposites leaves the click without effect, and this list stays
            // visible.
            if (data.RuneComposites!=null)
            {
                CompositeRuneNeedPanel panel = needPanel.GetComponent<CompositeRuneNeedPanel>();
                // The ID must be set before Show, because the need panel's OnEnable reads it to
                // build the rows.
                panel.currentRuneID = data.ID;
                this.gameObject.SetActive(false);
                needPanel.GetComponent<UIPanelBase>().Show(true);
            }
          
        }

        public void CloseButton()
        {
            playSoundEffect("sound-ui-opera");
            // Closes the whole compositeRunePanel object rather than only this list.
            compositeRunePanel.SetActive(false);
        }

    }
}
