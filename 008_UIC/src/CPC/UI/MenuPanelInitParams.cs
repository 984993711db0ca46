/*
 * Carries the arguments handed to a menu panel when it opens. Provider, DeviceID, SchedulerItem,
 * AnimationEffect, ObjectParam, Node and TvSourceItem all read and write one shared object slot,
 * so setting any of them replaces whatever another one stored. Reading a property after a
 * different type was stored fails at the cast. The other fields are independent, and IsSame
 * compares two instances by MenuMode alone.
 */
using System;
using BaseTypes;
using Providers;
using ProvidersEngine;
using ProvidersEngine.Scheduler;
using ChList;
using CPC.Customization;
using static CPC.UI.AnimationManager;

namespace CPC.UI {
  public class MenuPanelInitParams {

    /// <summary>
    /// Single backing slot for the typed properties below; null until one of them is set.
    /// </summary>
    private Object _params = null;
    public bool ForceLeftPanelReset = false;// true, если reset должен произойти принудительно (например, открыли новое окно). false, если повторное нажатие на одну и ту же кнопку не приводит к обнулению панели

    public Provider Provider {
      get { return (Provider)_params; }
      set { _params = value; }
    }

    public DeviceID DeviceID {
      // An unset slot reads as DeviceID.Empty() rather than being cast.
      get { return (_params == null ? DeviceID.Empty() : (DeviceID)_params); }
      set { _params = value; }
    }

    public SchedulerItem SchedulerItem {
      get { return (SchedulerItem)_params; }
      set { _params = value; }
    }

    public EMenuMode MenuMode;
    public EEffect AnimationEffect {
      // An unset slot reads as EEffect.Normal.
      get { return (_params == null ? EEffect.Normal : (EEffect)_params); }
      set { _params = value; }
    }

    // для упрощения форм, скажем DVBTConfig-a
    public object ObjectParam {
      get { return _params; }
      set { _params = value; }
    }

    public Node Node {
      get { return (Node)_params; }
      set { _params = value; }
    }
      
    public TvSourceItem TvSourceItem {
      get { return (TvSourceItem)_params; }
      set { _params = value; }
    }

    public DialogResultAction ResultAction;

    public bool BoolParam = false;

    public Engines.SetChannelParams _SetChannelParams = null;

    public string ErrorText = null;
    public object TagForResult = null;
    public MenuPanelResult Result;

    public MenuPanelInitParams() { }
    public MenuPanelInitParams(EMenuMode mm) { MenuMode = mm; }
    public MenuPanelInitParams(EMenuMode mm, Node node) { MenuMode = mm; Node = node; }
    /// <summary>
    /// This constructor stores the effect in the shared slot and leaves MenuMode at its default.
    /// </summary>
    public MenuPanelInitParams(EEffect hm) { AnimationEffect = hm; }
    public MenuPanelInitParams(Provider prov) { Provider = prov; }
    public MenuPanelInitParams(Provider prov, DialogResultAction ra) { Provider = prov; ResultAction = ra; }

    /// <summary>
    /// Outside Menu mode any two parameter sets, even null ones, count as the same. In Menu mode
    /// both must be non-null with equal MenuMode, and every other field is ignored.
    /// </summary>
    public static bool IsSame(ELeftPanelMode mode, MenuPanelInitParams p1, MenuPanelInitParams p2) {
      if (mode == ELeftPanelMode.Menu) {
        if (p1 == null || p2 == null) return false;
        return (p1.MenuMode == p2.MenuMode);
      }
      return true;
    }
  }
}
