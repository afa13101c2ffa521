/*
 * Keeps one TCP session with a game server, sending serialized messages and raising an event for
 * each message it receives. ConnectToServer starts a connection thread. That thread opens the
 * socket, then starts a receive thread and a keep-alive thread. Those two threads and callers of
 * SendMessage share one network stream, and writes to it are serialized by a lock. The
 * m_GameRunning flag is the shared stop signal: clearing it ends both loops, and any failed read
 * or send clears it and raises OnServerDisconnect.
 */
using System;
using System.Threading;
using System.Net.Sockets;
using General;

namespace MonopolXP
{
	public class CommunicationModule
	{
		private static DateTime time = DateTime.Now;
		/// <summary>
		/// New data was received
		/// </summary>
		private MessageReceiveEventHandler delegateOnMessageReceived;
		
		public event MessageReceiveEventHandler OnMessageReceived
		{
			// Lock-free subscribe: read the current delegate, build a combined one, and publish it
			// only if no other thread swapped the field meanwhile; otherwise retry from the value
			// CompareExchange returned.
			add {MessageReceiveEventHandler tempEventHandler = delegateOnMessageReceived;
				 MessageReceiveEventHandler originalEventHandler;
				 do
				 {
					 originalEventHandler = tempEventHandler;
					 MessageReceiveEventHandler newEventHandler = (MessageReceiveEventHandler)Delegate.Combine(originalEventHandler, value);
					 tempEventHandler = System.Threading.Interlocked.CompareExchange(ref delegateOnMessageReceived, newEventHandler, originalEventHandler);
				 } while (!ReferenceEquals(tempEventHandler, originalEventHandler));}
			// Same compare-and-swap retry as add, but removing the handler, so concurrent
			// subscribes and unsubscribes are never lost.
			remove {MessageReceiveEventHandler tempEventHandler = delegateOnMessageReceived;
					MessageReceiveEventHandler originalEventHandler;
					do
					{
						originalEventHandler = tempEventHandler;
						MessageReceiveEventHandler newEventHandler = (MessageReceiveEventHandler)Delegate.Remove(originalEventHandler, value);
						tempEventHandler = System.Threading.Interlocked.CompareExchange(ref delegateOnMessageReceived, newEventHandler, originalEventHandler);
					} while (!ReferenceEquals(tempEventHandler, originalEventHandler));}
		}

		/// <summary>
		/// connection with server is lost
		/// </summary>
		private EventHandler delegateOnServerDisconnect;

		public event EventHandler OnServerDisconnect
		{
			add {EventHandler tempEventHandler = delegateOnServerDisconnect;
				 EventHandler originalEventHandler;
				 do
				 {
					 originalEventHandler = tempEventHandler;
					 EventHandler newEventHandler = (EventHandler)Delegate.Combine(originalEventHandler, value);
					 tempEventHandler = System.Threading.Interlocked.CompareExchange(ref delegateOnServerDisconnect, newEventHandler, originalEventHandler);
				 } while (!ReferenceEquals(tempEventHandler, originalEventHandler));}
			remove {EventHandler tempEventHandler = delegateOnServerDisconnect;
					EventHandler originalEventHandler;
					do
					{
						originalEventHandler = tempEventHandler;
						EventHandler newEventHandler = (EventHandler)Delegate.Remove(originalEventHandler, value);
						tempEventHandler = System.Threading.Interlocked.CompareExchange(ref delegateOnServerDisconnect, newEventHandler, originalEventHandler);
					} while (!ReferenceEquals(tempEventHandler, originalEventHandler));}
		}

		/// <summary>
		/// Called on the receive thread to build the first message sent after connecting, when
		/// handshaking is off.
		/// </summary>
		public GetFirstMessageDelegate m_GetFirstMessage;
		/// <summary>
		/// the IP of the game-server to connect to
		/// </summary>
		private string m_ServerIP;

		/// <summary>
		/// MessageFactory to use
		/// </summary>
		private MessageFactory m_MessageFactory;

		/// <summary>
		/// the socket connecting to the game server
		/// </summary>
		private TcpClient m_Client;

		/// <summary>
		/// the thread running receiveData
		/// </summary>
		private Thread m_ReceiveThread;

		/// <summary>
		/// The thread running keep alive
		/// </summary>
		private Thread m_KeepAliveThread;

		/// <summary>
		/// the network stream belonging to the socket
		/// </summary>
		private NetworkStream m_MessageStream;

		private int m_Port;

