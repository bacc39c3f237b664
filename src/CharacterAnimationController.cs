/*
 * Shows one animation object for a character by picking a prefab from the current state and
 * facing, cloning it under this transform and destroying the previous clone. Awake spawns an idle
 * prefab, then every FixedUpdate picks again and swaps only when the chosen prefab changes; the
 * Blank state destroys the clone instead. On each swap it carries control settings over within the
 * same state, and it records where an interrupted player attack stopped so the next attack can
 * resume there. It also hooks the attack events and resizes box or circle colliders from the new
 * sprite's bounds. VectorToDirectionState turns a vector into one of the four facings.
 */
using System;
using UnityEngine;
using Sirenix.OdinInspector;

namespace SyvoNo.Triglav
{
    public class CharacterAnimationController : MonoBehaviour
    {
        /// <summary>
        /// None has no case in animationSelect, so with this facing the current prefab is kept.
        /// </summary>
        public enum DirectionState
        {
            None, Up, Right, Down, Left
        }
        /// <summary>
        /// Blank makes doUpdate destroy the shown clone, and it has no case in animationSelect.
        /// </summary>
        public enum State
        {
            Idle, Move, Attack, SpecialMove, Blank
        }
        /// <summary>
        /// The requested state, set from outside; doInstantiateSelected compares it with
        /// currentState, which is the state the shown clone was made for.
        /// </summary>
        public State state = State.Idle;

		/// <summary>
		/// This is applied to the clone's local position every FixedUpdate, but only while state is
		/// SpecialMove; in other states a new clone sits at x 0 and y 0.
		/// </summary>
		[HideInInspector]
		public Vector3 spriteOffset;

        public DirectionState directionState = DirectionState.Down;

        /// <summary>
        /// There are sixteen prefabs, one for each state and facing. In animationSelect, a null
        /// slot falls back to another facing of the same state, then to an idle prefab.
        /// </summary>
        public GameObject idleUp;
        public GameObject idleRight;
        public GameObject idleDown;
        public GameObject idleLeft;

        public GameObject moveUp;
        public GameObject moveRight;
        public GameObject moveDown;
        public GameObject moveLeft;

        public GameObject attackUp;
        public GameObject attackRight;
        public GameObject attackDown;
        public GameObject attackLeft;

        [Space(10)]
        public GameObject specialMoveUp;
        public GameObject specialMoveRight;
        public GameObject specialMoveDown;
        public GameObject specialMoveLeft;

        /// <summary>
        /// When this is above zero, it is written to the attack clone's totalTime on every
        /// doInstantiateSelected call while state is Attack.
        /// </summary>
        [HideInInspector]
        public float attackTime = 0f;  // 0f mean don't set it.

        /// <summary>
        /// Handlers are hooked only onto clones made while state is Attack, so this event fires
        /// only during attacks.
        /// </summary>
        public event EventHandler attackKeyFrame;

        /// <summary>
        /// Relays the animation's KeyFrame event with this controller as sender; the null check
        /// skips the call when nothing is subscribed.
        /// </summary>
        private void onAttackKeyFrame(object sender, EventArgs e)
        {
            if (attackKeyFrame != null)
            {
                attackKeyFrame(this, e);
            }
        }

        /// <summary>
        /// Relayed from the attack animation's StartFrame event.
        /// </summary>
        public event EventHandler attackStartFrame;

        private void onAttackStartFrame(object sender, EventArgs e)
        {
            if (attackStartFrame != null)
            {
                attackStartFrame(this, e);
            }
        }

        /// <summary>
        /// Relayed from the attack animation's LastFrame event.
        /// </summary>
        public event EventHandler attackLastFrame;

        private void onAttackLastFrame(object sender, EventArgs e)
        {
            if (attackLastFrame != null)
            {
                attackLastFrame(this, e);
            }
        }

        /// <summary>
        /// This is set after each swap, once the comparisons that need the previous state have run.
        /// </summary>
        private State currentState = State.Blank;
        /// <summary>
        /// The prefab the clone came from; the swap test compares prefabs, not clones, so an
        /// unchanged choice rebuilds nothing.
        /// </summary>
        private GameObject currentSelect = null;
        /// <summary>
        /// The live clone under this transform, replaced and destroyed on each swap.
        /// </summary>
        private GameObject currentInstance = null;

