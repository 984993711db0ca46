/*
 * Combobox that selects a playback mode for a single channel. The constructor fills _Modes through
 * CollectPossibleModesForChannel, and the order of that list is the menu order. Items are matched
 * by caption text alone. GetValue shows the first mode whose tag equals the channel's resolved
 * tag. OnOK finds the chosen caption and, if its tag differs from the channel's stored tag,
 * applies it and switches to the channel.
 */
using System.Collections.Generic;

using UIC.LeftMenuPages;
using Providers;
using CPC;
using CPC.Engines.ProgEngine;
using EChannelCodecClass = CPC.Engines.EChannelCodecClass;

namespace UIC.UIElemetModels.ComboBox
{
    class ChannelContextPlaybackWayCombobox: BaseModel
    {
        /// <summary>
        /// Pairs a playback tag with the caption shown in the menu. Codec-specific items all carry
        /// the MediaCodec tag and use the codec name as their caption.
        /// </summary>
        public class ChannelTagItem
        {
            internal BaseTypes.EChannelPlaybackModeTag Tag;
            private EChannelCodecClass _WayID;
            internal string Caption;

            internal ChannelTagItem(BaseTypes.EChannelPlaybackModeTag tag)
            {
                Tag = tag;
                // The caption comes from the mode tag, with no codec class.
                Caption = CPC.Engines.PlaybackModesConsts.GetPlaybackModeCaption(tag, EChannelCodecClass.None);
            }

            internal ChannelTagItem(EChannelCodecClass wayID, string mediacodec)
            {
                Tag = BaseTypes.EChannelPlaybackModeTag.MediaCodec;
                _WayID = wayID;
                Caption = mediacodec;
            }

            /// <summary>
            /// Both branches run the same test: the item is current when its Tag equals
            /// GetChannelPlaybackTag for the channel, with Auto passed as the second argument.
            /// Codec items that share the MediaCodec tag all match together.
            /// </summary>
            internal bool IsCurrent(BaseTypes.Channel ch)
            {
                if (Tag == BaseTypes.EChannelPlaybackModeTag.MediaCodec)
                {
                    return Tag == CPC.Engines.PlaybackEnginesManager.GetChannelPlaybackTag(ch, BaseTypes.EChannelPlaybackModeTag.Auto);
                }
                else
                {
                    return Tag == CPC.Engines.PlaybackEnginesManager.GetChannelPlaybackTag(ch, BaseTypes.EChannelPlaybackModeTag.Auto);
                }
            }
        }

        private string _Caption;
        private string _ToolTip;
        private BaseTypes.Channel _Channel;

        public bool bIsChanged = false;

        private List<ChannelTagItem> _Modes = new List<ChannelTagItem>();

        public ChannelContextPlaybackWayCombobox(LeftMenuPageModelContext context, BaseTypes.Channel channel, string caption, string tooltip="") : base(context)
        {
            _Caption = caption;
            _ToolTip = tooltip;
            _Channel = channel;

            try
            {
                // Any exception is swallowed, so _Modes keeps whatever was added before it; Auto
                // is always added first.
                CollectPossibleModesForChannel(_Modes, true, _Channel, EChannelCodecClass.None);
            }
            catch
            {
            }
            // The view is created only after _Modes is filled, because GetValue reads it.
            CreateView(context, null);
            SetMinWidthID(ESetMinWidthIDParam.TextBoxWidth);
        }

