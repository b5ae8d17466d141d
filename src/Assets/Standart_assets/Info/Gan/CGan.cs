/*
 * Queues analytics events, keeps the queue in statistics.dat, and sends it through the analytics
 * plugin after a connection check succeeds. The constructor loads the saved queue and stored
 * version, queues an install or update event if the version changed, adds a run event, then saves
 * and calls trySend(). Each public event method follows the same order of add, save, then trySend,
 * so the event is on disk before sending starts. process(), which the game calls every second
 * frame, moves from the connection check to sending and back to idle.
 */
using System.IO;
using System.Collections.Generic;

public class CGan
{
	/// <summary>
	/// One queued event; its version comes from the running build when it is created, but load()
	/// replaces it with the stored one.
	/// </summary>
	public class CStatisticMessage
	{
		public string gameVersion;
		public string action;
		public string property;
		public int value;
		
		public CStatisticMessage(string action, string property, int value)
		{
			this.gameVersion = CGan.getGameVersion();
			this.action = action;
			this.property = property;
			this.value = value;
		}
						
		public bool selfSend()
		{
			return Plugins.getGan().trackEvent(gameVersion, action, property, value);
		}

		/// <summary>
		/// The field order must match load().
		/// </summary>
		public void save(BinaryWriter bin)
		{
			bin.Write(gameVersion);
			bin.Write(action);
			bin.Write(property);
			bin.Write(value);
		}

		public void load(BinaryReader bin)
		{
			gameVersion = bin.ReadString();
			action = bin.ReadString();
			property = bin.ReadString();
			value = bin.ReadInt32();			
		}
	};

	/// <summary>
	/// NONE is idle. trySend() starts CHECK_CONNECT, a successful check leads to SEND, and SEND
	/// always returns to NONE.
	/// </summary>
	private enum E_STATE
	{
		NONE,
		CHECK_CONNECT,
		SEND,
		CHECK_SEND
	}

	private const int LEVELS = 40;
	
    private const int FORMAT_VERSION = 0;

	/// <summary>
	/// The version stored with the queue, compared with getGameVersion() to detect installs and
	/// updates; an empty value means no earlier run was recorded.
	/// </summary>
	private static string gameVersion = string.Empty;
	
	public LinkedList <CStatisticMessage> messagesToSend;

	private bool needDispatch;

	private E_STATE state;	

	private CGame game;

	/// <summary>
	/// Upper limit on the messages save() writes. The oldest messages at the head are kept and the
	/// rest are left out of the file.
	/// </summary>
	private int MAX_STATISTIC_MESSAGES = 25000;

	public CGan(CGame _game)
	{
		this.game = _game;	
		
		messagesToSend = new LinkedList<CStatisticMessage>();

		gameVersion = string.Empty;
		
		load();
		// An empty stored version means no statistics file was read and is reported as install; a
		// different non-empty version is reported as update.
		if (getGameVersion() != gameVersion)
		{
			if (string.IsNullOrEmpty(gameVersion))
			{
				messagesToSend.AddLast(new CStatisticMessage("System", "install", 0));
			}
			else
			{
				messagesToSend.AddLast(new CStatisticMessage("System", "update", 0));
			}
			gameVersion = getGameVersion();
		}
		
		messagesToSend.AddLast(new CStatisticMessage("System", "run", 1));
		save();			
		trySend();
	}
	
	public void get_game()
	{
		messagesToSend.AddLast(new CStatisticMessage("System", "get_the_game", 1));
		save();	
		trySend();
	}
	
	public void get_vote()
	{
		messagesToSend.AddLast(new CStatisticMessage("System", "vote", 1));
		save();	
		trySend();
	}

