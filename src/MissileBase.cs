/*
 * Empty abstract MonoBehaviour base; derived components supply all behaviour.
 */
using UnityEngine;

namespace SyvoNo.Triglav
{
    public abstract class MissileBase : MonoBehaviour
    {
        // ミサイル機構基底クラス
    }
    
}
