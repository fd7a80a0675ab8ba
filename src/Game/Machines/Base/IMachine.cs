/*
 * Contract for machines that are advanced with a DateTime value rather than a long.
 */
using System;
using Assets.Game.Core;

namespace Assets.Game.Machines.Base
{
	public interface IMachine
	{
		void OnUpdate(DateTime now);
	}
}
