/*
 * Swaps a child visual instance to match the direction in which the object's Rigidbody2D moves. On
 * enable it instantiates the down-facing prefab, or a fallback, as a child. In each FixedUpdate it
 * turns the velocity into a direction code, picks the matching prefab, and destroys and re-creates
 * the child only when that prefab differs from the current one. currentPrefab and _inst hold this
 * state between steps.
 */
using UnityEngine;
using Sirenix.OdinInspector;

namespace SyvoNo.Triglav
{
    /// <summary>
    /// Directionに応じてPrefabを着せ替えるスクリプトのベースクラス
    /// </summary>
    /// <remarks>
    /// <para>あくまで見た目の着せ替え用であるので入力後の実装は別で。</para>
    /// </remarks>
    public class DirectionPrefabBase : MonoBehaviour
    {
        [Title("Prefabs")]
        [PropertyOrder(10)]
        public GameObject moveUp;
        [PropertyOrder(10)]
        public GameObject moveRight;
        [PropertyOrder(10)]
        public GameObject moveDown;
        [PropertyOrder(10)]
        public GameObject moveLeft;
        //-------------------------------------
        [HideInInspector]
        public Vector2 spritePrefabOffset;
        private GameObject currentPrefab;
        private GameObject _inst;
        protected void OnEnable()
        {
            init();
        }
        protected void OnDisable()
        {
        }
        protected void FixedUpdate()
        {
            doUpdate();
        }
        private void init()
        {
            // Code 3 has no case in selectPrefab, so it takes the fallback chain, usually
            // moveDown. Any copy left from an earlier enable is destroyed before a new one is
            // made.
            currentPrefab = this.selectPrefab(3);//<=== Idle
            Destroy(this._inst);
            _inst = this.doInstantiate(currentPrefab);
        }
        private GameObject selectPrefab(int dir)
        {
            GameObject prefab = null;
            // Codes 1, 2 and 4 return their own prefab when it is set; code 3, any other code, or
            // an unset prefab falls to the priority chain down, up, right, left, and null comes
            // back only when all four are unset.
            switch (dir)
            {
                case 1:
                    if (moveUp != null)
                    {
                        return moveUp;
                    }
                    break;
                case 2:
                    if (moveRight != null)
                    {
                        return moveRight;
                    }
                    break;
                case 4:
                    if (moveLeft != null)
                    {
                        return moveLeft;
                    }
                    break;
            }
            // 該当なしの場合は下、下がない場合は他の優先度の高いものを探す
            if (moveDown != null)
            {
                prefab = moveDown;
            }
            else if (moveUp != null)
            {
                prefab = moveUp;
            }
            else if (moveRight != null)
            {
                prefab = moveRight;
            }
            else if (moveLeft != null)
            {
                prefab = moveLeft;
            }
            return prefab;
        }
        private void doUpdate()
        {
            // The Rigidbody2D is looked up on every physics step, and the object needs one because
            // its velocity is read directly.
            Rigidbody2D rb2D = GetComponent<Rigidbody2D>();
            // - - - - - - - - - - - - - - -
            // リジットボディの移動方向ベクトルを取得
            int dir = Mathfx.VectorToDir4(rb2D.velocity, 3);
            GameObject prefab = this.selectPrefab(dir);
            // - - - - - - - - - - - - - - -
            // 置き換えたいプレハブと異なるならば置き換え
            if (currentPrefab != prefab)
            {
                currentPrefab = prefab;
                Destroy(this._inst);
                this._inst = this.doInstantiate(currentPrefab);
            }
        }
        /// <summary>
        /// 装着されたPrefabの位置情報を更新する
        /// </summary>
        protected void updatePrefabOffset()
        {
            // Instances made by doInstantiate keep the prefab's own local position until this is
            // called; nothing in this class calls it.
            _inst.transform.localPosition = this.spritePrefabOffset;
        }
        private GameObject doInstantiate(GameObject prefab)
        {
            GameObject inst = null;
            if (prefab != null)
            {
                // A null prefab yields null, so _inst is null when no direction prefab is
                // assigned.
                inst = Instantiate(prefab, transform);
            }
            return inst;
        }
    }
}
