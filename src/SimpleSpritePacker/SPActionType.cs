/*
 * Serializable sprite packer actions, with Sprite_Add at 0 and Sprite_Remove at 1.
 */
using System;

namespace SimpleSpritePacker
{
	[Serializable]
	public enum SPActionType
	{
		Sprite_Add,
		Sprite_Remove
	}
}
