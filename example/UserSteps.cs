using System;
using System.Collections.Generic;
using System.Linq;
using FormsPlatformStandIn;
using Xamarin.Forms;

namespace Example
{
    /// <summary>
    /// The user's steps that the short ways to the jobs are made of: a look at what the screen
    /// shows, a tap on the element that shows a text, and the way up to the main menu and from it to
    /// its pages.
    /// </summary>
    public partial class Commands
    {
        /// <summary>
        /// Lets the UI thread run what the steps posted and prints the screen when it changed.
        /// </summary>
        void Show()
        {
            _Host.Ui.Pump(0);
            _Host.Screen.PrintIfChanged();
        }

        /// <summary>
        /// The elements of the layer that take input, as the screen shows them now.
        /// </summary>
        List<VisualElement> ShownTargets(Element layer)
        {
            _Host.Screen.Render();
            return ConsoleScreen.TargetsOf(layer);
        }

        /// <summary>
        /// The element that shows exactly this text (after a render of the screen), or null.
        /// </summary>
        VisualElement Shown(string text)
        {
            _Host.Screen.Render();
            return _Host.Screen.Targets.FirstOrDefault(t => _Host.Screen.TextOf(t).Trim('<', '>', ' ') == text);
        }

        /// <summary>
        /// A tap on the element that shows the text (else on the first whose text holds it); false
        /// when none does.
        /// </summary>
        bool TapText(string text)
        {
            _Host.Screen.Render();
            VisualElement v = _Host.Screen.Find(text);
            if (v == null)
                return false;
            Tap(v);
            Show();
            return true;
        }

        void TapShown(string text)
        {
            if (!TapText(text))
                throw new ArgumentException("no " + text + " on the screen");
        }

        /// <summary>
        /// A button of the caption over the left panel (Back, Menu, Search) while it shows.
        /// </summary>
        Button CaptionButton(string id)
        {
            return _Host.Layout._LeftPanel.Descendants().OfType<Button>().FirstOrDefault(b => b.AutomationId == id && FormsFocus.IsShown(b));
        }

        /// <summary>
        /// The main menu shows: the left panel without a back button and no dialog over it.
        /// </summary>
        bool IsMainMenu()
        {
            return !_Host.Layout._DialogPanel.IsVisible && _Host.Layout._LeftPanel.IsVisible && CaptionButton("Back") == null;
        }

        /// <summary>
        /// Up to the main menu: an open dialog is closed and Back pressed up to it; over the picture
        /// alone the menu key opens the channel's menu, whose "Main menu" row is tapped.
        /// </summary>
        void ToMainMenu()
        {
            for (int i = 0; i < 12 && !IsMainMenu(); i++)
            {
                if (!_Host.Layout._DialogPanel.IsVisible && !_Host.Layout._LeftPanel.IsVisible)
                {
                    Key("Menu");
                    Show();
                    if (TapText("Main menu"))
                        continue;
                }
                Key("Back");
                Show();
            }
            if (!IsMainMenu())
                throw new InvalidOperationException("the main menu did not open");
        }

        /// <summary>
        /// The entry of the main menu, tapped.
        /// </summary>
        void MainMenu(string entry)
        {
            ToMainMenu();
            TapShown(entry);
        }

        /// <summary>
        /// An options page: the main menu's UI Options, then the page.
        /// </summary>
        void OptionsPage(string page)
        {
            MainMenu("UI Options");
            TapShown(page);
        }
    }
}
