/*
 * Manages one TCP connection. Open connects with a timeout and applies the same timeout to reads
 * and writes. Send writes raw bytes. SyncSend writes an ASCII command, reads one reply into
 * RecvBuffer and RecvStr, and checks the reply for NAK. Close releases the stream and the client.
 * Send and SyncSend use NetStream directly, so a successful Open must come first, and their write
 * or read errors propagate to the caller.
 */
using System;
using System.Net.Sockets;
using Livet;
using System.Diagnostics;
using System.Linq;

namespace DalteRix.Models
{
    public class PortModel : NotificationObject
    {

        private bool _isSendLog;
        /// <summary>
        /// Holds exactly the bytes of the last SyncSend reply, sized to what was read.
        /// </summary>
        public  byte[] RecvBuffer;

        public TcpClient TcpObj { get; set; }
        public NetworkStream NetStream { get; set; }
        private bool _isCon;
        public bool isCon
        {
            get { return _isCon; }
            set {
                if (_isCon == value)
                    return;
                _isCon = value;
                RaisePropertyChanged("isCon");
            } 
        }
        public string RecvStr { get; set; }
        public bool isEnableSendLog
        {
            get { return _isSendLog; }
            set
            {
                if (_isSendLog == value)
                    return;
                _isSendLog = value;
            }
        }

        public PortModel()
        {
        }


        /// <summary>
        /// Closes the stream before the client and logs any error. isCon is false afterward, so the
        /// method always returns false.
        /// </summary>
        public bool Close()
        {
            try
            {
                if (NetStream != null)
                {
                    NetStream.Close();
                    NetStream.Dispose();
                    NetStream = null;
                    Log.GetInstance().Out(string.Format("NetStream Close Success"), Log.Level.Debug);
                }

                if (TcpObj != null)
                {
                    TcpObj.Close();
                    TcpObj.Dispose();
                    TcpObj = null;
                    Log.GetInstance().Out(string.Format("TCP Socket Close Success"), Log.Level.Debug);
                }
            }
            catch (Exception e)
            {
                Log.GetInstance().Out(e.Message, Log.Level.Error);
            }
            this.isCon = false;

            return this.isCon;
        }

        /// <summary>
        /// aTimeOut is in milliseconds and bounds the connect and every later read and write.
        /// Returns isCon: true on success, false after any failure.
        /// </summary>
        public bool Open(string aIP, int aPort, int aTimeOut)
        {
            try
            {
                Log.GetInstance().Out(string.Format("[{0}][{1}] Open Start", aIP, aPort), Log.Level.Debug);
                TcpObj = new TcpClient();
                TcpObj.ReceiveTimeout = aTimeOut;
                TcpObj.SendTimeout = aTimeOut;
                // Wait returns false when the connect has not finished in time, for example within
                // 3000 ms. A connect that fails sooner instead throws an AggregateException whose
                // InnerException carries the socket error, which the detailed message below logs.
                if (!TcpObj.ConnectAsync(aIP, aPort).Wait(aTimeOut))
                {
                    TcpObj.Close();
                    throw new Exception(string.Format("[{0}:{1}] Connection TimeOUT [{2}]ms", aIP, aPort, aTimeOut));
                }
                NetStream = TcpObj.GetStream();
                NetStream.ReadTimeout = aTimeOut;
                NetStream.WriteTimeout = aTimeOut;
                isCon = true;
                isEnableSendLog = true;

                Log.GetInstance().Out(string.Format("[{0}] Open Success[{1}]", aIP, aPort), Log.Level.Debug);
            }
            catch (Exception e)
            {
                // Disposes whatever was opened so far and clears both references, so a failed Open
                // leaves no half-open state.
                Close();

                String tmp;
                if (e.InnerException != null)
                {
                    tmp = string.Format("[{0}]\n detail：[{1}]\n exception：[{2}]", e.Message, e.InnerException.Message, e.ToString());
                }
                else
                {
                    tmp = string.Format("[{0}]", e.Message);
                }
                Log.GetInstance().Out(tmp, Log.Level.Error);

                isCon = false;
            }
            return isCon;
        }


        public bool Send(byte[] buffer, int offset, int size)
        {
            Stopwatch sw = Stopwatch.StartNew();

            NetStream.Write(buffer, offset, size);
            // Logs at most the first five bytes as ASCII text; a 3-byte send shows three
            // characters.
            String head = System.Text.Encoding.ASCII.GetString(buffer, offset, Math.Min(5,size));

            Log.GetInstance().Out(string.Format("Send()len[{0}] [{1}]ms [{2}]", size, sw.ElapsedMilliseconds, head), Log.Level.Info);

            Log.GetInstance().Out(string.Format("sned:{0}", Util.ToHexString(buffer.Skip(offset).ToArray(), size)), Log.Level.Info);
            return true;
        }

        /// <summary>
        /// Returns false only for a NAK reply. A peer that has closed makes Read return 0, which
        /// leaves RecvBuffer and RecvStr empty and returns true.
        /// </summary>
        public bool SyncSend(String aStr)
        {
            Stopwatch sw = Stopwatch.StartNew();
            Byte[] sendByte = System.Text.Encoding.ASCII.GetBytes(aStr);
            int size = sendByte.Length;

            NetStream.Write(sendByte, 0, size);

            Log.GetInstance().Out(string.Format("Send()len[{0}] [{1}]ms \n---send---\n{2}", size, sw.ElapsedMilliseconds, aStr), Log.Level.Info);
            Log.GetInstance().Out(string.Format("sned:{0}", Util.ToHexString(sendByte, size)), Log.Level.Debug);

            Int32 len = 0;
            {
                Byte[] recvByte = new Byte[256];
                // One Read returns as soon as any data arrives, up to 256 bytes. A longer or split
                // reply is only partly captured, and the remaining bytes stay in the stream for
                // the next read.
                len = NetStream.Read(recvByte, 0, 256);

                RecvBuffer = new Byte[len];
                Array.Copy(recvByte, RecvBuffer, len);

                RecvStr = System.Text.Encoding.ASCII.GetString(recvByte, 0, len);
                Log.GetInstance().Out(string.Format("Recv() Renesas Respons [{0}]ms \n---recv---\n{1}", sw.ElapsedMilliseconds, RecvStr), Log.Level.Info);

                // A reply that holds NAK anywhere, its start included, is a failure.
                if (0 <= RecvStr.IndexOf("NAK"))
                {
                    Log.GetInstance().Out(string.Format("NAK Recv!"), Log.Level.Error);
                    return false;
                }
            }

            return true;
        }
    }
}
