/*
 * Clears a TextMeshPro label and rebuilds its mesh so no old glyphs remain, then hides the label.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Tools
{
	public static class UiTool
	{
        public static void DisableText(TextMeshProUGUI text)
        {
            text.text = string.Empty;
            text.ForceMeshUpdate();

            text.enabled = false;
        }
    }

}