        /// <summary>
        /// Looked up in Awake. Either one being present enables collider resizing, and pc alone
        /// enables the logic that resumes an attack.
        /// </summary>
        private PlayerController pc;
        private EnemyController ec;
        /// <summary>
        /// These hold the last values written to a BoxCollider2D and are returned by
        /// getSizeAndOffset; they stay unchanged when there is no box collider.
        /// </summary>
        private Vector2 currentOffset = Vector2.zero;
        private Rect currentSize = new Rect();

        /// <summary>
        /// Spawns an idle prefab before any update so a clone exists from the start;
        /// idleNotNullSelect takes the first non-null idle prefab in the order down, up, left,
        /// right.
        /// </summary>
        void Awake()
        {
            this.pc = GetComponent<PlayerController>();
            this.ec = GetComponent<EnemyController>();

            doInstantiateSelected(idleNotNullSelect());
        }

        // Use this for initialization
        void Start()
        {
        }

        /// <summary>
        /// Selection runs on the physics step, so swaps and collider changes happen at the fixed
        /// timestep.
        /// </summary>
        void FixedUpdate()
        {
            doUpdate();
        }

        private void doUpdate()
        {
            if (this.state != State.Blank)
            {
                var selected = this.animationSelect();
                this.doInstantiateSelected(selected);

                updateSpriteOffset();
            }
			else
            {
                // Clearing currentSelect as well means that leaving Blank later always builds a
                // fresh clone, even when the same prefab is chosen.
                if (this.currentInstance != null)
                {
                    this.currentSelect = null;
                    Destroy(currentInstance);
                }
            }
        }

		/// <summary>
		/// This runs after any swap in the same update, so it overrides the zeroed position a new
		/// clone gets.
		/// </summary>
		private void updateSpriteOffset()
		{
			if (this.state == State.SpecialMove)
            {
                currentInstance.transform.localPosition = spriteOffset;
            }
		}

