// Stand-in for the engine's touch input module (engine not available here): the host's finger. It sends the pointer events
// to an object as a touch on the phone does (ExecuteEvents' rules: an event goes to the nearest object, itself or up its
// parents, that has an enabled handler for it, and to every such handler there) and keeps Input's touch 0 in step.
//
//   PointerInput.Click(go)            press and lift on go: enter, down, up, click, exit.
//   PointerInput.Press(go)            finger down on go (enter, down; touch Began).
//   PointerInput.MoveTo(position)     finger moves (touch Moved); the first move begins a drag (OnBeginDrag, dragging = true).
//   PointerInput.Release()            finger up over the pressed object: up, click, end drag, exit (touch Ended).
// Each returns whether any handler received an event. Nothing is delivered to an inactive object, to one under a
// CanvasGroup that does not block raycasts, to one whose graphic is not a raycast target, or while the scene's
// EventSystems are all switched off. Exceptions in handlers are logged and delivery goes on.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public static class PointerInput
    {
        static GameObject s_Over, s_Press, s_Drag;
        static PointerEventData s_Data;
        static bool s_Handled;

        public static bool Click(GameObject go)
        {
            Press(go);
            return Release();
        }

        public static bool Press(GameObject go)
        {
            if (s_Data != null) Release();
            if (!Reachable(go)) return false;
            s_Handled = false;
            Vector3 p = go.transform.position;
            s_Data = new PointerEventData(EventSystem.current) { position = new Vector2(p.x, p.y) };
            s_Over = go;
            Input.SetTouch(TouchPhase.Began, s_Data.position);
            for (var t = go.transform; t != null; t = t.parent)
                Execute<IPointerEnterHandler>(t.gameObject, h => h.OnPointerEnter(s_Data));
            s_Press = ExecuteHierarchy<IPointerDownHandler>(go, h => h.OnPointerDown(s_Data)) ?? Handler<IPointerClickHandler>(go);
            s_Drag = Handler<IBeginDragHandler>(go) ?? Handler<IEndDragHandler>(go);
            return s_Handled;
        }

        public static bool MoveTo(Vector2 position)
        {
            if (s_Data == null) return false;
            s_Data.position = position;
            Input.SetTouch(TouchPhase.Moved, position);
            if (!s_Data.dragging && s_Drag != null)
            {
                s_Data.dragging = true;
                Execute<IBeginDragHandler>(s_Drag, h => h.OnBeginDrag(s_Data));
            }
            return s_Handled;
        }

        public static bool Release()
        {
            if (s_Data == null) return false;
            var data = s_Data;
            Input.SetTouch(TouchPhase.Ended, data.position);
            if (s_Press != null) Execute<IPointerUpHandler>(s_Press, h => h.OnPointerUp(data));
            if (s_Over != null && s_Press != null && s_Press == Handler<IPointerClickHandler>(s_Over))
                Execute<IPointerClickHandler>(s_Press, h => h.OnPointerClick(data));
            if (data.dragging && s_Drag != null) Execute<IEndDragHandler>(s_Drag, h => h.OnEndDrag(data));
            data.dragging = false;
            if (s_Over != null)
                for (var t = s_Over.transform; t != null; t = t.parent)
                    Execute<IPointerExitHandler>(t.gameObject, h => h.OnPointerExit(data));
            s_Data = null; s_Over = s_Press = s_Drag = null;
            return s_Handled;
        }

        static bool Reachable(GameObject go)
        {
            if (go == null || !go.activeInHierarchy || EventSystem.InputBlocked) return false;
            foreach (var g in go.GetComponents<Graphic>())
                if (g.isActiveAndEnabled && !g.raycastTarget) return false;
            foreach (var cg in go.GetComponentsInParent<CanvasGroup>())
                if (cg.enabled && !cg.blocksRaycasts) return false;
            return true;
        }

        static bool Sends(Component c) { return !(c is Behaviour b) || b.isActiveAndEnabled; }

        static List<T> Handlers<T>(GameObject go) where T : class
        {
            var list = new List<T>();
            if (go == null || !go.activeInHierarchy) return list;
            foreach (var c in go.GetComponents<Component>())
                if (c is T h && Sends(c)) list.Add(h);
            return list;
        }

        static GameObject Handler<T>(GameObject go) where T : class
        {
            for (var t = go == null ? null : go.transform; t != null; t = t.parent)
                if (Handlers<T>(t.gameObject).Count > 0) return t.gameObject;
            return null;
        }

        static GameObject ExecuteHierarchy<T>(GameObject go, Action<T> call) where T : class
        {
            var target = Handler<T>(go);
            if (target != null) Execute(target, call);
            return target;
        }

        static void Execute<T>(GameObject go, Action<T> call) where T : class
        {
            foreach (var h in Handlers<T>(go))
            {
                s_Handled = true;
                try { call(h); } catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
