using DalteRix.Models;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace DalteRix.Tests
{
    public class PortModelTests
    {
        /// <summary>Plays the unit: reads one command and answers it with reply.</summary>
        private static async Task<string> Answer(NetworkStream stream, string reply)
        {
            byte[] buffer = new byte[256];
            int len = await stream.ReadAsync(buffer, 0, buffer.Length);
            byte[] answer = Encoding.ASCII.GetBytes(reply);
            await stream.WriteAsync(answer, 0, answer.Length);
            return Encoding.ASCII.GetString(buffer, 0, len);
        }

        [Fact]
        public async Task SyncSendDeliversTheCommandAndJudgesTheReply()
        {
            TcpListener unit = new TcpListener(IPAddress.Loopback, 0);
            unit.Start();
            try
            {
                PortModel port = new PortModel();
                Assert.True(port.Open("127.0.0.1", ((IPEndPoint)unit.LocalEndpoint).Port, 3000));
                using (TcpClient peer = await unit.AcceptTcpClientAsync())
                {
                    NetworkStream stream = peer.GetStream();

                    Task<string> received = Answer(stream, "rdflp A 0000 00 OK \r");
                    Assert.True(port.SyncSend("rdflp S 0000 00 NC ,1 \r"));
                    Assert.Equal("rdflp S 0000 00 NC ,1 \r", await received);
                    Assert.Equal("rdflp A 0000 00 OK \r", port.RecvStr);

                    received = Answer(stream, "rrbot NAK \r");
                    Assert.False(port.SyncSend("rrbot S 0000 00 NC \r"));
                    await received;

                    received = Answer(stream, "NAK rrbot \r");
                    Assert.False(port.SyncSend("rrbot S 0000 00 NC \r"));
                    await received;
                }
                Assert.False(port.Close());
            }
            finally
            {
                unit.Stop();
            }
        }

        [Fact]
        public void OpenFailsWhenNobodyListens()
        {
            TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            int port = ((IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();

            PortModel model = new PortModel();
            Assert.False(model.Open("127.0.0.1", port, 3000));
            Assert.False(model.isCon);
        }
    }
}
