using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using BaseEngine;
using BaseTypes;
using EngineStandIn;
using ProgDvbCommon.Registration;
using UIC.Engines.ProgEngine;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// The stand-ins of outside programs: the native engine keeps what the calls set and answers
    /// in its text forms; the store answers unpaid; the activation server refuses.
    /// </summary>
    public class StandInsTests
    {
        [Fact]
        public void EngineKeepsWhatPlaysAndAnswersInItsTextForms()
        {
            EngineStandInApi e = new EngineStandInApi();
            Channel ch = new Channel();
            ch.m_Caption = "One";
            ch.m_Url = "http://127.0.0.1:9/one.ts";
            ch.m_TunerType = ETunerTypes.IPTV;
            int graph = e.EnAPI_SetChannel(JniTextConvertor.JniFromChannel(ch), "", "", 0, 0, 2);
            Assert.True(graph > 0);
            string cm = null;
            BaseEngineCP.GraphPlaybackInfo st = e.EnAPI_ThGetAllState(ref cm);
            Assert.Equal(ENetworkConnectionStatus.Playing, st.Signal.m_NetworkStatus);
            Assert.False(st.bIsPaused);
            Assert.True(e.EnAPI_Pause(0));
            Assert.True(e.EnAPI_ThGetAllState(ref cm).bIsPaused);
            Assert.Equal("One", e.EnAPI_GetEngineChannel(graph).m_Caption);

            e.RecordPath = Path.Combine(Path.GetTempPath(), "backend-tests", Guid.NewGuid().ToString("N"));
            string rec = e.EnAPI_Record_ThStart(0, "clip", -1, 0);
            string file = rec.Substring(rec.IndexOf("||") + 2);
            Assert.True(File.Exists(file));
            Assert.True(e.GetRecordPossibility(0).m_bIsRecodingNow);
            Assert.Equal(file, e.GetRecordState(0, 0).m_FileName);
            e.EnAPI_Record_ThStop(0, 0);
            Assert.False(e.GetRecordPossibility(0).m_bIsRecodingNow);

            e.EnAPI_StopChannel(0);
            Assert.Equal(ENetworkConnectionStatus.Stopped, e.EnAPI_ThGetAllState(ref cm).Signal.m_NetworkStatus);
        }

        [Fact]
        public void EngineReportsAnUnregisteredLicenceAndTakesNoKey()
        {
            EngineStandInApi e = new EngineStandInApi();
            AboutEngineInfo about = e.GetAboutEngineInfo();
            Assert.Equal(ERegistrationState.NotRegistered, about.m_RegistrationState);
            Assert.NotEqual(EngineRegistrationState.ELongRegistrationState.sIsRegistered, e.Reg_GetStatus().m_LongState);
            EngineRegistrationParams p = new EngineRegistrationParams() { m_Name = "a", m_Key = "ABCDEF-ABCDEF-ABCDEF-ABCDEF-ABCDEF" };
            Assert.Equal(EngineRegistrationParams.EResult.InvalidRegistrationKey, e.Reg_Set(p));
        }

        [Fact]
        public void StoreAnswersUnpaid()
        {
            StoreStandIn.StoreStandInManager store = new StoreStandIn.StoreStandInManager();
            store.OnStart();
            Assert.Equal(CPC.UI.PurchasesManager.EState.PurchasesReceived, store._State);
            store.DoPurchase2();
            store.DoRestore();
            Assert.False(CPC.UI.PurchasesManager.IsPremiumUser);
            Assert.Equal(1, store.RefusedPurchases);
        }

        [Fact]
        public void ActivationServerRefusesAndGivesNoKey()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            using (ActivationServer.ActivationServerStandIn server = new ActivationServer.ActivationServerStandIn(port))
            {
                server.Start();
                string dir = Path.Combine(Path.GetTempPath(), "backend-tests", Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(dir);
                Tools.NetIniFile ini = new Tools.NetIniFile(NoPCL.API.Owner.Folder_FromPath(dir).OpenFileInfo("UIOptions.ini"));
                OnlineActivation.ServerRequestParams p = new OnlineActivation.ServerRequestParams() { CDID = "ABCDEF-ABCDEF-ABCDEF-ABCDEF-ABCDEF", IsFirstActivation = true };
                bool blocked = false;
                string noServer = OnlineActivation._m.ServerRequest(ini, p, ref blocked);
                Assert.False(string.IsNullOrEmpty(noServer));
                Assert.Equal("", p.ResultKey);

                ini.WriteString("Registration", OnlineActivation.ServerKey, server.Url + "activate");
                string answer = OnlineActivation._m.ServerRequest(ini, p, ref blocked);
                Assert.Equal(ActivationServer.ActivationServerStandIn.RefusalMessage, answer);
                Assert.Equal("", p.ResultKey);
                Assert.False(blocked);
                Assert.Equal(1, server.Requests);
            }
        }
    }
}