        /// <summary>
        /// Appends to tagList in menu order. Example: a TS channel on a net device, with only
        /// ExoPlayer, FFMpeg and media codecs possible and codecType None, gives Auto, XtvDvr,
        /// ExoStream_XTV, FFMpeg, BasicXtvGraph2, MediaCodec.
        /// </summary>
        public static void CollectPossibleModesForChannel(List<ChannelTagItem> tagList, bool isTS, BaseTypes.Channel channel, EChannelCodecClass codecType)
        {
            tagList.Add(new ChannelTagItem(BaseTypes.EChannelPlaybackModeTag.Auto));
            if (isTS)
            {
                // A null channel also gets the net-device modes.
                if (channel == null || channel.m_ID.m_DevID.IsNetDevice)
                {
                    tagList.Add(new ChannelTagItem(BaseTypes.EChannelPlaybackModeTag.XtvDvr));
                    if (CPC.Customization.GlobalUI.IsExoplayerPossible) tagList.Add(new ChannelTagItem(BaseTypes.EChannelPlaybackModeTag.ExoStream_XTV));
                }

                if (CPC.Customization.GlobalUI.IsOpenMAXPossible)
                {
                    if (isTS)
                    {
                        tagList.Add(new ChannelTagItem(BaseTypes.EChannelPlaybackModeTag.OpenMAX));
                    }
                }

                if (CPC.Customization.GlobalUI.IsFFMpegPossible)
                {
                    tagList.Add(new ChannelTagItem(BaseTypes.EChannelPlaybackModeTag.FFMpeg));
                }

                if (isTS)
                {
                    tagList.Add(new ChannelTagItem(BaseTypes.EChannelPlaybackModeTag.BasicXtvGraph2));
                    if (CPC.Customization.GlobalUI.IsMPPlusHLSPossible) tagList.Add(new ChannelTagItem(BaseTypes.EChannelPlaybackModeTag.MPlusHlsDvrWithVarPlay));
                }

                if (UicApi.Owner.GetAdcEngines().IsMediaCodecsPossible())
                {
                    // With a codec class given, each codec name becomes its own item; with None, a
                    // single generic MediaCodec item is added.
                    if (codecType != EChannelCodecClass.None)
                    {
                        List<string> codecList = UicApi.Owner.GetAdcEngines().GetCodecList(codecType, true);
                        // A null codec list adds nothing.
                        if (codecList != null)
                        {
                            foreach (string c in codecList)
                            {
                                tagList.Add(new ChannelTagItem(codecType, c));
                            }

                        }
                    }
                    else
                    {
                        tagList.Add(new ChannelTagItem(BaseTypes.EChannelPlaybackModeTag.MediaCodec));
                    }
                }

                try
                {
                    // DshowTsGraph needs the MeldatraCodecs bit to be set; a failing caps query
                    // adds nothing.
                    if ((CPC.CpcApi.Owner.GetEngineCodecsCaps() & CPC.CPCEngineCodecsCaps.MeldatraCodecs) == CPC.CPCEngineCodecsCaps.MeldatraCodecs)
                    {
                        tagList.Add(new ChannelTagItem(BaseTypes.EChannelPlaybackModeTag.DshowTsGraph));
                    }
                }
                catch
                {
                }
                if (CPC.Customization.GlobalUI.IsExternalPossible)
                {
                    tagList.Add(new ChannelTagItem(BaseTypes.EChannelPlaybackModeTag.External));
                }
            }
            else
            {
                // Non-TS order: Auto, FFMpeg, MediaCodec, XtvDvr, ExoStream_XTV, External, each
                // added only when possible, except for XtvDvr.
                if (CPC.Customization.GlobalUI.IsFFMpegPossible) tagList.Add(new ChannelTagItem(BaseTypes.EChannelPlaybackModeTag.FFMpeg));

                if (UicApi.Owner.GetAdcEngines().IsMediaCodecsPossible()) tagList.Add(new ChannelTagItem(BaseTypes.EChannelPlaybackModeTag.MediaCodec));

                tagList.Add(new ChannelTagItem(BaseTypes.EChannelPlaybackModeTag.XtvDvr));
                if (CPC.Customization.GlobalUI.IsExoplayerPossible) tagList.Add(new ChannelTagItem(BaseTypes.EChannelPlaybackModeTag.ExoStream_XTV));
                if (CPC.Customization.GlobalUI.IsExternalPossible) tagList.Add(new ChannelTagItem(BaseTypes.EChannelPlaybackModeTag.External));
            }
        }


        public override void OnOK()
        {
            string caption = GetValueFromUI();

            foreach (ChannelTagItem mode in _Modes)
            {
                // The first caption match wins, and the loop stops there even when the tag is
                // unchanged.
                if (mode.Caption == caption)
                {
                    // The tag is compared as a byte with the stored m_PlaybackTag, so choosing the
                    // current mode again does nothing.
                    if ((byte)mode.Tag != _Channel.m_PlaybackTag)
                    {
                        CPC.Engines.PlaybackEnginesManager.SetPlaybackTagOfChannelAndSetChannel(new CPC.Engines.SetChannelParams(_Channel,false), mode.Tag, true, false);
                    }
                    break;
                }
            }
        }

        protected override string GetValue()
        {
            List<string> list = new List<string>();
            foreach (ChannelTagItem mode in _Modes)
            {
                if (mode.IsCurrent(_Channel)) return mode.Caption;
            }
            // Empty when no mode matches the channel's tag.
            return "";
        }

        protected override string GetValueName()
        {
            return "Options_Codecs";
        }

        protected override string GetCaption()
        {
            return _Caption;
        }

        protected override string GetToolTip()
        {
            return _ToolTip;
        }

        public override void OpenPopupMenuHelper(string currentValue, List<string> list, ref int current)
        {
            string caption = GetValueFromUI();
            
            foreach (ChannelTagItem mode in _Modes)
            {
                list.Add(mode.Caption);
                // current is taken from the UI value rather than currentValue. With duplicate
                // captions the last match wins, and with no match current is left as it was.
                if (caption == mode.Caption) current = list.Count - 1;
            }
        }
    }
}
