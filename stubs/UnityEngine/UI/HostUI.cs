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
            if (!Shown(go) || Covered(go)) return;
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
            if (!Shown(go) || Covered(go)) return null;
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

        // As Unity's raycasters: the pointer at the object's point goes to a shown raycast-target Graphic of an enabled canvas
        // drawn above the object's own (a higher sortingOrder; on the same order, the later canvas) whose rectangle covers it.
        static bool Covered(GameObject go)
        {
            var own = go.GetComponentInParent<Canvas>();
            if (own == null) return false;
            var all = Engine.Objects(false);
            int ownIndex = all.IndexOf(own.gameObject);
            Vector2 point = go.transform.position;
            foreach (var g in all)
            {
                var canvas = g.GetComponentInParent<Canvas>();
                if (canvas == null || canvas == own || !Shown(g)) continue;
                if (canvas.sortingOrder != own.sortingOrder ? canvas.sortingOrder < own.sortingOrder : all.IndexOf(canvas.gameObject) < ownIndex) continue;
                foreach (var graphic in g.GetComponents<Graphic>())
                    if (graphic.enabled && graphic.raycastTarget && graphic.rectTransform != null && WorldRect(graphic.rectTransform).Contains(point)) return true;
            }
            return false;
        }

        static Rect WorldRect(RectTransform t)
        {
            Vector3 p = t.position, s = t.lossyScale;
            var r = t.rect;
            return new Rect(p.x + r.x * s.x, p.y + r.y * s.y, r.width * s.x, r.height * s.y);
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
