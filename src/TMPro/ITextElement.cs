/*
 * Text element contract: a shared material, a rebuild for each canvas update, and an instance id.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public interface ITextElement
	{
		Material sharedMaterial { get; }

		void Rebuild(CanvasUpdate update);

		int GetInstanceID();
	}
}
