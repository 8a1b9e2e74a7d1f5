// Stand-in dell'host Android (non è Android): View, ViewGroup, Window, LayoutInflater, eventi di tastiera e tocco.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Util;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
    public enum ImportantForAutofill { NoExcludeDescendants = 8 }
    public enum Orientation { Horizontal = 0, Vertical = 1 }
    public enum WindowFeatures { IndeterminateProgress = 5 }
    public enum KeyEventActions { Down = 0, Up = 1 }
    public enum MotionEventActions { Down = 0, Up = 1 }
    public enum Keycode { Enter = 66 }

    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }
        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }
    }

    public class MotionEvent : Java.Lang.Object
    {
        /// <summary>
        /// The action is not kept, so a touch listener cannot tell a press from a release;
        /// Android's MotionEvent carries its action.
        /// </summary>
        public MotionEvent(MotionEventActions action) { }
    }

    public interface IViewParent { }

    public class View : Java.Lang.Object
    {
        public const int NoId = -1;
        ViewStates visibility;
        bool enabled = true;
        EventHandler click;

        public View(Context context) { Context = context; }
        /// <summary>
        /// The attribute set is ignored here, unlike Android, whose View constructor reads
        /// attributes such as id and visibility from it.
        /// </summary>
        public View(Context context, IAttributeSet attrs) : this(context) { }
        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context) { }
        public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context) { }

        public Context Context { get; }
        public virtual int Id { get; set; } = NoId;
        public Java.Lang.Object Tag { get; set; }
        public IViewParent Parent { get; internal set; }
        internal ViewGroup ParentGroup => Parent as ViewGroup;
        public View RootView { get { View v = this; while (v.ParentGroup != null) v = v.ParentGroup; return v; } }

        // --- stato ---
        public virtual ViewStates Visibility { get => visibility; set { visibility = value; } }
        public virtual bool Enabled { get => enabled; set { enabled = value; } }
        public bool Clickable { get; set; }
        public virtual bool Selected { get; set; }
        public ImportantForAutofill ImportantForAutofill { get; set; }
        /// <summary>Visibile sullo schermo: essa e tutti i contenitori Visible, e attaccata a una finestra.</summary>
        public bool IsShown
        {
            get
            {
                View v = this;
                for (; ; v = v.ParentGroup)
                {
                    if (v.Visibility != ViewStates.Visible) return false;
                    if (v.ParentGroup == null) return v is DecorView;
                }
            }
        }

        // --- aspetto (non disegnato, e nessuno lo rilegge) ---
        public void SetBackgroundColor(Android.Graphics.Color color) { }
        public void SetBackgroundResource(int resid) { }
        public void SetBackgroundDrawable(Android.Graphics.Drawables.Drawable d) { }
        public void SetPadding(int left, int top, int right, int bottom) { }

        ViewGroup.LayoutParams layoutParams;
        public virtual ViewGroup.LayoutParams LayoutParameters { get => layoutParams; set { layoutParams = value; } }

        public void RefreshDrawableState() { }
        /// <summary>
        /// Does nothing, unlike Android, which schedules a new measure and layout pass; here lists
        /// and spinners refresh only when Host.Layout runs.
        /// </summary>
        public void RequestLayout() { }
        protected virtual void OnDraw(Android.Graphics.Canvas canvas) { }
        protected virtual void OnFinishInflate() { }
        internal void FinishInflate() => OnFinishInflate();

        /// <summary>Il token della finestra: null se la view non è in una finestra (come Android).</summary>
        public Android.OS.IBinder WindowToken => RootView is DecorView d ? d.Token : null;

        /// <summary>
        /// Keeps no focus and checks only this view's own visibility, unlike Android, which also
        /// needs the view to be focusable and moves focus to it.
        /// </summary>
        public bool RequestFocus() => Visibility == ViewStates.Visible;

        // --- ricerca ---
        internal virtual View FindViewTraversal(int id) => id == Id ? this : null;
        public View FindViewById(int id) => id == NoId ? null : FindViewTraversal(id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        // --- eventi ---
        public event EventHandler Click { add { click += value; Clickable = true; } remove { click -= value; } }
        public event EventHandler<TouchEventArgs> Touch;
        public event EventHandler<KeyEventArgs> KeyPress;

        /// <summary>Come View.performClick(): chiama il listener del click, se c'è.</summary>
        public virtual bool PerformClick()
        {
            if (click == null) return false;
            click(this, EventArgs.Empty);
            return true;
        }

        /// <summary>Consegna un evento di tocco al listener Touch; true se l'ha consumato.</summary>
        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            // Unlike Android, the listener runs even when the view is disabled, and with no
            // listener there is no fallback to OnTouchEvent.
            if (Touch == null) return false;
            var args = new TouchEventArgs(true);
            Touch(this, args);
            return args.Handled;
        }

        /// <summary>Consegna un tasto al listener KeyPress; true se l'ha consumato.</summary>
        public virtual bool DispatchKeyEvent(KeyEvent e)
        {
            // The key listener runs even on a disabled view, unlike Android, which skips it when
            // the view is disabled.
            if (KeyPress == null) return false;
            var args = new KeyEventArgs(true, e.KeyCode, e);
            KeyPress(this, args);
            return args.Handled;
        }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled) { Handled = handled; }
            public bool Handled { get; set; }
        }

        public class KeyEventArgs : EventArgs
        {
            public KeyEventArgs(bool handled, Keycode keyCode, KeyEvent e) { Handled = handled; KeyCode = keyCode; Event = e; }
            public bool Handled { get; set; }
            public Keycode KeyCode { get; }
            public KeyEvent Event { get; }
        }
    }

    public class ViewGroup : View, IViewParent
    {
        internal readonly List<View> Children = new List<View>();

        public ViewGroup(Context context) : base(context) { }
        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        public virtual int ChildCount => Children.Count;
        public virtual View GetChildAt(int index) => index >= 0 && index < Children.Count ? Children[index] : null;
        public void AddView(View child) => AddView(child, -1, null);
        public void AddView(View child, LayoutParams @params) => AddView(child, -1, @params);
        public virtual void AddView(View child, int index, LayoutParams @params)
        {
            if (child.Parent != null)
                throw new InvalidOperationException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            if (@params != null) child.LayoutParameters = @params;
            else if (child.LayoutParameters == null) child.LayoutParameters = GenerateDefaultLayoutParams();
            child.Parent = this;
            // An index past the end appends here, unlike Android, which throws
            // IndexOutOfBoundsException.
            if (index < 0 || index > Children.Count) Children.Add(child); else Children.Insert(index, child);
        }
        public virtual void RemoveView(View view) { if (Children.Remove(view)) view.Parent = null; }
        public virtual void RemoveAllViews() { foreach (var c in Children) c.Parent = null; Children.Clear(); }

        public override bool Selected
        {
            get => base.Selected;
            set { base.Selected = value; foreach (var c in Children) c.Selected = value; } // come dispatchSetSelected
        }

        internal override View FindViewTraversal(int id)
        {
            if (id == Id) return this;
            for (int i = 0; i < Children.Count; i++)
            {
                var v = Children[i].FindViewTraversal(id);
                if (v != null) return v;
            }
            return null;
        }

        protected virtual LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
        /// <summary>I LayoutParams per un figlio letto dall'XML, del tipo di questo contenitore.</summary>
        internal virtual LayoutParams GenerateLayoutParams(int width, int height) => new LayoutParams(width, height);

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1, WrapContent = -2;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public int Width { get; set; }
            public int Height { get; set; }
        }
    }

    /// <summary>La radice di una finestra (Activity o Dialog).</summary>
    internal class DecorView : Android.Widget.FrameLayout
    {
        internal readonly Window Window;
        internal readonly Android.OS.IBinder Token = new Android.OS.Binder();
        internal DecorView(Context context, Window window) : base(context) { Window = window; }
    }

    public class Window : Java.Lang.Object
    {
        internal Window(Context context) { Context = context; Decor = new DecorView(context, this); }
        internal readonly DecorView Decor;
        internal bool HasContent;
        public Context Context { get; }
        public View DecorView => Decor;

        public void SetContentView(int layoutResId)
        {
            Decor.RemoveAllViews();
            LayoutInflater.From(Context).Inflate(layoutResId, Decor, true);
            HasContent = true;
        }
        public void SetContentView(View view) => SetContentView(view, null);
        public void SetContentView(View view, ViewGroup.LayoutParams @params)
        {
            Decor.RemoveAllViews();
            if (view.Parent is ViewGroup old) old.RemoveView(view);
            Decor.AddView(view, @params ?? new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
            HasContent = true;
        }
        public View FindViewById(int id) => Decor.FindViewById(id);
        public bool RequestFeature(WindowFeatures featureId)
        {
            if (HasContent) throw new Android.Util.AndroidRuntimeException("requestFeature() must be called before adding content");
            return true;
        }
    }

    public class InflateException : Android.Util.AndroidRuntimeException
    {
        public InflateException(string message) : base(message) { }
        public InflateException(string message, Exception inner) : base(message, inner) { }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        LayoutInflater(Context context) { Context = context; }
        public Context Context { get; }
        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);
        public View Inflate(int resource, ViewGroup root, bool attachToRoot) => Android.App.Inflater.Inflate(Context, resource, root, attachToRoot);
    }
}

namespace Android.Views.InputMethods
{
    [Flags] public enum HideSoftInputFlags { }

    public class InputMethodManager : Java.Lang.Object
    {
        internal InputMethodManager() { }
        /// <summary>La tastiera a video del stand-in non c'è: risponde come Android quando il token non ha tastiera aperta.</summary>
        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags) => false;
    }
}
