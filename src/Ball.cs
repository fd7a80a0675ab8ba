/*
 * A Unity component for one ball in a physics puzzle. It restores and saves its state through
 * BallInfo and switches between queue, queued and in-play physics setups by layer. When its
 * trigger touches another ball, it links to that ball with spring joints. Force launches a ball
 * from the queue. OnTriggerEnter2D finds the other ball by parsing its collider's name as an index
 * into BallCollection.Balls, which is why Deserialize names the object after Id. AppendJoint then
 * refuses the join, breaks a type-9 ball, kills an overloaded ball, or reports a same-colour hit
 * to BallContainer. CheckCaches lazily finds child components; SetLayer, SetSpecState,
 * SetAsKinematic and SetPosition call it before touching them.
 */
using System;
using Assets.Game;
using Assets.Game.Contracts;
using Assets.Game.Contracts.Serialize;
using Assets.Game.Enums;
using Assets.Game.Machines;
using Assets.Game.Queue;
using Assets.Game.Tools;
using Assets.GameIntegration;
using Assets.GameIntegration.Access;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums;
using UnityEngine;

/// <summary>
/// Shared singletons BallContainer.Instanse and QueueBoard.Instanse supply sprites, colours,
/// parents, the launch point and deletion tracking.
/// </summary>
public class Ball : MonoBehaviour
{
    #region props

    private GameObject _selected;
    private CircleCollider2D _realCollider;
    private CircleCollider2D _jointCollider;
    public Transform _tr;
    public Rigidbody2D _rb;
    private TrailRenderer _trailRenderer;
    private SpriteRenderer _sprite;
    private SpriteRenderer _bombSprite;

    /// <summary>
    /// AppendJoint compares against this stamp: joints made within 800 ms of Deserialize count as
    /// not firm. If Deserialize never ran, it stays DateTime.MinValue, so every joint is firm.
    /// </summary>
    private DateTime _deserializeTime;
    private DateTime _prevCheckDistanse;

    public JointCollection Joints;
    /// <summary>
    /// Logical kinematic flag, kept apart from _rb.isKinematic because SetAsKinematic with isFake
    /// changes only this one; both are serialized separately.
    /// </summary>
    public bool IsKinematic;

    /// <summary>
    /// Chooses the on or off overlay sprite in CheckState, which flips it after every Bomb or
    /// Electro call.
    /// </summary>
    private bool _isBombChecked;
    /// <summary>
    /// Index of this ball in BallCollection.Balls and also the GameObject name used for lookup by
    /// other balls' triggers.
    /// </summary>
    public int Id;
    /// <summary>
    /// Values below 7 are simple colours. AppendJoint treats 9 as the type that breaks on contact,
    /// and Force turns a launched 7 into a Dark ball.
    /// </summary>
    public int TypeId;
    public DateTime UpdatedTime;

    public BallState State;
    public SpecState SpecState;
    public bool IsFromQueue;
    public int BallSize;
    public bool IsDeadAsElectro;
    public Vector2 CurrentDirection;
    public bool IsForseSpecBall;

    public GameObject SpecBomb;
    public GameObject SpecElectro;

    public Transform DrawTr;
    public ParticleSystem HelpParticle;

    private bool _isFreezed;
    /// <summary>
    /// Velocity saved by SetFreeze(true) and put back by SetFreeze(false).
    /// </summary>
    private Vector3 _frVelocity;
    private RaycastHit2D[] _raycastHits;
    /// <summary>
    /// True while the joint collider uses the field radius BallSize/1.65 instead of the queue
    /// radius BallSize/2.9.
    /// </summary>
    public bool IsFieldSize;

    public Color BallColor;
    public Color ShadowColor;

    #endregion

    #region methods