		/// <summary>
		/// When false, ReceiveData sends the m_GetFirstMessage result before reading anything.
		/// </summary>
		private bool m_HandShaking;

		// thread used for connecting to the server
		private Thread m_ConnectionThread;

		//are we running the game?
		private bool m_GameRunning = true;

		//one message at a time on the stream (keep alive, receive and UI threads all send)
		private readonly object m_SendLock = new object();

		public CommunicationModule(MessageFactory a_MessageFactory, GetFirstMessageDelegate a_FirstMessageDelegate)
		{
			m_MessageFactory = a_MessageFactory;
			m_GetFirstMessage = a_FirstMessageDelegate;
		}


		/// <summary>
		/// Only clears the flag; the receive and keep-alive loops notice it on their next pass, and
		/// the keep-alive thread then closes the socket.
		/// </summary>
		public void UnInitialize()
		{
			m_GameRunning = false;			
		}

		/// <summary>
		/// Receive messages from our old friend -the game- server
		/// This function runs in a seperate thread
		/// </summary>
		private void ReceiveData()
		{
			byte[] data = new byte[8192];
			
			int bytesRead = 0;
			m_MessageStream = m_Client.GetStream();

			// The greeting goes out before the read loop so the server sees it first.
			if(m_HandShaking == false)
			{
				Message hello = m_GetFirstMessage();
				SendMessage(hello);
			}

			Thread.Sleep(25);
			
			// messageStart and lastMessageComplete carry a partially received message across
			// reads: the unparsed tail stays in dataStream and the next read is appended after it.
			long messageStart = 0;
			bool lastMessageComplete = true;

			ByteStream dataStream = new ByteStream();

			while (m_GameRunning)
			{
				try
				{
					bytesRead = 0;
					// Read is called only when data is waiting, so the loop polls every 25 ms
					// instead of blocking and can notice m_GameRunning going false.
					if(m_MessageStream.DataAvailable)
						bytesRead = m_MessageStream.Read(data, 0, data.Length);

					if(bytesRead > 0)
					{
						// A fresh buffer is used only when every earlier message was fully
						// consumed; otherwise the new bytes go at the end of the old buffer.
						if(lastMessageComplete)
						{
							dataStream =  new ByteStream();
							dataStream.ResetPosition();
						}
						else
							dataStream.Position = dataStream.Length;
						dataStream.Write(data, 0, bytesRead);
						dataStream.ResetPosition();		
						
						while(dataStream.Position < dataStream.Length)
						{
							// After an incomplete message, parsing rewinds to its length prefix so
							// the whole frame is read again with the new bytes present.
							if(!lastMessageComplete)
								dataStream.Position = messageStart;

							lastMessageComplete = true;
							messageStart = dataStream.Position;

							// Each frame is a ushort byte count followed by that many bytes, so a
							// single message is at most 65535 bytes.
							int messSize = dataStream.ReadUshort();

							byte[] msg = new byte[messSize];

							// Example: a length of 10 with only 6 bytes after the prefix fails
							// this test, so parsing stops with messageStart at the prefix and
							// waits for the next read.
							if(messSize + dataStream.Position > dataStream.Length)
							{
								lastMessageComplete = false;
								break;
							}
							
							dataStream.Read(msg,0,messSize);
							ByteStream messageStream = new ByteStream();
							messageStream.Write(msg, 0, messSize);
							// Each frame body is copied into its own stream, so the factory cannot
							// read past the end of the message.
							Message mess = m_MessageFactory.ByteStreamToMessage(messageStream);

							if(mess == null)
								if(SystemLogger.Logger != null)
									SystemLogger.Logger.AddLog("Critical! Message == null, Communication Module", true);

							if(delegateOnMessageReceived != null)
							{
								delegateOnMessageReceived(this, new MessageListenerEventArgs(mess));
							}
						}
					}
					Thread.Sleep(25);
				}
				catch(Exception)
				{
					UnInitialize();
					FireDisconnectedEvent();
					return;
				}
			}
		}

		private void FireDisconnectedEvent()
		{
			if(delegateOnServerDisconnect != null)
			{
				delegateOnServerDisconnect(this, System.EventArgs.Empty);
			}
		}

		private void KeepAlive()
		{
			KeepAliveMessage keepalive = new KeepAliveMessage();

			Thread.Sleep(1000);

			while (m_GameRunning)
			{
				// The ID is reread on every pass, so a player ID assigned after connecting is used
				// in later keep-alives.
				keepalive.UserID = Message.m_OwnPlayerID;
				SendMessage(keepalive);
				Thread.Sleep(1000);
			}
			// Runs once the loop ends, so clearing m_GameRunning also closes the socket from this
			// thread.
			m_Client.Close();
		}