    public void process()
	{
		if (state == E_STATE.NONE)
		{
			return;
		}		
		
		// Any result other than SUCCESS or FAIL leaves the state unchanged, so the check is polled
		// again on the next call.
		if (state == E_STATE.CHECK_CONNECT)
		{
			if (game.getCon().getResult() == E_RESULT.SUCCESS)
			{
				state = E_STATE.SEND;
			} 
			else  if (game.getCon().getResult() == E_RESULT.FAIL)
			{
				state = E_STATE.NONE;
			}
		} 
		else if (state == E_STATE.SEND)
        {
            needDispatch = false;
            LinkedListNode <CStatisticMessage> _enumerator;
            //ограничим на 100 чтоб не отвалилось приложения
            int _count = 0;
            if (messagesToSend.Count > 0)
            {
	        	needDispatch = true;
                // Sends from the oldest message onward. A failed trackEvent stops the loop and
                // clears needDispatch, so nothing is removed in this round.
                for (_enumerator = messagesToSend.First; _enumerator != null && _count < 100; _enumerator = _enumerator.Next)
	            {
	                _count++;
	                if (!_enumerator.Value.selfSend())
	                {
	                    needDispatch = false; break;
	                }
	            }
            }

            // The _count messages are removed from the head only when every attempted message was
            // tracked and dispatch() succeeds. For example, with 250 queued, 100 are sent and
            // removed, and 150 wait for a later trySend().
            if (needDispatch && Plugins.getGan().dispatch())
            {
                for (; _count > 0; _count--)
                {
		        	messagesToSend.RemoveFirst();
                }
            }

            // Returns to idle even when messages remain; sending resumes only at the next
            // trySend().
            state = E_STATE.NONE;
        }
    }

	/// <summary>
	/// File layout is an int FORMAT_VERSION, the version string, an int count, then each message's
	/// strings and value; load() expects the same order. With 30000 queued, the count written is
	/// 25000 and the loop stops after the first 25000 messages.
	/// </summary>
	public void save()
	{
		FileStream stream = null;
        try
        {
	        stream = File.Open(Platform.getSavePath() + "/statistics.dat", FileMode.Create);
	        BinaryWriter writer = new BinaryWriter(stream);
	        writer.Write(FORMAT_VERSION);
	        writer.Write(gameVersion);
	        LinkedListNode <CStatisticMessage> _enumerator;

	        int _count = messagesToSend.Count;
	        bool _overflow = false;
	        if (_count <= MAX_STATISTIC_MESSAGES)
	        {
	        	writer.Write(_count);
	        }
	        else
	        {
	        	_count = MAX_STATISTIC_MESSAGES;
	        	_overflow = true;
	        	writer.Write(_count);	        	
	        }

	        if (messagesToSend.Count > 0)
	        {
	        	_enumerator = messagesToSend.First;
		        while (_enumerator != null)
		        {
		            _enumerator.Value.save(writer);
		            _enumerator = _enumerator.Next;
		            if (_overflow)
		            {
		            	_count--;
		            	if (_count <= 0)
		            	{
		            		break;
		            	}
		            }
		        }
	        }
	        stream.Close();
		}
		catch (System.Exception e)
		{
			if (stream != null)
			{
				stream.Close();
			}
			Fwk.error("Can't save statistics to file\n" + e.ToString());
		}	
	}

	/// <summary>
	/// Ignored while a check or send is already running, so repeated events in that time only add
	/// to the queue.
	/// </summary>
	private void trySend()
	{
		if (state == E_STATE.NONE)
		{
			state = E_STATE.CHECK_CONNECT;
			game.getCon().check();
		}
	}

	/// <summary>
	/// The leading format int is read and skipped. Messages read before an exception stay queued; a
	/// missing file leaves both the queue and the version empty.
	/// </summary>
	private void load()
	{
		FileStream stream = null;
		try
		{
	        if (File.Exists(Platform.getSavePath() + "/statistics.dat"))
	        {
		        stream = File.Open(Platform.getSavePath() + "/statistics.dat", FileMode.Open, FileAccess.Read);
		        BinaryReader reader = new BinaryReader(stream);
		        reader.ReadInt32();
		        gameVersion = reader.ReadString();

		        int _count = reader.ReadInt32();
		        if (_count > 0)
		        {
			        for (; _count > 0; _count--)
			        {
			        	CStatisticMessage message = new CStatisticMessage(string.Empty, string.Empty, 0);
			        	message.load(reader);			        	
					    messagesToSend.AddLast(message);
			        }
		        }
		        stream.Close();
			}
		}
		catch (System.Exception e)
		{
			if (stream != null)
			{
				stream.Close();
			}
			Fwk.error("Can't load statistics to file\n" + e.ToString());
		}	
	}

	/// <summary>
	/// The bundle version and the platform joined by an underscore, for example 1.2_ANDROID.
	/// </summary>
	public static string getGameVersion()
	{
		return Plugins.getService().getBundleVersion() + "_" + Platform.getCurrent();
	}
}
