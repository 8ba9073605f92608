using UnityEngine;

namespace TelteZo.App.Shared.Extensions
{
    public static class UnityObjectExtensions
    {
        /// <summary>
        /// The object one level up in the hierarchy, or null at the root.
        /// </summary>
        public static GameObject ParentObject(this GameObject gameObject)
        {
            var parent = gameObject.transform.parent;
            return parent == null ? null : parent.gameObject;
        }

        public static void DestroyAllChilds(this Transform transform)
        {
            for (var i = transform.childCount - 1; i >= 0; i--)
            {
                Object.Destroy(transform.GetChild(i).gameObject);
            }
        }
    }
}
