/*
 * Base for arranging the menu and video panels. It picks a layout mode from the video panel mode
 * and the screen orientation, and a menu-width category from the video panel mode. Each category's
 * menu width is a fraction of the screen stored in DisplayState, which resize mode changes in 0.01
 * steps. Most hooks here are empty virtual methods for subclasses;
 * AfterMainActivitySetModeAndRecalculationLayout calls them in a fixed order. A counter lets
 * callers pause layout calculation.
 */
using CPC;
using UI = CPC.UI;
using Actions = CPC.Actions;

namespace UIC.UIManager
{
    public class PanelsLayoutManager
    {
        public enum EPLMMode
        {
            Unknow,
            VideoRight,
            VideoTop2,
            RadioTop,
            EpgTop,
        }

        /// <summary>
        /// Width category whose stored fraction sizes the menu; set only by UpdateWidthMode.
        /// </summary>
        public UI.DisplayState.EMenuWithMode _MenuWithMode;
        public EPLMMode _PlmMode;
        protected EPLMMode _LastPlmMode;
        protected bool _bIsResizeMode;

        public PanelsLayoutManager()
        {
            _PlmMode = EPLMMode.Unknow;
            _MenuWithMode = UI.DisplayState.EMenuWithMode.None;
        }
        public virtual bool IsMouseInMenuPanel()
        {
            return false;
        }
        /// <summary>
        /// After rotation, radio mode switches between its right and top2 forms. The mode is read
        /// again after the switch so the recalculation uses the result.
        /// </summary>
        public virtual void AfterRotate()
        {
            _PlmMode = EPLMMode.Unknow;
            UI.EVideoPanelMode vpm = MainUIManager._m.IUIMainApi_VideoPanel_GetMode();
            switch (vpm)
            {
                case UI.EVideoPanelMode.RadioOnRight:
                    MainUIManager.VideoPanelManager.SetMode( UI.EVideoPanelMode.RadioOnTop2, new UI.MenuPanelInitParams());
                    break;
                case UI.EVideoPanelMode.RadioOnTop2:
                    MainUIManager.VideoPanelManager.SetMode(UI.EVideoPanelMode.RadioOnRight, new UI.MenuPanelInitParams());
                    break;
            }
            vpm = MainUIManager._m.IUIMainApi_VideoPanel_GetMode();
            AfterMainActivitySetModeAndRecalculationLayout(vpm);
        }
        public virtual void OnMainScreenResize()
        {
        }

        public virtual void OnBeginResize(bool fromTouch)
        {
        }
        public virtual void OnEndResize()
        {
        }
        /// <summary>
        /// Pause counter: StopLayoutCalculation adds one, ResumeLayoutCalculation takes one away
        /// but never below zero, and each layout recalculation also uses up one pending pause.
        /// </summary>
        protected int _SkipLayoutUpdate = 0;
        protected bool _LastRightMenuMode = false;
        public virtual void BeginLayoutUpdate()
        {
        }
        public virtual void ComitLayoutUpdate()
        {
        }
        public bool bSkipLauoutChanges
        {
            get { return _SkipLayoutUpdate > 0; }
        }
        public void StopLayoutCalculation()
        {
            _SkipLayoutUpdate++;
        }
        public void ResumeLayoutCalculation()
        {
            if (_SkipLayoutUpdate > 0) _SkipLayoutUpdate--;
        }
        protected virtual void UpdatePanelSizes(bool force, bool inResizeTime)
        {
        }