		private void doInstantiateSelected(GameObject selected)
        {
            // Nothing is rebuilt unless the chosen prefab changed; the attackTime step at the end
            // still runs on every call.
            if (selected != this.currentSelect)
            {
                GameObject instance = Instantiate(selected, this.transform);
                // The x and y are zeroed so the clone sits on this object, while the prefab's own
                // z is kept.
                instance.transform.localPosition = new Vector3(0, 0, instance.transform.localPosition.z);


                // This may be null for a prefab that only has a SpriteRenderer; that case is
                // handled when the size is read below.
                SpriteAnimation newAnimation = instance.GetComponent<SpriteAnimation>();

                if (this.currentInstance != null)
                {
                    // Same state, new prefab (for example a change of facing): control settings
                    // are copied from the old SpriteAnimation to the new one.
                    if (this.state == this.currentState)
                    {
                        SpriteAnimation oldAnimation = this.currentInstance.GetComponent<SpriteAnimation>();
                        newAnimation.copyCtrlParamFromSpriteAnimation(oldAnimation);
                    }
                    else if (this.pc != null)
                    {
                        // A player is leaving an attack. If keyframes remain, the next frame index
                        // is stored for a later attack, otherwise 0 is stored. The end time of the
                        // old attack is recorded too, for example remainTime 0.3 at Time.time 10
                        // gives 10.3.
                        if (this.currentState == State.Attack)
                        {
                            SpriteAnimation oldAnimation = this.currentInstance.GetComponent<SpriteAnimation>();

                            float remainTime;
                            int nextFrameIndex;
                            int keyframeCount;
                            getAttackRemainKeyFrameCountAndTime(oldAnimation, out remainTime, out nextFrameIndex, out keyframeCount);

                            if (keyframeCount > 0)
                                this.attackForceNextFrameIndex = nextFrameIndex;
                            else
                                this.attackForceNextFrameIndex = 0;

                            this.pcNextAttackStartMinTime = Time.time + remainTime;
                        }
                        else if (this.state == State.Attack && 
                                 Time.time < this.pcNextAttackStartMinTime && this.attackForceNextFrameIndex > 0)
                        {
                            // An attack starting before that deadline with a stored index jumps to
                            // that frame, and the index is then cleared so it is used once. For
                            // example, stored index 3 and a start at 10.2 resume at frame 3, while
                            // a start at 10.4 plays normally.
                            newAnimation.setForceFrameIndex(this.attackForceNextFrameIndex);
                            this.attackForceNextFrameIndex = 0;
                        }
                    }
                }

                this.currentState = this.state;
                this.currentSelect = selected;

                Rect sizeRect;
                Vector2 offset;
                // The collider bounds come from the animation's sizeRect and pivotOffset or, when
                // there is no SpriteAnimation, from the sprite through
                // SpriteAnimation.getSizeRectAndOffset.
                if (newAnimation != null)
                {
                    sizeRect = newAnimation.sizeRect;
                    offset = newAnimation.pivotOffset;

                    if (this.state == State.Attack)
                    {
                        newAnimation.StartFrame += onAttackStartFrame;
                        newAnimation.KeyFrame += onAttackKeyFrame;
                        newAnimation.LastFrame += onAttackLastFrame;
                    }
                }
                else
                {
                    var spriteRenderer = instance.GetComponent<SpriteRenderer>();
                    SpriteAnimation.getSizeRectAndOffset(spriteRenderer.sprite, out sizeRect, out offset);
                }

                // Only objects with a PlayerController or EnemyController are resized. A
                // BoxCollider2D gets the full rect and offset; a CircleCollider2D gets a radius of
                // a quarter width, for example width 2 gives radius 0.5, a diameter of half the
                // width.
                if (this.pc != null || this.ec != null)
                {
                    Collider2D[] cols = this.GetComponents<Collider2D>();
                    foreach (var col in cols)
                    {
                        if (col is BoxCollider2D)
                        {
                            BoxCollider2D boxCol = col as BoxCollider2D;

                            boxCol.offset = offset;
                            boxCol.size = new Vector2(sizeRect.width, sizeRect.height);
                            this.currentOffset = offset;
                            this.currentSize = sizeRect;
                        }
                        else if (col is CircleCollider2D)
                        {
                            CircleCollider2D circleCol = col as CircleCollider2D;

                            circleCol.radius = sizeRect.width / 4;
                        }
                    }
                }

                // The old clone is destroyed only after the new one is set up, because the steps
                // above still read its SpriteAnimation.
                Destroy(this.currentInstance);
                this.currentInstance = instance;
            }

            // This is applied on every call, not only on a swap, so a change to attackTime
            // mid-attack reaches the shown clone on the next FixedUpdate.
            if (this.attackTime > 0f && this.state == State.Attack && this.currentInstance != null)
            {
                var animation = this.currentInstance.GetComponent<SpriteAnimation>();
                if (animation != null)
                {
                    animation.totalTime = this.attackTime;
                }
            }
        }

        /// <summary>
        /// Returns the values last given to a box collider; they stay at zero until one has been
        /// set.
        /// </summary>
        public void getSizeAndOffset(out Rect size, out Vector2 offset)
        {
            offset = currentOffset;
            size = currentSize;
        }

