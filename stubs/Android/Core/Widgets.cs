// Stand-in dell'host Android (non è Android): i widget (testi, pulsanti, caselle, immagini, contenitori) e Toast.
using System;
using Android.Content;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public class TextView : View
    {
        string text = "";
        public TextView(Context c) : base(c) { }
        public TextView(Context c, IAttributeSet a) : base(c, a) { }
        public TextView(Context c, IAttributeSet a, int defStyle) : base(c, a, defStyle) { }
        public TextView(Context c, IAttributeSet a, int defStyle, int defRes) : base(c, a, defStyle, defRes) { }

        /// <summary>Come setText: mai null; ogni assegnazione avvisa i TextWatcher (TextChanged).</summary>
        public virtual string Text
        {
            get => text;
            set
            {
                text = value ?? "";
                OnTextSet();
                TextChanged?.Invoke(this, new TextChangedEventArgs());
            }
        }
        internal virtual void OnTextSet() { }
        public int Length() => text.Length;
        public string Hint { get; set; }
        public event EventHandler<TextChangedEventArgs> TextChanged;

        /// <summary>
        /// This overload does nothing in the stub, so TextColors keeps its old value. On Android it
        /// replaces the text colors.
        /// </summary>
        public void SetTextColor(Android.Graphics.Color color) { }
        public Android.Content.Res.ColorStateList TextColors { get; private set; } = new Android.Content.Res.ColorStateList();
        public void SetTextColor(Android.Content.Res.ColorStateList colors) { TextColors = colors; }
        public float TextSize { get; set; } = 14f;
        /// <summary>
        /// The unit is ignored and the number is stored as given. Android converts it to pixels,
        /// and TextSize then returns pixels.
        /// </summary>
        public void SetTextSize(ComplexUnitType unit, float size) => TextSize = size;
        public override string ToString() => GetType().Name + "{" + text + "}";
    }

    public class EditText : TextView
    {
        public EditText(Context c) : base(c) { }
        public EditText(Context c, IAttributeSet a) : base(c, a) { }
        public EditText(Context c, IAttributeSet a, int defStyle) : base(c, a, defStyle) { }

        public int SelectionStart { get; private set; }
        public int SelectionEnd { get; private set; }
        internal override void OnTextSet() { SelectionStart = SelectionEnd = 0; } // come Android: setText riporta il cursore all'inizio
        public void SetSelection(int index) => SetSelection(index, index);
        public void SetSelection(int start, int stop)
        {
            // Android throws IndexOutOfBoundsException here, not IndexOutOfRangeException.
            if (start < 0 || stop > Length() || start > stop) throw new IndexOutOfRangeException("setSpan (" + start + " ... " + stop + ") ends beyond length " + Length());
            SelectionStart = start; SelectionEnd = stop;
        }
        public void SelectAll() { SelectionStart = 0; SelectionEnd = Length(); }
    }

    public class Button : TextView
    {
        public Button(Context c) : base(c) { }
        public Button(Context c, IAttributeSet a) : base(c, a) { }
        public Button(Context c, IAttributeSet a, int defStyle) : base(c, a, defStyle) { }
    }

    public abstract class CompoundButton : Button
    {
        bool isChecked;
        protected CompoundButton(Context c) : base(c) { Clickable = true; }
        protected CompoundButton(Context c, IAttributeSet a) : base(c, a) { Clickable = true; }
        protected CompoundButton(Context c, IAttributeSet a, int defStyle) : base(c, a, defStyle) { Clickable = true; }

        /// <summary>Cambiandolo si avvisa CheckedChange (solo se cambia, come Android).</summary>
        public virtual bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                OnCheckedSet();
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs());
            }
        }
        internal virtual void OnCheckedSet() { }
        public virtual void Toggle() => Checked = !Checked;
        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        /// <summary>Come CompoundButton.performClick(): prima cambia lo stato, poi il click.</summary>
        public override bool PerformClick()
        {
            Toggle();
            return base.PerformClick();
        }

        public class CheckedChangeEventArgs : EventArgs { }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context c) : base(c) { }
        public CheckBox(Context c, IAttributeSet a) : base(c, a) { }
        public CheckBox(Context c, IAttributeSet a, int defStyle) : base(c, a, defStyle) { }
    }

    public class ToggleButton : CompoundButton
    {
        string textOn = "ON", textOff = "OFF";
        public ToggleButton(Context c) : base(c) { OnCheckedSet(); }
        public ToggleButton(Context c, IAttributeSet a) : base(c, a) { OnCheckedSet(); }
        public ToggleButton(Context c, IAttributeSet a, int defStyle) : base(c, a, defStyle) { OnCheckedSet(); }
        // Il testo segue lo stato, come su Android
        public string TextOn { get => textOn; set { textOn = value; OnCheckedSet(); } }
        public string TextOff { get => textOff; set { textOff = value; OnCheckedSet(); } }
        internal override void OnCheckedSet() => Text = Checked ? textOn : textOff;
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context c) : base(c) { }
        public RadioButton(Context c, IAttributeSet a) : base(c, a) { }
        public RadioButton(Context c, IAttributeSet a, int defStyle) : base(c, a, defStyle) { }
        public override void Toggle() { if (!Checked) Checked = true; } // un radio non si spegne col click
    }

    public class ImageView : View
    {
        public ImageView(Context c) : base(c) { }
        public ImageView(Context c, IAttributeSet a) : base(c, a) { }
        public ImageView(Context c, IAttributeSet a, int defStyle) : base(c, a, defStyle) { }
        public int ImageResource { get; private set; }
        public void SetImageResource(int resId) => ImageResource = resId;
        public void SetImageBitmap(Android.Graphics.Bitmap bm) => ImageResource = 0;
        public void SetImageDrawable(Android.Graphics.Drawables.Drawable d) => ImageResource = 0;
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context c) : base(c) { Clickable = true; }
        public ImageButton(Context c, IAttributeSet a) : base(c, a) { Clickable = true; }
        public ImageButton(Context c, IAttributeSet a, int defStyle) : base(c, a, defStyle) { Clickable = true; }
    }

    // --- contenitori ---

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context c) : base(c) { }
        public FrameLayout(Context c, IAttributeSet a) : base(c, a) { }
        public FrameLayout(Context c, IAttributeSet a, int defStyle) : base(c, a, defStyle) { }
        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context c) : base(c) { }
        public LinearLayout(Context c, IAttributeSet a) : base(c, a) { }
        public LinearLayout(Context c, IAttributeSet a, int defStyle) : base(c, a, defStyle) { }
        public Orientation Orientation { get; set; }
        internal override ViewGroup.LayoutParams GenerateLayoutParams(int w, int h) => new LayoutParams(w, h);
        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams()
            => Orientation == Orientation.Horizontal ? new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent) : new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public float Weight { get; set; }
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context c) : base(c) { }
        public RelativeLayout(Context c, IAttributeSet a) : base(c, a) { }
        public RelativeLayout(Context c, IAttributeSet a, int defStyle) : base(c, a, defStyle) { }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context c) : base(c) { }
        public ScrollView(Context c, IAttributeSet a) : base(c, a) { }
    }

    // --- Toast ---

    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast : Java.Lang.Object
    {
        Toast(string text) { Text = text; }
        public string Text { get; private set; }
        /// <summary>
        /// This stub ignores the duration.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);
        /// <summary>Stampa "TOAST: testo" e lo registra in Host.Toasts.</summary>
        public void Show() => Android.App.Host.AddToast(Text);
    }
}
