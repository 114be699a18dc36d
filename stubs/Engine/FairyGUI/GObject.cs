// Stand-in for FairyGUI's GObject, DisplayObject and GoWrapper: the UI library is not on these machines.
// Each GObject owns a DisplayObject whose UnityEngine.GameObject sits under its parent's GameObject; it is
// active while the object is visible and has a parent (as FairyGUI's display objects are), so game code that
// reads gameObject.activeSelf or adds MonoBehaviours to it behaves as in the engine. Nothing is drawn: the
// only screen is GRoot.Print().
using System;
using UnityEngine;

namespace FairyGUI
{
    public class DisplayObject
    {
        public GameObject gameObject;
        public DisplayObject(string name) { gameObject = new GameObject(name); }
    }

    // Wraps a game GameObject (Spine skeletons, effects) so a GGraph can hold it.
    public class GoWrapper : DisplayObject
    {
        public bool supportStencil;
        public GoWrapper(GameObject go) : base("GoWrapper")
        {
            if (go != null) go.transform.parent = gameObject.transform;
        }
        public void SetPosition(float x, float y, float z) { gameObject.transform.localPosition = new Vector3(x, y, z); }
    }

    public class GObject
    {
        public string name = "";
        public GComponent parent;
        public DisplayObject displayObject;
        public GGroup group;
        public readonly EventListener onClick;
        public readonly EventListener onPositionChanged;
        internal string kind = "object";
        protected string _text;
        protected string _icon;
        bool _visible = true, _grayed, _touchable = true;
        float _x, _y, _z, _w, _h, _scaleX = 1, _scaleY = 1;
        int _sortingOrder;
        internal bool disposed;

        public GObject()
        {
            displayObject = new DisplayObject(GetType().Name);
            displayObject.gameObject.SetActive(false);
            onClick = new EventListener(this, "onClick");
            onPositionChanged = new EventListener(this, "onPositionChanged");
            onClick.after = c => (parent as GList)?.onClickItem.Call(this);
        }

        public virtual string text { get { return _text; } set { _text = value; } }
        public virtual string icon { get { return _icon; } set { _icon = value; } }

        public bool visible
        {
            get { return _visible; }
            set
            {
                _visible = value;
                UpdateActive();
                if (this is GGroup && parent != null)
                    foreach (GObject member in parent.children) if (member.group == this) member.UpdateActive();
            }
        }
        // Shown unless it or its group is hidden, as FairyGUI's internalVisible.
        internal bool internalVisible { get { return _visible && (group == null || group.internalVisible); } }
        internal void UpdateActive()
        {
            if (displayObject.gameObject != null) displayObject.gameObject.SetActive(internalVisible && (parent != null || this is GRoot));
        }

        public bool touchable { get { return _touchable; } set { _touchable = value; } }
        public bool grayed { get { return _grayed; } set { _grayed = value; } }
        public bool enabled { get { return !_grayed && _touchable; } set { grayed = !value; touchable = value; } }
        public float alpha { get; set; } = 1;

        public float x { get { return _x; } set { SetPosition(value, _y, _z); } }
        public float y { get { return _y; } set { SetPosition(_x, value, _z); } }
        public Vector3 position
        {
            get { return new Vector3(_x, _y, _z); }
            set { SetPosition(value.x, value.y, value.z); }
        }
        public void SetPosition(float xv, float yv, float zv)
        {
            if (_x == xv && _y == yv && _z == zv) return;
            _x = xv; _y = yv; _z = zv;
            onPositionChanged.Call();
        }
        /// <summary>
        /// Does nothing in this stub: the pivot is not kept. FairyGUI stores it and scales and
        /// rotates the object about it.
        /// </summary>
        public void SetPivot(float xv, float yv, bool asAnchor) { }

        public virtual float width { get { return _w; } set { SetSize(value, _h); } }
        public virtual float height { get { return _h; } set { SetSize(_w, value); } }
        public Vector2 size { get { return new Vector2(width, height); } set { SetSize(value.x, value.y); } }
        public virtual void SetSize(float wv, float hv) { _w = wv; _h = hv; }
        public float actualWidth { get { return width * _scaleX; } }

        public float scaleX { get { return _scaleX; } set { _scaleX = value; } }
        public float scaleY { get { return _scaleY; } set { _scaleY = value; } }
        public Vector2 scale { get { return new Vector2(_scaleX, _scaleY); } set { SetScale(value.x, value.y); } }
        public void SetScale(float sx, float sy) { _scaleX = sx; _scaleY = sy; }

        public int sortingOrder
        {
            get { return _sortingOrder; }
            set { _sortingOrder = value; parent?.SortChildren(); }
        }

        // A point in this object's space, in root (screen) space: the offsets of it and its ancestors.
        public Vector2 LocalToRoot(Vector2 pt, GRoot r)
        {
            // Only the x and y offsets are added up here. FairyGUI maps the point through each
            // display object's transform, so scale and rotation also count there.
            float px = pt.x, py = pt.y;
            for (GObject o = this; o != null && !(o is GRoot); o = o.parent) { px += o._x; py += o._y; }
            return new Vector2(px, py);
        }

        public void MakeFullScreen() { SetSize(GRoot.inst.width, GRoot.inst.height); }

        public DG.Tweening.Tweener TweenMoveX(float endValue, float duration)
        {
            return DG.Tweening.DOTween.To(() => x, v => x = v, endValue, duration);
        }

        public void RemoveFromParent() { parent?.RemoveChild(this); }

        public virtual void Dispose()
        {
            if (disposed) return;
            disposed = true;
            RemoveFromParent();
            if (displayObject.gameObject != null) UnityEngine.Object.Destroy(displayObject.gameObject);
        }

        public GComponent asCom { get { return this as GComponent; } }
        public GButton asButton { get { return this as GButton; } }
        public GTextField asTextField { get { return this as GTextField; } }
        public GTextInput asTextInput { get { return this as GTextInput; } }
        public GList asList { get { return this as GList; } }
        public GLoader asLoader { get { return this as GLoader; } }
        public GGraph asGraph { get { return this as GGraph; } }
        public GImage asImage { get { return this as GImage; } }
        public GProgressBar asProgress { get { return this as GProgressBar; } }
        public GGroup asGroup { get { return this as GGroup; } }
    }
}
