using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TelteZo.Host
{
    /// <summary>
    /// Makes scene objects in code the way a scene file holds them: named objects in a hierarchy,
    /// components with their inspector values, blank images for art.
    /// </summary>
    public static class SceneKit
    {
        public static GameObject Node(string name, Transform parent = null, bool active = true)
        {
            var go = new GameObject(name);
            return Place(go, parent, active);
        }

        public static GameObject Ui(string name, Transform parent, bool active = true)
        {
            var go = new GameObject(name, typeof(RectTransform));
            return Place(go, parent, active);
        }

        public static TextMeshProUGUI Text(string name, Transform parent, string text = "", bool active = true)
        {
            var label = Ui(name, parent, active).AddComponent<TextMeshProUGUI>();
            label.text = text;
            return label;
        }

        public static Image Image(string name, Transform parent, float alpha = 1f, bool active = true)
        {
            var image = Ui(name, parent, active).AddComponent<Image>();
            image.color = new Color(1, 1, 1, alpha);
            return image;
        }

        public static Button Button(string name, Transform parent, string label, UnityAction onClick = null, float alpha = 1f, bool active = true)
        {
            var image = Image(name, parent, alpha, active);
            var button = image.gameObject.AddComponent<Button>();
            button.targetGraphic = image;
            if (label != null)
            {
                Text("Label", image.transform, label);
            }
            if (onClick != null)
            {
                button.onClick.AddListener(onClick);
            }
            return button;
        }

        public static T With<T>(GameObject go) where T : Component
        {
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        private static GameObject Place(GameObject go, Transform parent, bool active)
        {
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            go.SetActive(active);
            return go;
        }
    }
}
