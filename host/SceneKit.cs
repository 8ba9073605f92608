/*
 * Builds scene objects in code. Each factory creates a named GameObject, plain or with a
 * RectTransform for UI, and passes it through Place to parent it and set its active flag. Only
 * then does the factory add and set up a component. Button builds on Image and Text to get a child
 * label. Fill uses the same factories through reflection to give a component's empty public fields
 * blank children, or components on its own object.
 */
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
            // Passing RectTransform here makes the object's transform a RectTransform from the
            // start, as UI components need.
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
            // A white tint leaves the sprite's own colours as they are; only alpha changes, so
            // alpha 0 gives an invisible image.
            image.color = new Color(1, 1, 1, alpha);
            return image;
        }

        public static Button Button(string name, Transform parent, string label, UnityAction onClick = null, float alpha = 1f, bool active = true)
        {
            var image = Image(name, parent, alpha, active);
            var button = image.gameObject.AddComponent<Button>();
            // targetGraphic makes the button's colour transitions tint this same image.
            button.targetGraphic = image;
            // A null label adds no child, and Fill passes null, so filled buttons have no label.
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
            // Reuses a component already on the object, so a second Fill, or an object that
            // already has an AudioSource or Animator, does not get a duplicate.
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        /// <summary>
        /// Sets the unset inspector fields of plain kinds (texts, images, buttons, objects, sounds,
        /// the animator) to blank children named after the fields, or to components beside it.
        /// </summary>
        public static T Fill<T>(T component) where T : Component
        {
            var t = component.transform;
            // GetFields() with no flags returns only public fields, so private [SerializeField]
            // fields are never filled.
            foreach (var field in component.GetType().GetFields())
            {
                var type = field.FieldType;
                // Fields that are already set, or that have any other type, give null and are left
                // alone. For example, an unset public Image icon gets a child named "icon" with an
                // Image on it. AudioSource and Animator come from the component's own object, not
                // a child, and an AudioClip loads Sounds/<field name> from Resources, which stays
                // null if no such clip exists.
                var value = field.GetValue(component) != null ? null
                    : type == typeof(TextMeshProUGUI) ? Text(field.Name, t)
                    : type == typeof(Image) ? Image(field.Name, t)
                    : type == typeof(Button) ? Button(field.Name, t, null)
                    : type == typeof(GameObject) ? Ui(field.Name, t)
                    : type == typeof(Transform) ? Ui(field.Name, t).transform
                    : type == typeof(AudioSource) ? With<AudioSource>(component.gameObject)
                    : type == typeof(Animator) ? With<Animator>(component.gameObject)
                    : type == typeof(AudioClip) ? Resources.Load<AudioClip>("Sounds/" + field.Name) : (object)null;
                if (value != null)
                {
                    field.SetValue(component, value);
                }
            }
            return component;
        }

        private static GameObject Place(GameObject go, Transform parent, bool active)
        {
            if (parent != null)
            {
                // worldPositionStays false keeps the local position, rotation and scale, so the
                // new object sits at its parent's origin.
                go.transform.SetParent(parent, false);
            }
            // Place runs before any component is added, so an object made inactive gets its
            // components' Awake only once it is activated.
            go.SetActive(active);
            return go;
        }
    }
}
