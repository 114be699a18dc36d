// Stand-in for FairyGUI's containers (GComponent, GButton, GList + ScrollPane, GProgressBar, GGroup): the UI
// library is not on these machines. Children, controllers and transitions come from the view files
// (format: UIPackage.cs). A missing name gives null, as FairyGUI does; FAIRY_TRACE_MISSING=1 logs it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FairyGUI
{
    public class GComponent : GObject
    {
        internal readonly List<GObject> children = new List<GObject>();
        internal readonly List<Controller> controllers = new List<Controller>();
        internal readonly List<Transition> transitions = new List<Transition>();
        internal string source = "";   // "pkg/Component" it was built from (for messages)
        public ScrollPane scrollPane;
        /// <summary>
        /// Only stored in this stub. In FairyGUI it turns on draw-call batching for the component's
        /// children, and nothing is drawn here.
        /// </summary>
        public bool fairyBatching;

        public GComponent() { kind = "component"; }

        // A label/button shows its text and icon in its "title" and "icon" children.
        public override string text
        {
            get { return base.text; }
            set { base.text = value; GObject t = Find("title"); if (t != null && t != this) t.text = value; }
        }
        public override string icon
        {
            get { return base.icon; }
            set { base.icon = value; GObject t = Find("icon"); if (t != null && t != this) t.icon = value; }
        }

        public int numChildren { get { return children.Count; } }

        GObject Find(string n)
        {
            foreach (GObject c in children) if (c.name == n) return c;
            return null;
        }

        public GObject GetChild(string n)
        {
            GObject c = Find(n);
            if (c == null) UIPackage.TraceMissing("child", n, this);
            return c;
        }

        public GObject GetChildAt(int index)
        {
            if (index < 0 || index >= children.Count)
            {
                UIPackage.TraceMissing("child index", index.ToString(), this);
                throw new ArgumentOutOfRangeException(nameof(index), "Invalid child index " + index + " in " + Describe());
            }
            return children[index];
        }

        public int GetChildIndex(GObject child) { return children.IndexOf(child); }
        public GObject[] GetChildren() { return children.ToArray(); }

        public Controller GetController(string n)
        {
            Controller c = controllers.Find(x => x.name == n);
            if (c == null) UIPackage.TraceMissing("controller", n, this);
            return c;
        }

        public Transition GetTransition(string n)
        {
            Transition t = transitions.Find(x => x.name == n);
            if (t == null) UIPackage.TraceMissing("transition", n, this);
            return t;
        }

        internal string Describe() { return (source.Length > 0 ? source : kind) + (name.Length > 0 ? " '" + name + "'" : ""); }

        public GObject AddChild(GObject child) { return AddChildAt(child, children.Count); }

        public virtual GObject AddChildAt(GObject child, int index)
        {
            if (child.parent != null) child.parent.RemoveChild(child);
            if (index < 0 || index > children.Count) throw new ArgumentOutOfRangeException(nameof(index), "Invalid child index");
            children.Insert(index, child);
            child.parent = this;
            child.displayObject.gameObject.transform.parent = displayObject.gameObject.transform;
            child.UpdateActive();
            SortChildren();
            return child;
        }

        // Objects with a sortingOrder go after the others, lowest first (stable otherwise).
        internal void SortChildren()
        {
            if (children.Any(c => c.sortingOrder != 0))
            {
                var sorted = children.OrderBy(c => c.sortingOrder).ToList();
                children.Clear();
                children.AddRange(sorted);
            }
            OnChildrenChanged();
        }

        internal virtual void OnChildrenChanged() { }

        public GObject RemoveChild(GObject child) { return RemoveChild(child, false); }

        public virtual GObject RemoveChild(GObject child, bool dispose)
        {
            if (!children.Remove(child)) return child;
            child.parent = null;
            if (child.displayObject.gameObject != null)
            {
                child.displayObject.gameObject.transform.parent = null;
                child.UpdateActive();
            }
            if (dispose) child.Dispose();
            OnChildrenChanged();
            return child;
        }

        public GObject RemoveChildAt(int index, bool dispose = false) { return RemoveChild(GetChildAt(index), dispose); }

        public void RemoveChildren() { RemoveChildren(0, -1, false); }

        public void RemoveChildren(int beginIndex, int endIndex, bool dispose)
        {
            if (endIndex < 0 || endIndex >= children.Count) endIndex = children.Count - 1;
            for (int i = beginIndex; i <= endIndex; i++) RemoveChildAt(beginIndex, dispose);
        }

        public override void Dispose()
        {
            if (disposed) return;
            foreach (Transition t in transitions) t.Kill();
            foreach (GObject c in children.ToArray()) c.Dispose();
            base.Dispose();
        }
    }

    public class GButton : GComponent
    {
        public GButton() { kind = "button"; }

        // FairyGUI plays the press look and does the button's own click work (it does not run onClick:
        // the caller calls onClick.Call() itself).
        public void FireClick(bool downEffect) { }
    }

    public class GGroup : GObject
    {
        public GGroup() { kind = "group"; }
    }

    public class GProgressBar : GComponent
    {
        double _value;
        public double max = 100;
        public GProgressBar() { kind = "progress"; }
        public double value
        {
            get { return _value; }
            set { _value = value; GObject t = GetChildNoTrace("title"); if (t != null) t.text = Math.Round(value / max * 100) + "%"; }
        }
        GObject GetChildNoTrace(string n) { return children.Find(c => c.name == n); }
    }

    public class ScrollPane
    {
        readonly GComponent _owner;
        float _posX, _posY;
        public float scrollStep = 25;
        public readonly EventListener onScroll;

        public ScrollPane(GComponent owner) { _owner = owner; onScroll = new EventListener(this, "onScroll"); }

        public float viewWidth { get { return _owner.width; } }
        public float viewHeight { get { return _owner.height; } }
        public float contentWidth { get { return _owner.children.Where(c => c.visible).Select(c => c.x + c.actualWidth).DefaultIfEmpty(0).Max(); } }
        public float contentHeight { get { return _owner.children.Where(c => c.visible).Select(c => c.y + c.height * c.scaleY).DefaultIfEmpty(0).Max(); } }
        public Vector2 _overlapSize { get { return new Vector2(Math.Max(0, contentWidth - viewWidth), Math.Max(0, contentHeight - viewHeight)); } }

        public float posX { get { return _posX; } set { SetPosX(value, false); } }
        public float posY { get { return _posY; } set { SetPosY(value, false); } }
        public float percX { get { float o = _overlapSize.x; return o == 0 ? 0 : _posX / o; } set { SetPosX(value * _overlapSize.x, false); } }

        /// <summary>
        /// The ani flag is ignored: the position jumps at once and onScroll fires once. FairyGUI
        /// tweens the scroll over time when ani is true.
        /// </summary>
        public void SetPosX(float v, bool ani)
        {
            v = Mathf.Clamp(v, 0, _overlapSize.x);
            if (v != _posX) { _posX = v; onScroll.Call(); }
        }
        public void SetPosY(float v, bool ani)
        {
            v = Mathf.Clamp(v, 0, _overlapSize.y);
            if (v != _posY) { _posY = v; onScroll.Call(); }
        }
        public void ScrollUp(float ratio, bool ani) { SetPosY(_posY - scrollStep * ratio, ani); }
        public void ScrollDown(float ratio, bool ani) { SetPosY(_posY + scrollStep * ratio, ani); }

        // Scrolls the least needed so the child is in view (or to its start when setFirst).
        public void ScrollToView(GObject child, bool ani, bool setFirst)
        {
            if (setFirst || child.x < _posX) SetPosX(child.x, ani);
            else if (child.x + child.actualWidth > _posX + viewWidth) SetPosX(child.x + child.actualWidth - viewWidth, ani);
            if (setFirst || child.y < _posY) SetPosY(child.y, ani);
            else if (child.y + child.height * child.scaleY > _posY + viewHeight) SetPosY(child.y + child.height * child.scaleY - viewHeight, ani);
        }
    }

    public class GList : GComponent
    {
        public string defaultItem;
        public bool foldInvisibleItems;
        public bool scrollItemToViewOnClick = true;
        public bool horizontal;          // items laid out left to right (view: layout=row)
        public readonly EventListener onClickItem;

        public GList()
        {
            kind = "list";
            scrollPane = new ScrollPane(this);
            onClickItem = new EventListener(this, "onClickItem");
            onClickItem.after = c => { if (scrollItemToViewOnClick && c.data is GObject o) scrollPane.ScrollToView(o, false, false); };
        }

        public float viewWidth { get { return width; } }

        public int numItems
        {
            get { return children.Count; }
            // Surplus items are disposed here, where FairyGUI returns them to its object pool
            // instead.
            set
            {
                while (children.Count > value) RemoveChildAt(children.Count - 1, true);
                while (children.Count < value) AddItem();
            }
        }

        GObject AddItem()
        {
            GObject o = UIPackage.CreateObjectFromURL(defaultItem);
            if (o == null) throw new InvalidOperationException("list " + Describe() + " has no item " + (defaultItem ?? "(no defaultItem)"));
            return AddChild(o);
        }

        /// <summary>
        /// Child and item indices map one to one, as FairyGUI does for a list that is not virtual.
        /// FairyGUI's virtual lists map child slots to items differently.
        /// </summary>
        public int ChildIndexToItemIndex(int index) { return index; }
        public int ItemIndexToChildIndex(int index) { return index; }

        public void ScrollToView(int index) { ScrollToView(index, false, false); }
        public void ScrollToView(int index, bool ani) { ScrollToView(index, ani, false); }
        public void ScrollToView(int index, bool ani, bool setFirst) { scrollPane.ScrollToView(GetChildAt(index), ani, setFirst); }

        // Lays the items out one after another, as the list's layout does.
        internal override void OnChildrenChanged()
        {
            // Items are packed edge to edge in one row or column. FairyGUI's list layout also adds
            // lineGap or columnGap between items.
            float pos = 0;
            foreach (GObject c in children)
            {
                if (!c.visible && foldInvisibleItems) continue;
                if (horizontal) { c.SetPosition(pos, 0, 0); pos += c.actualWidth; }
                else { c.SetPosition(0, pos, 0); pos += c.height * c.scaleY; }
            }
        }
    }
}
