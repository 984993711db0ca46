// Stands in for the focus handling of Xamarin.Forms' platform renderers: an element that asks for
// the focus (VisualElement.Focus) gets it while it and its parents are visible and enabled, and
// the one that had it loses it; IsFocused tells which holds it, as on a platform.
using System;
using Xamarin.Forms;

namespace FormsPlatformStandIn
{
    public class FormsFocus
    {
        VisualElement _Focused;

        public VisualElement Focused
        {
            get { return _Focused != null && IsShown(_Focused) ? _Focused : null; }
        }

        /// <summary>
        /// Every element under root, now and later, asks here for the focus.
        /// </summary>
        public void Attach(Element root)
        {
            Add(root);
            foreach (Element e in root.Descendants())
                Add(e);
            root.DescendantAdded += (s, e) => Add(e.Element);
            root.DescendantRemoved += (s, e) =>
            {
                if (e.Element == _Focused || (_Focused != null && IsUnder(_Focused, e.Element)))
                    Set(null);
            };
        }

        void Add(Element e)
        {
            VisualElement v = e as VisualElement;
            if (v == null)
                return;
            v.FocusChangeRequested -= OnFocusChangeRequested;
            v.FocusChangeRequested += OnFocusChangeRequested;
        }

        void OnFocusChangeRequested(object sender, VisualElement.FocusRequestArgs args)
        {
            VisualElement v = (VisualElement)sender;
            if (!args.Focus)
            {
                if (v == _Focused)
                    Set(null);
                args.Result = true;
                return;
            }
            args.Result = IsShown(v);
            if (args.Result)
                Set(v);
        }

        void Set(VisualElement v)
        {
            if (_Focused == v)
                return;
            if (_Focused != null)
                ((IVisualElementController)_Focused).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
            _Focused = v;
            if (v != null)
                ((IVisualElementController)v).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
        }

        /// <summary>
        /// Visible and enabled, and so are its parents.
        /// </summary>
        public static bool IsShown(VisualElement v)
        {
            for (Element e = v; e != null; e = e.Parent)
            {
                VisualElement ve = e as VisualElement;
                if (ve != null && (!ve.IsVisible || !ve.IsEnabled))
                    return false;
            }
            return true;
        }

        static bool IsUnder(Element e, Element parent)
        {
            for (; e != null; e = e.Parent)
                if (e == parent)
                    return true;
            return false;
        }
    }
}