    /// <summary>
    /// TypeId and State are assigned first because SetPosition derives IsFromQueue from State and
    /// recolours using TypeId.
    /// </summary>
    public void Deserialize(Transform parent, BallInfo info, int ballSize)
    {
        TypeId = info.TypeId;
        State = info.State;
        if (info.State == BallState.Game)
        {
            SetPosition(parent, info.Position, ballSize, BallContainer.Instanse.Colors[info.TypeId], BallContainer.Instanse.ShadowColors[info.TypeId], info.SpecState);
        }
        else
        {
            if (info.LayerType == LayerType.Queue)
            {
                // The saved position of a queue ball already carries the -50 z shift from
                // SetLayer(Queue). Adding 50 here cancels the shift SetLayer applies again, e.g.
                // saved z -50 becomes 0, then -50.
                SetPosition(QueueBoard.Instanse.transform, info.Position - new Vector3(0, 0, -50), ballSize, BallContainer.Instanse.Colors[info.TypeId], BallContainer.Instanse.ShadowColors[info.TypeId], info.SpecState);
            }
            else
            {
                SetPosition(QueueBoard.Instanse.transform, info.Position, ballSize, BallContainer.Instanse.Colors[info.TypeId], BallContainer.Instanse.ShadowColors[info.TypeId], info.SpecState);
            }
        }

        // Runs after SetPosition, so a Balls layer reparents to the container and a Queued layer
        // moves to BallSource, overriding the parent and position just set.
        SetLayer(info.LayerType);
        CurrentDirection = info.CurrentDirection;
        Id = info.Id;
        _isBombChecked = info.IsBombChecked;
        IsDeadAsElectro = info.IsDeadAsElectro;
        IsForseSpecBall = info.IsForseSpecBall;
        IsFromQueue = info.IsFromQueue;

        IsKinematic = info.IsKinematic;
        // Restored separately from IsKinematic since the two may differ.
        _rb.isKinematic = info.IsRbKinematic;
        UpdatedTime = DateTime.Now;

        // Velocity is restored last because SetPosition zeroed it.
        _rb.velocity = info.Velocity;

        // Other balls' OnTriggerEnter2D parses this name to find the ball, so it must match Id.
        name = Id.ToString();
        _deserializeTime = DateTime.Now;
    }

    /// <summary>
    /// Mirror of Deserialize. The layer is cast straight to LayerType, so layer numbers and enum
    /// values must coincide.
    /// </summary>
    public BallInfo Serialize()
    {
        return new BallInfo()
        {
            CurrentDirection = CurrentDirection,
            Id = Id,
            IsBombChecked = _isBombChecked,
            IsDeadAsElectro = IsDeadAsElectro,
            IsForseSpecBall = IsForseSpecBall,
            IsFromQueue = IsFromQueue,
            IsKinematic = IsKinematic,
            IsRbKinematic = _rb.isKinematic,
            LayerType = (LayerType)gameObject.layer,
            Position = _tr.position,
            SpecState = SpecState,
            State = State,
            TypeId = TypeId,
            Velocity = _rb.velocity
        };
    }


    public bool IsZeroVelocity()
    {
        // Counts as stopped when the velocity magnitude is under 0.1.
        return Vector2.Distance(_rb.velocity, Vector2.zero) < 0.1f;
    }

    public Vector3 GetWorldPosition()
    {
        return _tr.position;
    }

    /// <summary>
    /// Shows the overlay for the current flag and then flips it, so repeated calls alternate. For
    /// example, a false flag shows the Off sprite and becomes true, and the next call shows On.
    /// States other than Bomb and Electro return without toggling.
    /// </summary>
    public void CheckState()
    {
        switch (SpecState)
        {
            case SpecState.Bomb:
                _bombSprite.sprite = _isBombChecked
                    ? BallContainer.Instanse.BombSpriteOn
                    : BallContainer.Instanse.BombSpriteOff;
                break;
            case SpecState.Electro:
                _bombSprite.sprite = _isBombChecked
                    ? BallContainer.Instanse.ElectoSpriteOn
                    : BallContainer.Instanse.ElectoSpriteOff;
                break;
            default:
                return;
        }

        _isBombChecked = !_isBombChecked;
    }

    public void SetSpecState(SpecState state)
    {
        // Hides both spec overlays before enabling the one for the new state, so at most one stays
        // active.
        CheckCaches();

        if (SpecBomb.activeSelf)
        {
            SpecBomb.SetActive(false);
        }

        if (SpecElectro.activeSelf)
        {
            SpecElectro.SetActive(false);
        }

        switch (state)
        {
            case SpecState.Bomb:
            case SpecState.Electro:
                _bombSprite.enabled = true;
                _sprite.sprite = BallContainer.Instanse.BallSprites[TypeId];
                break;
            case SpecState.SpecBomb:
            case SpecState.SpecElectro:
                _bombSprite.enabled = false;
                // Sprite slot 7 serves both SpecBomb and SpecElectro, and slot 8 serves Multy;
                // other states use the colour sprite at TypeId.
                _sprite.sprite = BallContainer.Instanse.BallSprites[7];
                if (state == SpecState.SpecBomb)
                {
                    SpecBomb.SetActive(true);
                }
                else
                {
                    SpecElectro.SetActive(true);
                }

                break;
            case SpecState.Multy:
                _bombSprite.enabled = false;
                _sprite.sprite = BallContainer.Instanse.BallSprites[8];
                break;
            default:
                _bombSprite.enabled = false;
                _sprite.sprite = BallContainer.Instanse.BallSprites[TypeId];
                break;
        }

        // Assigned before CheckState so that call sees the new state and sets the overlay sprite.
        SpecState = state;
        CheckState();
    }

