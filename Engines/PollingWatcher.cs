using System;
using System.Collections;
using System.Threading;
using LorroMex.SpyWatcher;
using LorroMex.PelveLix.Client.Common;

namespace LorroMex.PelveLix.Client.Engines
{
	/// <summary>
	/// A watcher that reads what it watches at an interval and reports each item that is new or
	/// changed since the last read. Checking at startup reports everything the first read finds;
	/// otherwise the first read only learns what is there.
	/// </summary>
	internal abstract class PollingWatcher : IWatcher
	{
		private readonly int _interval;
		private readonly object _polling = new object();
		private bool _checkAtStartup = true;
		private Timer _timer;
		private IDictionary _known;

		public event ChangedEventHandler Changed;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="interval">Milliseconds between two reads.</param>
		protected PollingWatcher(int interval)
		{
			_interval = interval;
		}

		/// <summary>
		/// Gets whether the watcher runs.
		/// </summary>
		public bool IsWatching
		{
			get{ return _timer != null;}
		}

		/// <summary>
		/// Gets or sets whether the first read reports what it finds.
		/// </summary>
		public bool CheckAtStartup
		{
			get{ return _checkAtStartup;}
			set{ _checkAtStartup = value;}
		}

		public void Start()
		{
			lock(_polling)
			{
				if(_timer == null)
				{
					_known = _checkAtStartup ? new Hashtable() : Read();
					_timer = new Timer(new TimerCallback(Poll), null, 0, _interval);
				}
			}
		}

		public void Stop()
		{
			lock(_polling)
			{
				if(_timer != null)
				{
					_timer.Dispose();
					_timer = null;
				}
			}
		}

		public void Dispose()
		{
			Stop();
		}

		/// <summary>
		/// Reads what is watched now: each item's identity with its state.
		/// </summary>
		protected abstract IDictionary Read();

		/// <summary>
		/// Describes the item of the given identity as a change.
		/// </summary>
		protected abstract ChangeArgs Describe(object item);

		private void Poll(object state)
		{
			ArrayList changes = new ArrayList();
			// A read that still runs, or a stop, makes this tick give way.
			if(!Monitor.TryEnter(_polling))
			{
				return;
			}

			try
			{
				if(_timer != null)
				{
					IDictionary now = Read();
					foreach(DictionaryEntry entry in now)
					{
						if(!_known.Contains(entry.Key) || !Equals(_known[entry.Key], entry.Value))
						{
							changes.Add(Describe(entry.Key));
						}
					}
					_known = now;
				}
			}
			catch(Exception e)
			{
				DebugLogger.WriteException(e);
			}
			finally
			{
				Monitor.Exit(_polling);
			}

			// Raised outside the lock: a handler on the form's thread may stop the watcher meanwhile.
			foreach(ChangeArgs change in changes)
			{
				EventInvoker.Invoke(Changed, this, change);
			}
		}
	}
}