        protected virtual void SetPlmMode2(EPLMMode mode)
        {
        }
        protected virtual void UpdateLayoutsTabStop()
        {
        }
        /// <summary>
        /// In landscape the layout is always VideoRight. In portrait, Video2 gives VideoTop2, the
        /// EPG-like modes give EpgTop, Unknow and RadioOnTop2 give RadioTop, and any other mode
        /// gives Unknow. The layout mode is set before tab stops, width category and sizes are
        /// updated, and sizes are forced.
        /// </summary>
        public void AfterMainActivitySetModeAndRecalculationLayout(UI.EVideoPanelMode vpm)
        {
            EPLMMode plmMode = EPLMMode.VideoRight;

            if (_SkipLayoutUpdate > 0) _SkipLayoutUpdate--;
            if (UI.DisplayState.IsPortret)
            {

                plmMode = EPLMMode.Unknow;
                switch (vpm)
                {
                    case UI.EVideoPanelMode.Video2:
                        {
                            plmMode = EPLMMode.VideoTop2;
                        } break;
                    case UI.EVideoPanelMode.EPG_GridNormal:
                    case UI.EVideoPanelMode.EPG_GridTV:
                    case UI.EVideoPanelMode.EPG_List:
                    case UI.EVideoPanelMode.ChannelsRelations:
                    case UI.EVideoPanelMode.Scheduler:
                    case UI.EVideoPanelMode.Teletext:
						{
                            plmMode = EPLMMode.EpgTop;
                        } break;
                    case UI.EVideoPanelMode.Unknow:
                    case UI.EVideoPanelMode.RadioOnTop2:
                        {
                            plmMode = EPLMMode.RadioTop;
                        } break;
                }
            }

            SetPlmMode2(plmMode);
            UpdateLayoutsTabStop();
            UpdateWidthMode(vpm);
            UpdatePanelSizes(true, false);
        }
        /// <summary>
        /// Several video modes share a category; for example, EPG_List, EPG_GridNormal and
        /// EPG_GridTV all use Epg, and any mode not listed uses TV.
        /// </summary>
        private void UpdateWidthMode(UI.EVideoPanelMode vpm)
        {
            switch (vpm)
            {
                case UI.EVideoPanelMode.Unknow:
                case UI.EVideoPanelMode.NoneExt:
                    _MenuWithMode = UI.DisplayState.EMenuWithMode.ExtPanel;
                    break;
                case UI.EVideoPanelMode.NoneNone:
                    _MenuWithMode = UI.DisplayState.EMenuWithMode.NoExtPanel;
                    break;
                case UI.EVideoPanelMode.Scheduler:
                    _MenuWithMode = UI.DisplayState.EMenuWithMode.Scheduler;
                    break;
                case UI.EVideoPanelMode.ChannelsRelations:
                    _MenuWithMode = UI.DisplayState.EMenuWithMode.Scheduler;
                    break;
                case UI.EVideoPanelMode.Teletext:
                    _MenuWithMode = UI.DisplayState.EMenuWithMode.Scheduler;
                    break;
                case UI.EVideoPanelMode.EPG_List:
                    _MenuWithMode = UI.DisplayState.EMenuWithMode.Epg;
                    break;
                case UI.EVideoPanelMode.EPG_GridNormal:
                    _MenuWithMode = UI.DisplayState.EMenuWithMode.Epg;
                    break;
                case UI.EVideoPanelMode.EPG_GridTV:
                    _MenuWithMode = UI.DisplayState.EMenuWithMode.Epg;
                    break;
                case UI.EVideoPanelMode.RadioOnRight:
                    _MenuWithMode = UI.DisplayState.EMenuWithMode.Radio;
                    break;
                case UI.EVideoPanelMode.RadioOnTop2:
                    _MenuWithMode = UI.DisplayState.EMenuWithMode.Radio;
                    break;
                default:
                    _MenuWithMode = UI.DisplayState.EMenuWithMode.TV;
                    break;
            }
        }
        /// <summary>
        /// Resizing needs both a visible left panel and a video panel.
        /// </summary>
        public static bool IsResizePossible()
        {
            if( UI.LeftPanelMode.IsNone(MainUIManager.LeftMenuPanelManager.LeftPanelMode)) return false;
            else if ( !MainUIManager.VideoPanelManager.IsPanelPressent) return false;
            else return true;
        }
        /// <summary>
        /// Only key-down acts. Left grows the menu when RightMenuMode is on and shrinks it
        /// otherwise, and Right does the opposite. Up or VolumeUp shrink it, Down or VolumeDown
        /// grow it, and Back or Enter end resize mode. DpadCenter is handled by doing nothing.
        /// </summary>
        public void DispatchKeyInResizeMode(Actions.MyKeycode updated_key, bool isDown)
        {
            if (isDown)
                switch (updated_key)
                {
                    case Actions.MyKeycode.Back:
                    case Actions.MyKeycode.Enter:
                        OnEndResize();
                        break;
                    case Actions.MyKeycode.DpadLeft:
                        DoChangeSize(CPC.UIOptions.RightMenuMode);
                        break;
                    case Actions.MyKeycode.DpadRight:
                        DoChangeSize(!CPC.UIOptions.RightMenuMode);
                        break;
                    case Actions.MyKeycode.DpadUp:
                    case Actions.MyKeycode.VolumeUp:
                        DoChangeSize(false);
                        break;
                    case Actions.MyKeycode.DpadDown:
                    case Actions.MyKeycode.VolumeDown:
                        DoChangeSize(true);
                        break;
                    case Actions.MyKeycode.DpadCenter:

                        break;
                }
        }

        /// <summary>
        /// Example: a stored fraction of 0.30 becomes 0.31 when growing, and the panels are resized
        /// at once; no bounds are applied in this method.
        /// </summary>
        public void DoChangeSize(bool isInc)
        {
            float screen_coef = UI.DisplayState.GetMenuWidth(_MenuWithMode);
            if (isInc)
                screen_coef += 0.01f;
            else
                screen_coef -= 0.01f;

            UI.DisplayState.SetMenuWidth(_MenuWithMode, screen_coef);
            UpdatePanelSizes(false, bIsReasizeMode);
        }


        public void PanelUserResizing()
        {
            UpdatePanelSizes(false, true);
        }



        public bool bIsReasizeMode
        {
            get { return _bIsResizeMode; }
        }

        public virtual void BeforeResizingEvents(double width, double height)
        {
        }

        /// <summary>
        /// Always uses the Epg width fraction, whatever the current category. The top layouts scale
        /// the screen height and the others the width, truncated to an int; for example, 0.3 of
        /// 1080 dip gives 324. RadioTop returns -1.
        /// </summary>
        public int GetEpgChListPanelWidth()
        {
            float screen_coef = UI.DisplayState.GetMenuWidth(UI.DisplayState.EMenuWithMode.Epg);
            switch (_PlmMode)
            {
                case EPLMMode.RadioTop:
                    return -1;
                case EPLMMode.VideoTop2:
                case EPLMMode.EpgTop:
                    return (int)(UI.DisplayState.ScreenHeightDip * screen_coef);
                default:
                    return (int)(UI.DisplayState.ScreenWidthDip * screen_coef);
            }
        }
        /// <summary>
        /// Same as GetEpgChListPanelWidth but uses the fraction of the current width category.
        /// </summary>
        public int GetChListPanelWidth()
        {
            float screen_coef = UI.DisplayState.GetMenuWidth(_MenuWithMode);
            switch (_PlmMode)
            {
                case EPLMMode.RadioTop:
                    return -1;
                case EPLMMode.VideoTop2:
                case EPLMMode.EpgTop:
                    return (int)(UI.DisplayState.ScreenHeightDip * screen_coef);
                default:
                    return (int)(UI.DisplayState.ScreenWidthDip * screen_coef);
            }
        }



    }
}