    /// <summary>
    /// Physics changes only for an in-play, non-kinematic ball. Freezing stores the velocity and
    /// makes the body kinematic, and unfreezing reverses that with the stored velocity.
    /// </summary>
    public void SetFreeze(bool freeze)
    {
        _isFreezed = freeze;
        if (State == BallState.Game && !IsKinematic)
        {
            if (freeze)
            {
                _frVelocity = _rb.velocity;
                _rb.isKinematic = true;
            }
            else
            {
                _rb.isKinematic = false;
                _rb.velocity = _frVelocity;
            }
        }
    }

    public void PlayHit()
    {
       BallContainer.Instanse.Explosions.Explosion(SpecState.None, _tr.position, BallColor);

    }

    public void SetAsSelected(bool isSelected)
    {
        _selected.SetActive(isSelected);
    }

    public bool IsSimpleBall()
    {
        return TypeId < 7;
    }

    /// <summary>
    /// Example with BallSize 100: radius 34.5 here versus about 60.6 at field size.
    /// </summary>
    public void SetQueueJointSize()
    {
        IsFieldSize = false;
        _jointCollider.radius = BallSize / 2.9f;
    }

    public void SetFieldJointSize(bool onFired = false, Ball otherBall = null)
    {
        IsFieldSize = true;
        _jointCollider.radius = BallSize / 1.65f;
        if (onFired)
        {
            // With otherBall, this ball snaps to exactly BallSize from it along the line between
            // centres. For example, other at (0,0), this at (30,40), size 100: dir (0.6,0.8), new
            // position (60,80).
            var worldPos = _tr.position;
            if (otherBall != null)
            {
                var dir = (_tr.position - otherBall._tr.position).normalized;
                worldPos = otherBall._tr.position + dir * BallSize;
                _tr.position = worldPos;
            }

            for (int i = 0; i < BallCollection.Balls.Length; i++)
            {
                var ball = BallCollection.Balls[i];
                if (ball == null || ball.Id == Id)
                {
                    continue;
                }

                // Half the centre distance is compared with the radius, so balls join when their
                // centres are within twice the radius, about 121 for size 100.
                var dist = Vector2.Distance(worldPos, ball._tr.position) / 2;
                if (dist > _jointCollider.radius)
                {
                    continue;
                }

                if (Joints.ContainsJoint(ball.Id))
                {
                    continue;
                }

                AppendJoint(ball);
            }
        }


    }

