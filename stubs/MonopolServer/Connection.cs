// Stand-in for the MoneyPoly lobby and game servers, which are not part of this project.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using General;
using MonopolXP;

namespace MonopolServer
{
    public delegate void ConnectionMessageHandler(Connection a_Connection, Message a_Message);

    public delegate void ConnectionHandler(Connection a_Connection);

    /// <summary>
    /// One client connection, framed as CommunicationModule frames it: a ushort length, then the message
    /// coded by MessageFactory (checksum and XOR coding).
    /// </summary>
    public class Connection
    {
        private static MessageFactory m_MessageFactory = new MessageFactory();

        private TcpClient m_Client;
        private NetworkStream m_Stream;
        private string m_Name;
        private object m_SendLock = new object();
        private ConnectionMessageHandler m_OnMessage;
        private ConnectionHandler m_OnClosed;

        public Connection(TcpClient a_Client)
        {
            m_Client = a_Client;
            m_Stream = a_Client.GetStream();
            m_Name = a_Client.Client.RemoteEndPoint.ToString();
        }

        /// <summary>
        /// Accepts connections on 127.0.0.1:a_Port on a thread of its own.
        /// </summary>
        public static void Listen(int a_Port, ConnectionHandler a_OnAccept)
        {
            TcpListener l_Listener = new TcpListener(IPAddress.Loopback, a_Port);
            l_Listener.Start();

            Thread l_Thread = new Thread(delegate()
            {
                while (true)
                {
                    TcpClient l_Client = l_Listener.AcceptTcpClient();
                    a_OnAccept(new Connection(l_Client));
                }
            });
            l_Thread.IsBackground = true;
            l_Thread.Start();
        }

        public void Start(ConnectionMessageHandler a_OnMessage, ConnectionHandler a_OnClosed)
        {
            m_OnMessage = a_OnMessage;
            m_OnClosed = a_OnClosed;

            Thread l_Thread = new Thread(ReceiveData);
            l_Thread.IsBackground = true;
            l_Thread.Start();
        }

        public string Name
        {
            get { return m_Name; }
        }

        public void Send(Message a_Message)
        {
            ByteStream l_Stream = new ByteStream();
            m_MessageFactory.MessageToByteStream(a_Message, l_Stream);
            byte[] l_Bytes = l_Stream.ToArray();

            lock (m_SendLock)
            {
                try
                {
                    m_Stream.Write(l_Bytes, 0, l_Bytes.Length);
                }
                catch (Exception)
                {
                    Close();
                }
            }
        }

        public void Close()
        {
            m_Client.Close();
        }

        private void ReceiveData()
        {
            byte[] l_Length = new byte[2];

            try
            {
                while (ReadAll(l_Length))
                {
                    int l_Size = l_Length[0] | (l_Length[1] << 8);
                    byte[] l_Data = new byte[l_Size];
                    if (!ReadAll(l_Data))
                    {
                        break;
                    }

                    ByteStream l_MessageStream = new ByteStream();
                    l_MessageStream.Write(l_Data, 0, l_Size);
                    Message l_Message = m_MessageFactory.ByteStreamToMessage(l_MessageStream);
                    if (l_Message == null)
                    {
                        Program.Log(m_Name + ": a message that does not decode, dropped");
                        continue;
                    }

                    try
                    {
                        m_OnMessage(this, l_Message);
                    }
                    catch (Exception l_Exception)
                    {
                        Program.Log(m_Name + ": " + l_Message.MessageType + " failed: " + l_Exception.Message);
                    }
                }
            }
            catch (Exception)
            {
            }

            Close();
            m_OnClosed(this);
        }

        private bool ReadAll(byte[] a_Buffer)
        {
            int l_Read = 0;
            while (l_Read < a_Buffer.Length)
            {
                int l_Count = m_Stream.Read(a_Buffer, l_Read, a_Buffer.Length - l_Read);
                if (l_Count <= 0)
                {
                    return false;
                }
                l_Read += l_Count;
            }
            return true;
        }
    }
}
