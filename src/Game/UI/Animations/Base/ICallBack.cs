/*
 * Callback for an end event in the animations namespace; it receives the MonoBehaviour source.
 */
using UnityEngine;

namespace Assets.Game.UI.Animations.Base
{
	public interface ICallBack
	{
		void OnEnd(MonoBehaviour source);
	}
}
