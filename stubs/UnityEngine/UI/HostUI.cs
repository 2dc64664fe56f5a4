// The stand-in's own host-facing API (not Unity's): pointer enter/exit, clicks, slider and dropdown input on UI objects.
using System;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class Host
    {
        // Calls OnPointerEnter on every enabled handler of a shown object.
        public static void PointerEnter(GameObject go)
        {
            if (!Shown(go)) return;
            var data = PointerData(go);
            foreach (var mb in go.GetComponents<MonoBehaviour>())
                if (mb.enabled && mb is IPointerEnterHandler h) Deliver(() => h.OnPointerEnter(data));
        }

        public static void PointerExit(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return;
            var data = PointerData(go);
            foreach (var mb in go.GetComponents<MonoBehaviour>())
                if (mb.enabled && mb is IPointerExitHandler h) Deliver(() => h.OnPointerExit(data));
        }

        // Invokes the object's Button when shown, enabled and interactable; tells whether it did.
        public static bool Click(GameObject go)
        {
            var button = Usable<Button>(go);
            if (button == null) return false;
            Deliver(button.onClick.Invoke);
            return true;
        }

        public static bool SetSlider(GameObject go, float value)
        {
            var slider = Usable<Slider>(go);
            if (slider == null) return false;
            Deliver(() => slider.value = value);
            return true;
        }

        public static bool PickDropdown(GameObject go, int index)
        {
            var dropdown = Usable<TMP_Dropdown>(go);
            if (dropdown == null || index < 0 || index >= dropdown.options.Count) return false;
            Deliver(() => dropdown.value = index);
            return true;
        }

        static T Usable<T>(GameObject go) where T : Selectable
        {
            if (!Shown(go)) return null;
            var s = go.GetComponent<T>();
            return s != null && s.enabled && s.interactable ? s : null;
        }

        // Active in the hierarchy and under no disabled Canvas.
        static bool Shown(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return false;
            for (var t = go.transform; t != null; t = t.parent)
            {
                var canvas = t.GetComponent<Canvas>();
                if (canvas != null && !canvas.enabled) return false;
            }
            return true;
        }

        static PointerEventData PointerData(GameObject go)
        {
            return new PointerEventData { position = Input.mousePosition, pointerEnter = go };
        }

        // As Unity's event system does, a handler's exception is logged and ends only that call.
        static void Deliver(Action call)
        {
            try { call(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
}
