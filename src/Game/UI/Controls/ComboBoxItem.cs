/*
 * Shows one level entry as a 1-based number with star images colored active or inactive, and
 * passes its level index to LevelsFrame when clicked.
 */
using System.Collections.Generic;
using Assets.Game.UI.Frames;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.UI.Controls
{
    public class ComboBoxItem : MonoBehaviour
    {
        public Color ActiveStarColor;
        public Color NotActiveStarColor;
        private List<Image> _stars;
        private TextMeshProUGUI _text;
        private int _levelIndex;

        public void OnItemClick()
        {
            LevelsFrame.Instanse.OnItemClick(_levelIndex);
        }

        public void SetValue(int levelIndex, int starsCount)
        {
            if (_text == null)
                _text = gameObject.GetComponent<TextMeshProUGUI>();

            // Stars are collected once, on the first call, from this object and its children whose
            // name is exactly "Star", in hierarchy order.
            if (_stars == null)
            {
                List<Image> stars = new List<Image>();
                var images = gameObject.GetComponentsInChildren<Image>();
                foreach (var image in images)
                {
                    if (image.name == "Star")
                        stars.Add(image);
                }

                _stars = stars;
            }

            _levelIndex = levelIndex;
            // The index is 0-based, so level 0 displays as "1".
            _text.text = (levelIndex + 1).ToString();
            for (int i = 0; i < _stars.Count; i++)
            {
                // Example: 2 stars with 3 images colors the first two active and the last
                // inactive. Counts above the image count color all of them active.
                _stars[i].color = i < starsCount ? ActiveStarColor : NotActiveStarColor;
            }
        }
    }
}