        /// <summary>
        /// State and facing are packed into one number as state times 10 plus direction, so each
        /// case is one pair; Attack with Left is 2*10+4 = 24. Blank, or a None facing, matches no
        /// case and keeps currentSelect. Each case takes the exact prefab, else another facing of
        /// the same state, else an idle prefab.
        /// </summary>
        private GameObject animationSelect()
        {
            GameObject result = this.currentSelect;
            var stateDir = (int)this.state * 10 + (int)this.directionState;
            switch (stateDir)
            {
                case (int)State.Idle * 10 + (int)DirectionState.Up:
                    result = (this.idleUp != null) ? this.idleUp : idleNotNullSelect();
                    break;
                case (int)State.Idle * 10 + (int)DirectionState.Right:
                    result = (this.idleRight != null) ? this.idleRight : idleNotNullSelect();
                    break;
                case (int)State.Idle * 10 + (int)DirectionState.Down:
                    result = (this.idleDown != null) ? this.idleDown : idleNotNullSelect();
                    break;
                case (int)State.Idle * 10 + (int)DirectionState.Left:
                    result = (this.idleLeft != null) ? this.idleLeft : idleNotNullSelect();
                    break;

                case (int)State.Move * 10 + (int)DirectionState.Up:
                    result = (this.moveUp != null) ? this.moveUp : moveNotNullSelect();
                    if (result == null)
                    {
                        result = idleNotNullSelect();
                    }
                    break;
                case (int)State.Move * 10 + (int)DirectionState.Right:
                    result = (this.moveRight != null) ? this.moveRight : moveNotNullSelect();
                    if (result == null)
                    {
                        result = idleNotNullSelect();
                    }
                    break;
                case (int)State.Move * 10 + (int)DirectionState.Down:
                    result = (this.moveDown != null) ? this.moveDown : moveNotNullSelect();
                    if (result == null)
                    {
                        result = idleNotNullSelect();
                    }
                    break;
                case (int)State.Move * 10 + (int)DirectionState.Left:
                    result = (this.moveLeft != null) ? this.moveLeft : moveNotNullSelect();
                    if (result == null)
                    {
                        result = idleNotNullSelect();
                    }
                    break;

                case (int)State.Attack * 10 + (int)DirectionState.Up:
                    result = (this.attackUp != null) ? this.attackUp : attackNotNullSelect();
                    if (result == null)
                    {
                        result = idleNotNullSelect();
                    }
                    break;
                case (int)State.Attack * 10 + (int)DirectionState.Right:
                    result = (this.attackRight != null) ? this.attackRight : attackNotNullSelect();
                    if (result == null)
                    {
                        result = idleNotNullSelect();
                    }
                    break;
                case (int)State.Attack * 10 + (int)DirectionState.Down:
                    result = (this.attackDown != null) ? this.attackDown : attackNotNullSelect();
                    if (result == null)
                    {
                        result = idleNotNullSelect();
                    }
                    break;
                case (int)State.Attack * 10 + (int)DirectionState.Left:
                    result = (this.attackLeft != null) ? this.attackLeft : attackNotNullSelect();
                    if (result == null)
                    {
                        result = idleNotNullSelect();
                    }
                    break;

                case (int)State.SpecialMove * 10 + (int)DirectionState.Up:
                    result = (this.specialMoveUp != null) ?
                                    this.specialMoveUp : specialMoveNotNullSelect();
                    if (result == null)
                    {
                        result = idleNotNullSelect();
                    }
                    break;
                case (int)State.SpecialMove * 10 + (int)DirectionState.Right:
                    result = (this.specialMoveRight != null) ?
                                    this.specialMoveRight : specialMoveNotNullSelect();
                    if (result == null)
                    {
                        result = idleNotNullSelect();
                    }
                    break;
                case (int)State.SpecialMove * 10 + (int)DirectionState.Down:
                    result = (this.specialMoveDown != null) ?
                                    this.specialMoveDown : specialMoveNotNullSelect();
                    if (result == null)
                    {
                        result = idleNotNullSelect();
                    }
                    break;
                case (int)State.SpecialMove * 10 + (int)DirectionState.Left:
                    result = (this.specialMoveLeft != null) ?
                                    this.specialMoveLeft : specialMoveNotNullSelect();
                    if (result == null)
                    {
                        result = idleNotNullSelect();
                    }
                    break;
            }

            return result;
        }

        private GameObject idleNotNullSelect()
        {
            return selectNotNull(this.idleDown, this.idleUp, this.idleLeft, this.idleRight);
        }

        private GameObject moveNotNullSelect()
        {
            return selectNotNull(this.moveDown, this.moveUp, this.moveLeft, this.moveRight);
        }

        private GameObject attackNotNullSelect()
        {
            return selectNotNull(this.attackDown, this.attackUp, this.attackLeft, this.attackRight);
        }

        private GameObject specialMoveNotNullSelect()
        {
            return selectNotNull(this.specialMoveDown, this.specialMoveUp,
                                 this.specialMoveLeft, this.specialMoveRight);
        }

