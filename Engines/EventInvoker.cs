using System;

namespace LorroMex.PelveLix.Client.Engines
{
	/// <summary>
	/// Provides methods to invoke event handlers on the right thread.
	/// </summary>
	internal sealed class EventInvoker
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		private EventInvoker()
		{
		}


		/// <summary>
		/// Invokes the event handler.
		/// </summary>
		/// <param name="method">The delegate to invoke.</param>
		/// <param name="args">The arguments to pass.</param>
		public static void Invoke(Delegate method, params object[] args)
		{
			if(method != null)
			{
				Delegate[] delegates = method.GetInvocationList();

				if(delegates.Length > 0)
				{
					for(int i = 0; i < delegates.Length; ++i)
					{
						Delegate handler = delegates[i];

						// Handlers whose target implements ISynchronizeInvoke run synchronously on
						// that target's thread, the others on the caller's thread. They run in
						// order, and an exception stops the remaining ones.
						if(handler.Target is System.ComponentModel.ISynchronizeInvoke)
						{
							((System.ComponentModel.ISynchronizeInvoke) handler.Target).Invoke(handler, args);
						}
						else
						{
							handler.DynamicInvoke(args);
						}
					}
				}
			}
		}
	}
}
