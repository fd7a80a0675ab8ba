/*
 * Plain record of one ball's saved state: layer, kinematic flags, position, velocity, ids, type,
 * state and special state, plus the electro mark, direction and forced-special flag that
 * JointCollection resets on a ball.
 */
#region

using Assets.Game.Enums;
using Assets.GameIntegration.Serialization;
using UnityEngine;

#endregion

namespace Assets.Game.Contracts.Serialize
{
    public class BallInfo
    {
        public LayerType LayerType;
        public bool IsKinematic;
        public bool IsRbKinematic;
        public Vector3 Position;
        public Vector3 Velocity;
        public bool IsBombChecked;
        public int Id;
        public int TypeId;
        public BallState State;
        public SpecState SpecState;
        public bool IsFromQueue;

        public bool IsDeadAsElectro;
        public Vector2 CurrentDirection;
        public bool IsForseSpecBall;
    }
}
