/*
 * Tracks up to six neighbour ball ids linked to one ball and drives the cluster logic that decides
 * which balls pop together. Slot i of the id array is paired with spring joint i. HitJoint walks
 * outward from the source ball over matching neighbours, filling a static BallStack that every
 * instance shares. SetAsDied then iterates that same stack while bomb, electro and glass handling
 * push more balls onto it, and calls RenderAsDead on each ball. RenderAsDead unlinks the ball on
 * both sides, may push its neighbours away, spawns an explosion and removes the ball from
 * BallCollection.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Game.Enums;
using Assets.Game.Tools;
using Assets.GameIntegration;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums;
using UnityEngine;

#endregion

namespace Assets.Game.Contracts
{
    public class JointCollection
    {
        /// <summary>
        /// Size of _joints. _springJoints is indexed by the same slot numbers, so the joints array
        /// passed to the constructor needs at least this many entries.
        /// </summary>
        public const int MaxJointsCount = 6;

        /// <summary>
        /// Scratch state shared by all instances. HitJoint clears and refills it, and SetAsDied
        /// reads BallStack right after calling HitJoint(false), so the two calls must stay in that
        /// order.
        /// </summary>
        private static IdenityCollection Identies = new IdenityCollection();
        private static BallStack BallStack = new BallStack();
        
        private SpringJoint2D[] _springJoints;
        /// <summary>
        /// Each slot holds a neighbour's ball id, or -1 when free. Slot i pairs with
        /// _springJoints[i].
        /// </summary>
        public int[] _joints = new int[MaxJointsCount];
        private Transform _source;
        private Ball _sourceBall;
        /// <summary>
        /// Set by RenderAsDead so a ball reached several times during SetAsDied is killed only
        /// once. SetAsNew clears it.
        /// </summary>
        private bool _isDied;
        /// <summary>
        /// AppendJoint increments it, RemoveJoint decrements it and RemoveAllJoints sets it to 0.
        /// ClearAll and SetAsNew free the slots without changing it.
        /// </summary>
        public int JointCount = 0;

        public JointCollection(Ball sourceBall, Transform source, SpringJoint2D[] joints)
        {
            _sourceBall = sourceBall;
            _source = source;
            _springJoints = joints;
            // All slots start free. The spring joints are left as they were passed in.
            for (int i = 0; i < _joints.Length; i++)
            {
                _joints[i] = -1;
            }
        }

        public void ClearAll()
        {
            // Frees every slot and disables its spring on this side only. Neighbours keep their
            // links to this ball.
            for (int i = 0; i < _joints.Length; i++)
            {
                _joints[i] = -1;
                _springJoints[i].enabled = false;
            }
        }

        /// <summary>
        /// Counts links reachable from this ball, stopping once the visited list reaches maxCount.
        /// Each collection is visited once, so every branch is counted and none twice.
        /// </summary>
        public int GetAllJointCount(List<JointCollection> parents, int maxCount)
        {
            // Once the visited list already holds maxCount collections, the call returns the
            // list's size instead of a joint sum. That value is then added into the caller's
            // total. Example: maxCount 3 with parents [A, B, C] returns 3.
            if (maxCount <= parents.Count)
            {
                return parents.Count;
            }
            
            // The total is the sum of JointCount over every collection visited depth-first, so a
            // link between A and B is counted from both ends. Example: A and B linked only to each
            // other gives 1 + 1 = 2.
            int result = JointCount;
            // Adding this collection before recursing keeps a ring of linked balls from revisiting
            // it.
            parents.Add(this);
            for (int i = 0; i < _joints.Length; i++)
            {
                if (_joints[i] == -1) 
                    continue;

                var ballId = _joints[i];
                // BallCollection.Balls is indexed directly by ball id. A null entry means the ball
                // is gone, and its slot is skipped.
                var ball = BallCollection.Balls[ballId];
                if (ball == null) continue;
                if (parents.Contains(ball.Joints))
                {
                    continue;
                }
                result += ball.Joints.GetAllJointCount(parents, maxCount);
            }

            return result;
        }

        private int GetFirstPosition(int ballId)
        {
            // Returns the first slot whose value equals ballId, or -1 if none does. Passing -1
            // finds the first free slot.
            for (int i = 0; i < _joints.Length; i++)
            {
                if (_joints[i] == ballId)
                    return i;
            }

            return -1;
        }

        public string GetJointString()
        {
            var result = string.Empty;
            // Builds the linked ids in slot order, separated by ", ". Example: slots [4, -1, 9,
            // -1, -1, -1] give "4, 9".
            for (int i = 0; i < _joints.Length; i++)
            {
                if (_joints[i] == -1)
                    continue;

                if (result.Length > 0)
                    result += ", ";

                var ballId = _joints[i];
                if (ballId != -1)
                    result += ballId;
            }

            return result;
        }

        public int HitJoint(bool playHit)
        {
            // Only neighbours with this same TypeId can join the cluster.
            int typeId = _sourceBall.TypeId;
            // The shared scratch is cleared before the kinematic check. A kinematic source
            // therefore returns 0 and leaves BallStack empty.
            Identies.Clear();
            BallStack.Clear();
            // kinematic источник 
            if (_sourceBall.IsKinematic)
                return 0;

            // Seeding the source into both collections makes it count toward the result and keeps
            // it from being pushed again.
            BallStack.Push(_sourceBall);
            Identies.TryAppend(_sourceBall.Id);

            // Every ball in the cluster gets the same timestamp.
            var now = DateTime.Now;
            int current = 0;
            // BallStack.Count is re-read on each pass, so neighbours pushed inside the loop are
            // also visited. When the loop ends, current equals the cluster size. Example: source
            // plus two matching neighbours returns 3.
            for (; current < BallStack.Count; current++)
            {
                var item = BallStack.Index[current];

                if (playHit)
                    item.PlayHit();

                item.UpdatedTime = now;
                for (int i = 0; i < JointCollection.MaxJointsCount; i++)
                {
                    if (item.Joints._joints[i] == -1)
                        continue;

                    var neibourId = item.Joints._joints[i];
                    var neibourBall = BallCollection.Balls[neibourId]; 
                    if (neibourBall == null)
                    {
                        UnityEngine.Debug.Log("not found " + neibourId);
                        continue;
                    }

                    // A neighbour joins only if it passes IsSimpleBall, has the same TypeId and is
                    // not kinematic.
                    if (!neibourBall.IsSimpleBall())
                        continue;

                    if (neibourBall.TypeId != typeId || neibourBall.IsKinematic)
                    { 
                        continue;
                    }
                    
                    // TryAppend is false for ids already seen, which stops cycles through rings of
                    // linked balls.
                    if (!Identies.TryAppend(neibourBall.Id))
                        continue;

                    BallStack.Push(neibourBall);
                }
            }

            return current;
        }
        
        public void CheckMaxDistanse()
        {
            var position = _sourceBall.GetWorldPosition();
            // Links to balls more than 1.5 × this ball's BallSize away are dropped. Example:
            // BallSize 1 drops neighbours beyond 1.5 units. Ids missing from BallCollection are
            // dropped too. Only this side's link is removed.
            var maxDistanse = _sourceBall.BallSize * 1.5f;
            for (int i = 0; i < MaxJointsCount; i++)
            {
                int ballId = _joints[i];
                if (ballId == -1)
                    continue;

                var ball = BallCollection.Balls[ballId];
                if (ball == null)
                {
                    RemoveJoint(ballId);
                    UnityEngine.Debug.Log("not found " + ballId);
                    continue;
                }

                var ballPosition = ball.GetWorldPosition();
                var distance = Vector2.Distance(ballPosition, position);
                if (distance > maxDistanse)
                {
                    RemoveJoint(ballId);
                }
            }
        }

        public bool ContainsJoint(int ballId)
        {
            for (int i = 0; i < _joints.Length; i++)
            {
                if (_joints[i] == ballId)
                    return true;
            }

            return false;
        }

        public bool AppendJoint(Ball ball, Rigidbody2D ballRb, bool appendBallJoint = false)
        {
            // Fails when all six slots are used. The id is not checked against existing slots
            // here.
            var free = GetFirstPosition(-1);
            if (free == -1)
                return false;

            if (appendBallJoint)
            {
                // A physical spring is created only when appendBallJoint is set; otherwise the
                // link exists only in _joints. The spring is critically damped (ratio 1), runs at
                // frequency 16 with collisions between the two bodies off, and its rest length is
                // the other ball's BallSize.
                var spring = _springJoints[free];
                spring.connectedBody = ballRb;
                spring.enableCollision = false;
                spring.autoConfigureDistance = false;
                spring.dampingRatio = 1;
                spring.frequency = 16;
                spring.distance = ball.BallSize;
                spring.enabled = true;
            }

            _joints[free] = ball.Id;
            JointCount++;
            return true;
        }

        public void SetAsNew()
        {
            // Prepares a pooled ball for reuse by resetting the death flag, electro mark,
            // direction, every slot and spring, and velocity. JointCount is not reset here.
            _isDied = false;
            _sourceBall.IsDeadAsElectro = false;
            _sourceBall.CurrentDirection = Vector2.zero;
            for (int i = 0; i < _joints.Length; i++)
            {
                _springJoints[i].enabled = false;
                _joints[i] = -1;
            }

            _sourceBall._rb.velocity = Vector3.zero;
        }

        public void RenderAsDead(SpecState sourceState, bool isNotVisible = false)
        {
            // Later calls for the same ball return at once until SetAsNew clears the flag.
            if (_isDied)
                return;

            _sourceBall.HelpParticle.Stop();
            _isDied = true;
            // Unlinking first lets each neighbour drop its link to this id before the ball leaves
            // BallCollection.
            RemoveAllJoints(sourceState);
            if (!isNotVisible)
            {
                // A glass ball always explodes with Multy, whatever killed it.
                if (_sourceBall.State == BallState.Glass)
                {
                    BallContainer.Instanse.AppendExplosion(_source.position, SpecState.Multy);
                }
                else
                {
                    BallContainer.Instanse.AppendExplosion(_source.position, sourceState);
                }
            }
            
            _sourceBall.IsForseSpecBall = false;
            BallCollection.RemoveBall(_sourceBall);
        }

        private void RemoveAllJoints(SpecState sourceState)
        {
            for (int i = 0; i < _joints.Length; i++)
            {
                var ballId = _joints[i];
                if (ballId == -1)
                    continue;

                var ball = BallCollection.Balls[ballId];
                if (ball != null)
                {
                    // Only Simple, Bomb and SpecBomb deaths push neighbours, and only when neither
                    // ball is glass.
                    if (sourceState == SpecState.Simple || sourceState == SpecState.Bomb ||
                        sourceState == SpecState.SpecBomb)
                    {
                        if (ball.State != BallState.Glass && _sourceBall.State != BallState.Glass)
                        {
                            // The impulse is the unit vector from this ball to the neighbour times
                            // 120. Example: a neighbour directly above gets (0, 120, 0).
                            var force = Vector3.Normalize(ball._tr.position - _sourceBall._tr.position) * 120;
                            ball._rb.AddForce(force, ForceMode2D.Impulse);
                        }
                        
                    }

                    // Removes the back-link on the neighbour's side, which decrements that
                    // neighbour's JointCount.
                    ball.Joints.RemoveJoint(_sourceBall.Id);
                }
            }

            for (int i = 0; i < _joints.Length; i++)
            {
                _springJoints[i].enabled = false;
                _joints[i] = -1;
            }

            _sourceBall._rb.velocity = Vector3.zero;
            JointCount = 0;
        }

        private void AppendElectroToBallStack(BallStack stack, ref int maxCount)
        {
            // Chain lightning spreads depth-first. maxCount is shared by ref across the whole
            // recursion, so it caps the total number of balls taken, not the number per branch.
            if (maxCount == 0)
                return;
            for (int i = 0; i < _joints.Length; i++)
            {
                var ballId = _joints[i];
                if (ballId == -1)
                    continue;

                var ball = BallCollection.Balls[ballId];
                // A ball is taken only if it exists, is not kinematic, is not Dark and is not
                // already marked. Marking it before recursing stops cycles.
                if (ball != null && !ball.IsKinematic && ball.State != BallState.Dark && !ball.IsDeadAsElectro)
                {
                    if (!stack.Exists(ball))
                    {
                        stack.Push(ball);
                    }

                    ball.IsDeadAsElectro = true;
                    if (ball.State != BallState.Glass)
                    {
                        // Glass balls use none of the budget. Example: a budget of 6 stops after
                        // six non-glass balls, however many glass balls were passed on the way.
                        maxCount--;
                    }

                    ball.Joints.AppendElectroToBallStack(stack, ref maxCount);
                    if (maxCount == 0)
                        break;
                }
            }
        }

        /// <summary>
        /// Adds only direct glass neighbours that are not kinematic. It does not recurse.
        /// </summary>
        private void AppendGlassesToBallStack(BallStack stack)
        {
            for (int i = 0; i < _joints.Length; i++)
            {
                var ballId = _joints[i];
                if (ballId == -1)
                    continue;

                var ball = BallCollection.Balls[ballId];
                if (ball != null && !ball.IsKinematic && ball.State == BallState.Glass)
                {
                    if (!stack.Exists(ball))
                    {
                        stack.Push(ball);
                    }
                }
            }
        }

        /// <summary>
        /// count is the blast radius in link hops. 1 takes direct neighbours, 2 also takes their
        /// neighbours, and so on; each level recurses with count - 1 until it reaches 0.
        /// </summary>
        private void AppendBombToBallStack(BallStack stack, int count = 1)
        {
            if (count == 0)
                return;

            for (int i = 0; i < _joints.Length; i++)
            {
                var ballId = _joints[i];
                if (ballId == -1)
                    continue;

                var ball = BallCollection.Balls[ballId];
                if (ball != null && !ball.IsKinematic)
                {
                    if (!stack.Exists(ball))
                    {
                        stack.Push(ball);
                        // A non-glass ball added by the blast also pulls in its own direct glass
                        // neighbours.
                        if (ball.State != BallState.Glass)
                        {
                            ball.Joints.AppendGlassesToBallStack(stack);
                        }
                    }

                    // This recursion runs even when the ball was already on the stack, so the
                    // blast spreads through balls added earlier.
                    ball.Joints.AppendBombToBallStack(stack, count - 1);
                }
            }
        }

        public int SetAsDied(out SpecState maxSpecState, out Vector2 middlePoint, out int mineCount)
        {
            // Refills the shared BallStack with the matching cluster. The loop below also
            // processes balls that the bomb, electro and glass cases push while it runs, because
            // Count is re-read on each pass.
            HitJoint(false);
            // Holds the highest SpecState by enum order among the source and every processed ball.
            maxSpecState = _sourceBall.SpecState;
            // находим границы прямоугольника стэка мин. 
            var minX = float.MaxValue;
            var minY = float.MaxValue;
            var maxX = float.MinValue;
            var maxY = float.MinValue;
            mineCount = 0;
            int maxCount = 0;
            for (int i = 0; i < BallStack.Count; i++)
            {
                var ball = BallStack.Index[i];

                var pos = ball.GetWorldPosition();
                minX = Math.Min(minX, pos.x);
                minY = Math.Min(minY, pos.y);
                maxX = Math.Max(maxX, pos.x);
                maxY = Math.Max(maxY, pos.y);
                switch (ball.SpecState)
                {
                    case SpecState.Simple:
                        //append glasses
                        if (ball.IsDeadAsElectro)
                        {
                            ball.Joints.RenderAsDead(SpecState.Electro);
                        }
                        else
                        {
                            if (ball.State != BallState.Glass)
                            {
                                ball.Joints.AppendGlassesToBallStack(BallStack);
                            }

                            ball.Joints.RenderAsDead(SpecState.Simple);
                        }

                        break;
                    case SpecState.Bomb:
                        ball.Joints.AppendBombToBallStack(BallStack);
                        ball.Joints.RenderAsDead(SpecState.Bomb);
                        mineCount++;
                        break;
                    case SpecState.Electro:
                        ball.IsDeadAsElectro = true;
                        // A plain Electro ball chains up to 6 balls. SpecElectro instead uses the
                        // ChainLightning skill value minus 1. Example: skill 4 gives 3.
                        maxCount = 6;
                        ball.Joints.AppendElectroToBallStack(BallStack, ref maxCount);
                        ball.Joints.RenderAsDead(SpecState.Electro);
                        mineCount++;
                        break;
                    case SpecState.SpecBomb:
                        // The SpecBomb blast radius equals the FireBoom skill value, and the ball
                        // then dies with the Bomb cause.
                        ball.Joints.AppendBombToBallStack(BallStack, PokemonTool.GetCurrentLevelSkillValue(PokemonType.FireBoom));
                        ball.Joints.RenderAsDead(SpecState.Bomb);
                        mineCount++;
                        break;
                    case SpecState.SpecElectro:
                        ball.IsDeadAsElectro = true;
                        maxCount = PokemonTool.GetCurrentLevelSkillValue(PokemonType.ChainLightning) - 1;
                        ball.Joints.AppendElectroToBallStack(BallStack, ref maxCount);
                        ball.Joints.RenderAsDead(SpecState.Electro);
                        mineCount++;
                        break;
                    default:
                        UnityEngine.Debug.Log("wtf? " + ball.SpecState);
                        break;
                }

                if (ball.SpecState > maxSpecState)
                {
                    maxSpecState = ball.SpecState;
                }
            }

            var min = new Vector2(minX, minY);
            var max = new Vector2(maxX, maxY);
            var delta = max - min;
            // Centre of the bounding box of all processed positions. Example: balls at (0,0) and
            // (2,4) give (1,2).
            middlePoint = min + delta * 0.5f;
            RemoveAllJoints(maxSpecState);
            int destroyedBalls = 0;
            // The returned count covers every processed ball except glass ones.
            for (int i = 0; i < BallStack.Count; i++)
            {
                if (BallStack.Index[i].State != BallState.Glass)
                {
                    destroyedBalls++;
                }
            }

            return destroyedBalls;
        }

        public bool RemoveJoint(int ballId)
        {
            // Clears only the first slot matching the id and disables its spring, on this side
            // only. Returns false when the id is not linked.
            var index = GetFirstPosition(ballId);
            if (index == -1)
                return false;

            _joints[index] = -1;
            _springJoints[index].enabled = false;
            JointCount--;
            return true;
        }
    }
}
