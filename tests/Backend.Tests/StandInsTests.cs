using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using ProgDvbCommon.Registration;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// The program's online activation asks the activation server (its stand-in refuses) and
    /// takes no key from a refusal.
    /// </summary>
    public class StandInsTests
    {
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
