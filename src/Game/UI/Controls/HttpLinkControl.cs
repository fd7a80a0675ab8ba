/*
 * Opens links clicked in a TextMeshPro text. The TextMeshProUGUI that this object requires is
 * hit-tested at the pointer, and the ID of the link that was hit is passed to Application.OpenURL.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using TMPro;

namespace Assets.Game.UI.Controls
{
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class HttpLinkControl : MonoBehaviour, IPointerClickHandler
    {
        private TextMeshProUGUI _text;

        void Awake()
        {
            this._text = this.gameObject.GetComponent<TextMeshProUGUI>();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            var linkIndex = TMP_TextUtilities.FindIntersectingLink(this._text, eventData.position, eventData.pressEventCamera);
            // A result of -1 means the click missed every link. An empty link ID is ignored as
            // well.
            if (linkIndex == -1)
                return;

            var linkData = this._text.textInfo.linkInfo[linkIndex];
            var link = linkData.GetLinkID();

            if (link != string.Empty)
            {
                Debug.LogFormat("Open link {0}", link);
                Application.OpenURL(link);
            }
        }
    }
}
