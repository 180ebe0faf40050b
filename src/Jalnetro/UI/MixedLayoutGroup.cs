using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnetro.UI
{
    /// <summary>
    /// Lays out a list that mixes cells and rows, from the top left: a child with a Toggle takes the next
    /// cell of a row of as many cells as the width holds; any other child (a label) takes a row of its own,
    /// full width. The list's height then fits its rows.
    /// </summary>
    public class MixedLayoutGroup : MonoBehaviour
    {
        public Vector2 cellSize = new Vector2(150f, 150f);
        public Vector2 spacing = new Vector2(10f, 10f);

        public void UpdateLayout()
        {
            var content = (RectTransform)transform;
            float width = content.sizeDelta.x;
            int columns = System.Math.Max(1, (int)((width + spacing.x) / (cellSize.x + spacing.x)));
            var places = new List<KeyValuePair<RectTransform, Vector2>>();
            float top = 0f, rowHeight = 0f;
            int column = 0;
            foreach (Transform child in transform)
            {
                var item = child as RectTransform;
                if (item == null || !child.gameObject.activeSelf)
                {
                    continue;
                }
                bool cell = child.GetComponent<Toggle>() != null;
                if (column > 0 && (!cell || column >= columns))
                {
                    top += rowHeight + spacing.y;
                    rowHeight = 0f;
                    column = 0;
                }
                item.sizeDelta = cell ? cellSize : new Vector2(width, item.sizeDelta.y);
                places.Add(new KeyValuePair<RectTransform, Vector2>(item, new Vector2(column * (cellSize.x + spacing.x), top)));
                rowHeight = Mathf.Max(rowHeight, item.sizeDelta.y);
                column = cell ? column + 1 : columns;
            }
            float height = top + rowHeight;
            content.sizeDelta = new Vector2(width, height);
            // Offsets from the top left corner become positions about each pivot.
            foreach (var place in places)
            {
                RectTransform item = place.Key;
                item.anchoredPosition = new Vector2(
                    -content.pivot.x * width + place.Value.x + item.pivot.x * item.sizeDelta.x,
                    (1f - content.pivot.y) * height - place.Value.y - (1f - item.pivot.y) * item.sizeDelta.y);
            }
        }
    }
}