    /// <summary>
    /// Returns true when a joint is created, or when a kinematic same-colour ball joins. The checks
    /// run in order: both active and in the Balls layer, partner not from the queue, type-9 break,
    /// no existing joint, capacity.
    /// </summary>
    public bool AppendJoint(Ball ball)
    {
        if (ball == null || !ball.gameObject.activeSelf || !gameObject.activeSelf)
        {
            return false;
        }

        if (gameObject.layer != (int)LayerType.Balls || ball.gameObject.layer != (int)LayerType.Balls)
        {
            return false;
        }

        // A ball still in flight from the queue can't be joined to; only the moving ball's side
        // clears its flag.
        if (ball.IsFromQueue)
        {
            return false;
        }



        // Captured before the flag is cleared so the empty-hit sound below still knows this was
        // the launched ball.
        var isFromQueue = IsFromQueue;

        if (IsFromQueue)
        {

            // First contact ends the flight, refreshes UpdatedTime and slows the ball to 75% of
            // its velocity.
            IsFromQueue = false;
            UpdatedTime = DateTime.Now;
            _rb.velocity *= 0.75f;

        }

        if (QueueBoard.Instanse.IsBallReady)
        {
            // A type-9 ball in a non-kinematic contact is killed through its own joints with a
            // crash sound, and no joint forms.
            if (TypeId == 9 && !IsKinematic && !ball.IsKinematic)
            {
                SpecState damagedSpecState;
                Vector2 deadBallDirection;
                int hitJointId;

                Joints.SetAsDied(out damagedSpecState, out deadBallDirection, out hitJointId);
                AudioAccess.PlayGlassCrash();
                return false;
            }

            if (ball.TypeId == 9  && !IsKinematic && !ball.IsKinematic)
            {
                SpecState damagedSpecState;
                Vector2 deadBallDirection;
                int hitJointId;
                ball.Joints.SetAsDied(out damagedSpecState, out deadBallDirection, out hitJointId);
                AudioAccess.PlayGlassCrash();
                return false;
            }
        }


        if (Joints.ContainsJoint(ball.Id))
        {
            return false;
        }

        // If either side is full, each full side is killed, the end of game is checked and no
        // joint forms.
        if (Joints.JointCount >= JointCollection.MaxJointsCount || ball.Joints.JointCount >= JointCollection.MaxJointsCount)
        {
            if (Joints.JointCount >= JointCollection.MaxJointsCount)
            {
                SpecState damagedSpecState;
                Vector2 deadBallDirection;
                int hitJointId;
                Joints.SetAsDied(out damagedSpecState, out deadBallDirection, out hitJointId);
            }

            if (ball.Joints.JointCount >= JointCollection.MaxJointsCount)
            {
                SpecState damagedSpecState;
                Vector2 deadBallDirection;
                int hitJointId;
                ball.Joints.SetAsDied(out damagedSpecState, out deadBallDirection, out hitJointId);
            }

            DestroyBallMachine.Instanse.CheckEndGame(false);
           
            return false;
        }

        var isFirm = (DateTime.Now - _deserializeTime).TotalMilliseconds > 800;
        // Rotation is locked on both bodies and trails are turned off before the two-way joint is
        // added.
        _rb.fixedAngle = true;
        ball._rb.fixedAngle = true;

        _trailRenderer.enabled = false;
        ball._trailRenderer.enabled = false;
        Joints.AppendJoint(ball, ball._rb, true);
        ball.Joints.AppendJoint(this, _rb);
        // A SpecBomb or SpecElectro ball dies as soon as it attaches, skipping the colour-match
        // logic.
        if (SpecState == SpecState.SpecBomb || SpecState == SpecState.SpecElectro)
        {
            State = BallState.Dead;
            UpdatedTime = DateTime.Now;
        }
        else
        {
            
            // Only simple balls of equal TypeId count hits; a kinematic one returns before
            // HitJoint runs.
            if (TypeId == ball.TypeId && IsSimpleBall())
            {
                if (IsKinematic)
                {
                    return true;
                }

                var joinedState = SpecState.None;
                if (SpecState != SpecState.None && SpecState != SpecState.Simple)
                {
                    joinedState = SpecState;
                }
                else if(ball.SpecState != SpecState.None && ball.SpecState != SpecState.Simple)
                {
                    joinedState = ball.SpecState;
                }

                var hitPower = Joints.HitJoint(isFirm);

                // When the hit power exceeds 2, any partner still at queue size leaves
                // QueueBoard's forced list, grows to field size, snaps beside the other and joins
                // every ball in reach.
                if (hitPower > 2)
                {
                    if (!IsFieldSize || !ball.IsFieldSize)
                    {
                        if (!IsFieldSize)
                        {
                            QueueBoard.Instanse.RemoveFromForcedBall(this);
                            SetFieldJointSize(true, ball);
                        }

                        if (!ball.IsFieldSize)
                        {
                            QueueBoard.Instanse.RemoveFromForcedBall(ball);
                            ball.SetFieldJointSize(true, this);
                        }
                    }
                   
                }

                // The hit power is handed to BallContainer to decide on deletion.
                BallContainer.Instanse.TryAppendToDelete(hitPower, this);

                if (isFirm)
                {
                    // Sounds are muted during the first 500 ms after GameBeginTime and for joints
                    // that aren't firm.
                    if ((DateTime.Now - BallContainer.GameBeginTime).TotalMilliseconds > 500)
                    {
                        AudioAccess.PlaySound(SoundType.Hit);
                    }
                }
            }
            else if (isFromQueue)
            {
                if (isFirm)
                {

                    if ((DateTime.Now - BallContainer.GameBeginTime).TotalMilliseconds > 500)
                    {
                        AudioAccess.PlaySound(SoundType.HitEmpty);
                    }
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Runs only while this ball is in play. Colliders whose names don't parse as a valid index,
    /// such as non-ball objects, are ignored.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (gameObject.layer != (int)LayerType.Balls)
        {
            return;
        }

        int id;
        if (!int.TryParse(collider.name, out id))
        {
            return;
        }

        if (id < 0 || id >= BallCollection.Balls.Length)
        {
            return;
        }

        var ball = BallCollection.Balls[id];
        if (ball == null || !ball.gameObject.activeSelf || !gameObject.activeSelf)
        {
            return;
        }

        // A Multy ball takes the colour of the simple ball it touches before joining, so
        // AppendJoint then sees matching TypeIds.
        if (ball.SpecState == SpecState.Multy && IsSimpleBall())
        {
            ball.SetMulty(TypeId);
        }
        else if (SpecState == SpecState.Multy && ball.IsSimpleBall())
        {
            SetMulty(ball.TypeId);
        }
        AppendJoint(ball);
    }

    private void SetMulty(int typeId)
    {
        TypeId = typeId;
        // Random.Range(0,100) yields 0 to 99, so a skill value of 30 gives a 30% chance. It then
        // picks Bomb or Electro with even odds; otherwise the ball becomes Simple without calling
        // SetSpecState.
        if (UnityEngine.Random.Range(0, 100) < PokemonTool.GetCurrentLevelSkillValue(PokemonType.MultiColor))
        {
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                SetSpecState(SpecState.Bomb);
            }
            else
            {
                SetSpecState(SpecState.Electro);
            }
        }
        else
        {
            SpecState = SpecState.Simple;
        }

        // Resets the body sprite to the new colour, replacing the Multy sprite in the Simple path.
        _sprite.sprite = BallContainer.Instanse.BallSprites[TypeId];
    }

    public void CheckKineticBalls()
    {
        if (!IsSimpleBall())
        {
            return;
        }

        // Recounts this ball's joints as a non-firm hit; non-simple balls are skipped.
        BallContainer.Instanse.TryAppendToDelete(Joints.HitJoint(false), this);
    }

    private void CheckCaches()
    {
        if (_rb == null)
        {
            _rb = gameObject.GetComponent<Rigidbody2D>();
        }

        if (_tr == null)
        {
            _tr = gameObject.transform;
        }

        if (_selected == null)
        {
            _selected = _tr.Find("Selected").gameObject;
        }

        if (_sprite == null)
        {
            _sprite = _tr.Find("draw/sprite").GetComponent<SpriteRenderer>();
        }

        if (_bombSprite == null)
        {
            _bombSprite = _tr.Find("draw/bomb").GetComponent<SpriteRenderer>();
        }

        if (_trailRenderer == null)
        {
            _trailRenderer = _tr.GetComponent<TrailRenderer>();
        }

        // Both colliders are filled together under the _realCollider check: the joint collider on
        // the root and the wall collider on the "wallcollision" child.
        if (_realCollider == null)
        {
            _jointCollider = _tr.GetComponent<CircleCollider2D>();
            _realCollider = _tr.Find("wallcollision").GetComponent<CircleCollider2D>();
        }

        if (Joints == null)
        {
            // Creates MaxJointsCount disabled SpringJoint2D components once; JointCollection
            // enables them as links form.
            var toJoints = new SpringJoint2D[JointCollection.MaxJointsCount];
            for (var i = 0; i < toJoints.Length; i++)
            {
                var joint = _tr.gameObject.AddComponent<SpringJoint2D>();
                joint.enabled = false;
                toJoints[i] = joint;
            }

            Joints = new JointCollection(this, _tr, toJoints);
        }
    }

    public Vector2 GetRbVelocity()
    {
        return _rb.velocity;
    }

    public void PhysReflection()
    {
        CurrentDirection = new Vector2(CurrentDirection.x * -1, CurrentDirection.y);
    }

    public bool Force(Camera gameCamera, Vector3 screenPositionFrom)
    {
        var myScreenPosition =
            gameCamera.WorldToScreenPoint(_tr.position);

        // Direction runs in screen space from the ball toward the given point; an aim with y at or
        // below 0.1 isn't launched and returns false.
        var newDir = (screenPositionFrom - myScreenPosition).normalized;

        if (newDir.y <= 0.1f)
        {
            return false;
        }

        SetLayer(LayerType.Balls);
        BallCollection.AppendGameCount();
        AudioAccess.PlaySound(SoundType.Splash);
        State = BallState.Game;
        SetAsKinematic(false);
        CurrentDirection = newDir;

        _trailRenderer.enabled = true;

        // A launched type-7 ball becomes Dark and at once switches to field-size joints, joining
        // any ball already in reach.
        if (TypeId == 7)
        {
            State = BallState.Dark;
            SetFieldJointSize(true);
        }

        return true;
    }

    public void SetLayer(LayerType type)
    {
        CheckCaches();

        gameObject.layer = (int)type;

        // Only these three layers change physics and transform; any other value just sets the
        // layer.
        switch (type)
        {
            case LayerType.Balls:
                _rb.mass = 1;
                _rb.gravityScale = 24;
                _rb.fixedAngle = true;
                _tr.localScale = new Vector3(1f, 1f, 1f);
                _tr.rotation = Quaternion.identity;
                _tr.SetParent(BallContainer.Instanse._tr);
                // Scale is set again after SetParent, which by default keeps world scale by
                // adjusting localScale.
                _tr.localScale = Vector3.one;
                _realCollider.gameObject.layer = (int)LayerType.WallCollision;
                _sprite.sortingOrder = 3;
                break;
            case LayerType.Queued:
                _rb.mass = 6;
                _rb.gravityScale = 16;
                _rb.fixedAngle = true;
                // Queued balls wait kinematic at BallSource with sorting order 4, drawn above
                // in-play balls.
                _rb.isKinematic = true;
                _tr.localScale = new Vector3(1f, 1f, 1f);
                _tr.rotation = Quaternion.identity;
                _tr.position = QueueBoard.Instanse.BallSource.position;
                _realCollider.gameObject.layer = (byte)type;
                _sprite.sortingOrder = 4;
                SetQueueJointSize();
                break;
            case LayerType.Queue:
                _rb.mass = 1;
                // Queue balls are shrunk to 0.68, pushed 50 back on z and kept kinematic; the
                // position shift stacks on every call.
                _rb.gravityScale = -100;
                _rb.fixedAngle = false;
                _rb.isKinematic = true;
                _tr.localScale = new Vector3(0.68f, 0.68f, 0.68f);
                _tr.rotation = Quaternion.identity;
                _tr.position += new Vector3(0,0,-50);
                _realCollider.gameObject.layer = (byte)type;
                _sprite.sortingOrder = 5;
                break;
        }
    }

    /// <summary>
    /// With isFake only the logical flag changes and the body keeps its current physics mode.
    /// </summary>
    public void SetAsKinematic(bool isKinematic, bool isFake = false)
    {
        CheckCaches();

        if (!isFake)
        {
            _rb.isKinematic = isKinematic;
        }
        IsKinematic = isKinematic;
    }

    public void SetPosition(Vector3 pos)
    {
        _tr.position = pos;
    }

    public void RefreshColors()
    {
    }

    public void OnJointChanged()
    {

    }

    public void ChangeColor(int typeId, Color ballColor, Color shadowColor, SpecState specState)
    {
        TypeId = typeId;
        BallColor = ballColor;
        ShadowColor = shadowColor;
        // SetSpecState below may replace this sprite for special states.
        _sprite.sprite = BallContainer.Instanse.BallSprites[TypeId];
        RefreshColors();
        SetSpecState(specState);
    }

    public void SetPosition(
        Transform parent,
        Vector3 pos,
        int ballSize,
        Color ballColor,
        Color shadowColor,
        SpecState specState
        )
    {
        CheckCaches();
        SetAsSelected(false);
        BallSize = ballSize;
        // Derived from the current State, so callers set State before this call, as Deserialize
        // does.
        IsFromQueue = State == BallState.Queue;
        _tr.SetParent(parent);
        _tr.localScale = Vector3.one;
        _realCollider.radius = ballSize / 2f;
        _rb.velocity = Vector3.zero;
        // Called without onFired, so it only sets the field radius and joins no balls.
        SetFieldJointSize();
        SetPosition(pos);
        ChangeColor(TypeId, ballColor, shadowColor, specState);
        
    }

    public void SetRotation(Quaternion rotation)
    {
        _tr.rotation = rotation;
    }

    #endregion
}
