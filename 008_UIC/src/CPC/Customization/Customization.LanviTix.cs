/*
 * Customization profile that replaces base defaults. The constructor turns off the second ads mode
 * and sets the engine's custom mode. The other overrides fix the edition strings, the device
 * check, the default UI settings and the default of one network meta provider.
 */
using System;
using System.Collections.Generic;
using CPC;
using CPC.Engines;
using CPC.Actions;
using CPC.Customization;

namespace CPC.Customization
{
	class LanviTixCustom: BaseCustom
	{
		/// <summary>
		/// These writes change process-wide statics. While IsAdsVersion2 stays false,
		/// PurchasesManager.IsPossibleMenu returns false whatever the purchase state.
		/// </summary>
		public LanviTixCustom()
		{
            GlobalUI.IsAdsVersion2 = false;
			Manager.EngineCustomMode = BaseEngineCP.ECustomMode.Velrenor;
        }


        /// <summary>
        /// Returns false for every flag, so nothing is hidden by this profile.
        /// </summary>
        public override bool IsHide(EHideFlags f)
        {
            return false;
        }

		public override bool CheckDevice ()
		{
            return true;
        }

        /// <summary>
        /// Only these two flags are forced true. Every other flag falls through to the base
        /// default.
        /// </summary>
        public override bool GetDefault_BoolValue(EBool v)
        {
            switch (v)
            {

                case EBool.DefaultCyclicMoving: return true;

                case EBool.ChannelListOnFirstTap:                    return true;
            }

            return base.GetDefault_BoolValue(v);
        }

		/// <summary>
		/// The list is left untouched. The method only switches the static default-enabled flag of
		/// an existing provider.
		/// </summary>
		public override void AddCustomMetaProviders (List<Providers.Devices.NetProviders.MetaProvider> list)
		{
			Providers.Devices.NetProviders.g_LanviTix.m_bDefaultEnabled = true;
		}

		public override string GetAppEdition()
		{
			return " Velrenor";
		}

		public override string GetAppEditionDesription()
		{
			return "Special Version for www.tv-provider.example";
		}

        /// <summary>
        /// Тёмная тема по умолчанию
        /// </summary>
        public override UIOptions.EColorScheme GetDefault_ColorScheme()
        {
            return UIOptions.EColorScheme.Black;
        }

        /// <summary>
        /// Кнопки вправо-влево, по умолчанию - перемотка назад
        /// </summary>
        public override UIOptions.ELeftRightActions GetDefaukt_LeftRightActions()
        {
            return UIOptions.ELeftRightActions.Timeshift;
        }


        public override int GetDefault_FontSize()
        {
            return 100;
        }

        public override int GetDefault_ChannelInfoAutoHideDelay()
        {
            return 2000;
        }

        public override int GetDefault_MenuAutoHideDelay()
        {
            return 2000;
        }

        public override MyKeycode GetDefault_GuideKey()
        {
            return MyKeycode.Num0;
        }

        public override TimeSpan GetEmptyEpgArchiveItemsDuration()
        {
            return TimeSpan.FromMinutes(30);
        }
    }
}
