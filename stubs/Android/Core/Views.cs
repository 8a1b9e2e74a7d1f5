// Stand-in dell'host Android (non è Android): View, ViewGroup, Window, LayoutInflater, eventi di tastiera e tocco.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Util;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
    public enum ImportantForAutofill { Auto = 0, Yes = 1, No = 2, YesExcludeDescendants = 4, NoExcludeDescendants = 8 }
    public enum Orientation { Horizontal = 0, Vertical = 1 }
    public enum WindowFeatures { OptionsPanel = 0, NoTitle = 1, Progress = 2, LeftIcon = 3, RightIcon = 4, IndeterminateProgress = 5, ContextMenu = 6, CustomTitle = 7, ActionBar = 8 }
    public enum KeyEventActions { Down = 0, Up = 1, Multiple = 2 }
    public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3, Outside = 4 }

    public enum Keycode
    {
        Unknown = 0, Back = 4, Num0 = 7, Num1 = 8, Num2 = 9, Num3 = 10, Num4 = 11, Num5 = 12, Num6 = 13, Num7 = 14, Num8 = 15, Num9 = 16,
        DpadUp = 19, DpadDown = 20, DpadLeft = 21, DpadRight = 22, DpadCenter = 23,
        A = 29, B = 30, C = 31, D = 32, E = 33, F = 34, G = 35, H = 36, I = 37, J = 38, K = 39, L = 40, M = 41, N = 42, O = 43,
        P = 44, Q = 45, R = 46, S = 47, T = 48, U = 49, V = 50, W = 51, X = 52, Y = 53, Z = 54,
        Comma = 55, Period = 56, Tab = 61, Space = 62, Enter = 66, Del = 67, Minus = 69, Menu = 82, Search = 84, Escape = 111, ForwardDel = 112
    }

    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }
        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }
    }

    public class MotionEvent : Java.Lang.Object
    {
        public MotionEvent(MotionEventActions action) { Action = action; }
        public MotionEventActions Action { get; }
    }

    public interface IViewParent { }

    public class View : Java.Lang.Object
    {
        public const int NoId = -1;
        ViewStates visibility;
        bool enabled = true, focused;
        EventHandler click;

        public View(Context context) { Context = context; }
        public View(Context context, IAttributeSet attrs) : this(context) { }
        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context) { }
        public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context) { }

        public Context Context { get; }
        public virtual int Id { get; set; } = NoId;
        public IViewParent Parent { get; internal set; }
        internal ViewGroup ParentGroup => Parent as ViewGroup;
        public View RootView { get { View v = this; while (v.ParentGroup != null) v = v.ParentGroup; return v; } }

        // --- stato ---
        public virtual ViewStates Visibility { get => visibility; set { visibility = value; } }
        public virtual bool Enabled { get => enabled; set { enabled = value; } }
        public bool Clickable { get; set; }
        public virtual bool Selected { get; set; }
        public ImportantForAutofill ImportantForAutofill { get; set; }
        public bool IsFocused => focused;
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

        // --- aspetto (ricordato, non disegnato) ---
        public Android.Graphics.Color? BackgroundColor { get; private set; }
        public int BackgroundResource { get; private set; }
        public Android.Graphics.Drawables.Drawable Background { get; set; }
        public void SetBackgroundColor(Android.Graphics.Color color) { BackgroundColor = color; Background = null; BackgroundResource = 0; }
        public void SetBackgroundResource(int resid) { BackgroundResource = resid; BackgroundColor = null; Background = null; }
        public void SetBackgroundDrawable(Android.Graphics.Drawables.Drawable d) { Background = d; BackgroundColor = null; BackgroundResource = 0; }
        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        public void SetPadding(int left, int top, int right, int bottom) { PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom; }

        ViewGroup.LayoutParams layoutParams;
        public virtual ViewGroup.LayoutParams LayoutParameters { get => layoutParams; set { layoutParams = value; } }

        public void RefreshDrawableState() { }
        public void RequestLayout() { }
        protected virtual void OnDraw(Android.Graphics.Canvas canvas) { }
        protected virtual void OnFinishInflate() { }
        internal void FinishInflate() => OnFinishInflate();

        /// <summary>Il token della finestra: null se la view non è in una finestra (come Android).</summary>
        public Android.OS.IBinder WindowToken => RootView is DecorView d ? d.Token : null;

        public bool RequestFocus()
        {
            if (Visibility != ViewStates.Visible) return false;
            ClearFocusIn(RootView);
            focused = true;
            if (RootView is DecorView d) d.Window.CurrentFocus = this;
            return true;
        }
        static void ClearFocusIn(View v)
        {
            v.focused = false;
            if (v is ViewGroup g) foreach (var c in g.Children) ClearFocusIn(c);
        }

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
            if (Touch == null) return false;
            var args = new TouchEventArgs(true, e);
            Touch(this, args);
            return args.Handled;
        }

        /// <summary>Consegna un tasto al listener KeyPress; true se l'ha consumato.</summary>
        public virtual bool DispatchKeyEvent(KeyEvent e)
        {
            if (KeyPress == null) return false;
            var args = new KeyEventArgs(true, e.KeyCode, e);
            KeyPress(this, args);
            return args.Handled;
        }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; }
            public bool Handled { get; set; }
            public MotionEvent Event { get; }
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
        public int IndexOfChild(View child) => Children.IndexOf(child);

        public void AddView(View child) => AddView(child, -1, null);
        public void AddView(View child, int index) => AddView(child, index, null);
        public void AddView(View child, LayoutParams @params) => AddView(child, -1, @params);
        public void AddView(View child, int width, int height) => AddView(child, -1, new LayoutParams(width, height));
        public virtual void AddView(View child, int index, LayoutParams @params)
        {
            if (child.Parent != null)
                throw new InvalidOperationException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            if (@params != null) child.LayoutParameters = @params;
            else if (child.LayoutParameters == null) child.LayoutParameters = GenerateDefaultLayoutParams();
            child.Parent = this;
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
        internal virtual LayoutParams GenerateLayoutParams(int width, int height, IAttributeSet attrs) => new MarginLayoutParams(width, height);

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1, FillParent = -1, WrapContent = -2;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public LayoutParams(LayoutParams source) { Width = source.Width; Height = source.Height; }
            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public MarginLayoutParams(LayoutParams source) : base(source) { }
            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }
            public void SetMargins(int left, int top, int right, int bottom) { LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom; }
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
        internal View CurrentFocus;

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
    [Flags] public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }

    public class InputMethodManager : Java.Lang.Object
    {
        internal InputMethodManager() { }
        /// <summary>La tastiera a video del stand-in non c'è: risponde come Android quando il token non ha tastiera aperta.</summary>
        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags) => false;
    }
}
