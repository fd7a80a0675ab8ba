/*
 * Runs BallCollection.SpecBallCheck at most once per 500 ms through MachineBase throttling.
 */
using Assets.Game.Contracts;
using Assets.Game.Machines.Base;

namespace Assets.Game.Machines
{
    public class SpecBallMachine : MachineBase
    {
        public SpecBallMachine()
            : base(500)
        {
        }

        protected override void OnUpdate()
        {
            BallCollection.SpecBallCheck();
        }
    }
}
