using System.Collections.Generic;
using UnityEngine;

namespace BelvoTix
{
    /// <summary>
    /// The tank model shown in the lobby and the tank factory: its paint and the decorations tried
    /// on it, one per decoration slot (DecorationData.ObjectCategory).
    /// </summary>
    public class TankDisplay : MonoBehaviour
    {
        public Renderer turretRenderer;
        public Renderer bodyRenderer;
        /// <summary>
        /// Attach points by DecorationData.Category; a missing point attaches to the tank itself.
        /// </summary>
        public GameObject[] decorationPoints;
        /// <summary>
        /// The attached decorations, in the order they were put on.
        /// </summary>
        public List<Decoration> decorations = new List<Decoration>();

        public void SetTankColor(Color color)
        {
            if (turretRenderer != null)
            {
                turretRenderer.material.color = color;
            }
            if (bodyRenderer != null)
            {
                bodyRenderer.material.color = color;
            }
        }

        /// <summary>
        /// Puts the decoration on, in place of the one in the same slot.
        /// </summary>
        public void SetTankDecoration(DecorationData data)
        {
            DetachTankDecoration(data.ObjectCategory);

            Transform point = transform;
            if (decorationPoints != null && data.Category >= 0 && data.Category < decorationPoints.Length && decorationPoints[data.Category] != null)
            {
                point = decorationPoints[data.Category].transform;
            }

            GameObject model = Instantiate(Resources.Load<GameObject>(data.Prefabs), point);
            Decoration decoration = model.GetComponent<Decoration>();
            if (decoration == null)
            {
                decoration = model.AddComponent<Decoration>();
            }
            decoration.decorationID = data.ID;
            decorations.Add(decoration);
        }

        /// <summary>
        /// Takes every decoration off.
        /// </summary>
        public void DetachTankDecoration()
        {
            foreach (Decoration decoration in decorations)
            {
                if (decoration != null)
                {
                    Destroy(decoration.gameObject);
                }
            }
            decorations.Clear();
        }

        /// <summary>
        /// Takes off the decoration of one slot (DecorationData.ObjectCategory).
        /// </summary>
        public void DetachTankDecoration(int category)
        {
            for (int i = decorations.Count - 1; i >= 0; i--)
            {
                DecorationData data = GameData.getSingleData<DecorationData>(decorations[i].decorationID);
                if (data != null && data.ObjectCategory == category)
                {
                    Destroy(decorations[i].gameObject);
                    decorations.RemoveAt(i);
                }
            }
        }
    }
}