		public void SendMessage(Message a_Message)
		{
			time = DateTime.Now;
			try
			{
				// Serialization happens outside the lock; only the write to the shared stream is
				// serialized.
				ByteStream byteStreamToSend = new ByteStream();
				m_MessageFactory.MessageToByteStream(a_Message, byteStreamToSend);
				byte[] byteArrayToSend = new byte[byteStreamToSend.Length];
				byteStreamToSend.ResetPosition();

				int readData = byteStreamToSend.Read(byteArrayToSend, 0, byteArrayToSend.Length);

				lock(m_SendLock)
				{
					m_MessageStream.Write(byteArrayToSend, 0, readData);
				}
			}
			catch(Exception)
			{
				UnInitialize();
				
				// Closing the stream makes the receive thread's next read fail so it can exit. The
				// join is skipped when the failing send runs on the receive thread itself, because
				// a thread cannot join itself.
				if(null != m_ReceiveThread)
				{
					m_MessageStream.Close();
					if (m_ReceiveThread.IsAlive && m_ReceiveThread != Thread.CurrentThread)
						m_ReceiveThread.Join();
				}	
				
				FireDisconnectedEvent();
			}
		}

		public virtual void ConnectToServer(string a_IPAddress, int a_Port, bool a_HandShaking, bool a_Watch)
		{
			m_GameRunning = true;
			m_ServerIP = a_IPAddress;
			m_Watch = a_Watch;
            Port = a_Port;
			m_HandShaking = a_HandShaking;
			// Waits for any earlier connection attempt to finish, so only one thread replaces
			// m_Client and the worker threads at a time.
			if(m_ConnectionThread != null)
				if(m_ConnectionThread.IsAlive)
					m_ConnectionThread.Join();

			m_ConnectionThread = new Thread(new ThreadStart(ConnectionToServer));
			m_ConnectionThread.Start();
		}

		private void ConnectionToServer()
		{
			if(m_Client != null)
				m_Client.Close();

			try
			{
				// This constructor resolves the host and connects synchronously, so this thread
				// blocks until the connection succeeds or throws.
				m_Client = new TcpClient(m_ServerIP, Port);
			}
			catch(Exception)
			{
				if(SystemLogger.Logger != null)
					SystemLogger.Logger.AddLog("Can't connect to game server", true);
				FireDisconnectedEvent();
				return;
			}
					
			//all went well, start new thread to receive data
			if(null != m_ReceiveThread)
			{
				// Closing the old stream forces the old receive loop into its catch block, which
				// clears m_GameRunning; the flag is set back to true after the join so the new
				// threads keep running.
				m_MessageStream.Close();
				if (m_ReceiveThread.IsAlive)
					m_ReceiveThread.Join();
				//the old receive thread stopped the old session; the new one runs
				m_GameRunning = true;
			}	
				
			m_ReceiveThread = new Thread(new ThreadStart(ReceiveData));
			m_ReceiveThread.Start();

			if(null != m_KeepAliveThread)
			{
				m_KeepAliveThread.Abort();
			}
			// A new keep-alive thread is started for every connection, and it sends over the new
			// stream.
			m_KeepAliveThread = new Thread(new ThreadStart(KeepAlive));
			m_KeepAliveThread.Start();
		}

		public string ServerIP
		{
			get
			{
				return m_ServerIP;
			}
			set
			{
				m_ServerIP = value;
			}
		}
		public int Port
		{
			get
			{
				return m_Port;
			}
			set
			{
				m_Port = value;
			}
		}

		protected bool m_Watch;
	}

	/// <summary>
	/// Carries one decoded message to OnMessageReceived subscribers; the message can be null when
	/// the factory could not decode a frame.
	/// </summary>
	public class MessageListenerEventArgs : EventArgs
	{
		private Message m_Message;

		public MessageListenerEventArgs(Message a_Message) : base()
		{
			m_Message = a_Message;
		}

		public Message Message
		{
			get
			{
				return m_Message;
			}
			set
			{
				m_Message = value;
			}
		}
	}

	public delegate Message GetFirstMessageDelegate();

	// message receive event handler definition:
	public delegate void MessageReceiveEventHandler(object sender, MessageListenerEventArgs e);
}