        /// <summary>
        /// Returns the first non-null argument in order, or a4, which may itself be null, when the
        /// first three are null.
        /// </summary>
        private static GameObject selectNotNull(GameObject a1,
                                                GameObject a2, GameObject a3, GameObject a4)
        {
            return a1 != null ? a1 : (a2 != null ? a2 : (a3 != null ? a3 : a4));
        }

        /// <summary>
        /// Count from left, clock wise.
        /// </summary>
        public static DirectionState VectorToDirectionState(Vector2 dirV,
                                                            DirectionState zeroDirResult =
                                                                DirectionState.Down)
        {
            // A zero vector has no angle, so the caller's fallback is returned, which is Down by
            // default.
            DirectionState result = zeroDirResult;
            if (dirV.sqrMagnitude > 0)
            {
                var angle = Vector2.Angle(Vector2.left, dirV);
                // A positive z means dirV lies counter-clockwise from left, so the angle is
                // flipped to 360 minus the angle. This gives a full 0 to 360 clockwise range,
                // turned back by 45 degrees so each 90-degree bin is centred on its direction.
                if (Vector3.Cross(Vector2.left, dirV).z > 0)
                    angle = 360 - angle;
                angle = Mathf.Repeat(angle - 45f, 360f);

                // Each lower bound is inclusive. (1,0) gives 180, then 135, so Right; (0,-1) gives
                // 90, which is flipped to 270 and then becomes 225, so Down. An exact diagonal
                // such as (1,1) gives 135, then 90, so it lands in Right.
                if (angle >= 0 && angle < 90)
                {
                    result = DirectionState.Up;
                }
                else if (angle >= 90 && angle < 180)
                {
                    result = DirectionState.Right;
                }
                else if (angle >= 180 && angle < 270)
                {
                    result = DirectionState.Down;
                }
                else if (angle >= 270 && angle < 360)
                {
                    result = DirectionState.Left;
                }
            }

            return result;
        }

        // Attack keyFrame
        private int attackForceNextFrameIndex;
        /// <summary>
        /// attackForceNextFrameIndex (0 means none stored) and the deadline
        /// pcNextAttackStartMinTime, in Time.time, are set when a player leaves an attack and are
        /// read when the next attack begins.
        /// </summary>
        private float pcNextAttackStartMinTime;

        /// <summary>
        /// Reads the key count from a prefab, not the live clone. It checks down, up, right, left,
        /// which differs from the down, up, left, right order of attackNotNullSelect, and returns 0
        /// when all four are null.
        /// </summary>
        public int getAttackKeyFrameCount()
        {
            int result = 0;
            if (this.attackDown != null)
            {
                var spriteAnimation = this.attackDown.GetComponent<SpriteAnimation>();
                result = spriteAnimation.getKeyCount();
            }
            else if (this.attackUp != null)
            {
                var spriteAnimation = this.attackUp.GetComponent<SpriteAnimation>();
                result = spriteAnimation.getKeyCount();
            }
            else if (this.attackRight != null)
            {
                var spriteAnimation = this.attackRight.GetComponent<SpriteAnimation>();
                result = spriteAnimation.getKeyCount();
            }
            else if (this.attackLeft != null)
            {
                var spriteAnimation = this.attackLeft.GetComponent<SpriteAnimation>();
                result = spriteAnimation.getKeyCount();
            }

            return result;
        }

        /// <summary>
        /// Returns the remaining time and passes the next frame index and key count out from the
        /// same SpriteAnimation call.
        /// </summary>
        private void getAttackRemainKeyFrameCountAndTime(SpriteAnimation sa, out float remainTime, out int nextFrameIndex, out int keyCount)
        {
            remainTime = sa.getRemainTimeAndKeyFrameCount(out nextFrameIndex, out keyCount);
        }

        /// <summary>
        /// This reads the live clone, so it reflects whatever animation is showing now.
        /// </summary>
        public float getAttackKeyFrameTime()	/* Time when need to display hit */
        {
            var sa = this.currentInstance.GetComponent<SpriteAnimation>() ;
            return sa.mathAttackKeyFrameTime() ;
        }
    }
}
