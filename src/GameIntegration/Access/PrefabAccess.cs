using Assets.GameIntegration.Access.Enums;
using UnityEngine;

namespace Assets.GameIntegration.Access
{
    /// <summary>
    /// The prefabs the pools instantiate, one per PrefabType, set in the scene.
    /// </summary>
    public class PrefabAccess : MonoBehaviour
    {
        public static PrefabAccess Instance;

        /// <summary>
        /// Indexed by PrefabType value, so the order is the enum's order.
        /// </summary>
        public GameObject[] Prefabs;

        void Awake()
        {
            Instance = this;
        }

        public GameObject GetPrefab(PrefabType type)
        {
            return Prefabs[(int)type];
        }
    }
}
