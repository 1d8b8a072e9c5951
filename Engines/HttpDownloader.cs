using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Threading;
using System.Collections;
using LorroMex.PelveLix.Client.Common;

namespace LorroMex.PelveLix.Client.Engines
{
	/// <summary>
	/// Provides methods to download file from HTTP Server.
	/// </summary>
	internal sealed class HttpDownloader
	{
		/// <summary>
		/// Progress callback event.
		/// </summary>
		public event HttpDownloadProgressHandler ProgressCallback;
		
		/// <summary>
		/// Complete callback event.
		/// </summary>
		public event HttpDownloadCompleteHandler CompleteCallback;

		/// <summary>
		/// URL.
		/// </summary>
		private Uri _url;

		/// <summary>
		/// The download job.
		/// </summary>
		private HttpDownloadJob _job;

		
		/// <summary>
		/// Gets or sets the URL to download.
		/// </summary>
		public Uri Url
		{
			get{ return _url;}
			set{ _url = value;}
		}
		
		
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="url">URL.</param>
		public HttpDownloader(Uri url)
		{
			_url = url;
		}


		/// <summary>
		/// Constructor
		/// </summary>
		public HttpDownloader()
		{
			
		}
		
		/// <summary>
		/// Downloads the data and passes it to the complete callback.
		/// </summary>
		public void Download()
		{
			// Does nothing without a complete handler or a URL. Otherwise it blocks the calling
			// thread until the whole body is read.
			if(CompleteCallback != null && _url != null)
			{
				_job = new HttpDownloadJob();
				byte[] result = _job.Download(Url, ProgressCallback);
				
				CompleteCallback(result);
			}
		}

		/// <summary>
		/// Cancels the job.
		/// </summary>
		public void Cancel()
		{
			// Only sets a flag that the response and read callbacks check. The web request itself
			// is not aborted.
			if(_job != null)
			{
				_job.Abort();
			}
		}

		#region -- Private Class: Response Information --

		/// <summary>
		/// Contains information about a HTTP Response
		/// </summary>
		private sealed class HttpDownloadInfo
		{
			#region -- Constants --

			/// <summary>
			/// Size of the Read Buffers.
			/// </summary>
			internal const int BUFFER_SIZE	= 1024; // 1K

			#endregion

			#region -- Member Variables --

			/// <summary>
			/// Buffer with downloaded data unknown length.
			/// </summary>
			public ArrayList dataBufferSlow;
			
			/// <summary>
			/// Buffer with downloaded data known length.
			/// </summary>
			public byte[] dataBufferFast;
			
			/// <summary>
			/// Buffer used to read each successive chunk from the response stream.
			/// </summary>
			public byte[] BufferRead = new byte[BUFFER_SIZE];
			
			/// <summary>
			/// How many bytes have been downloaded.
			/// </summary>
			public long bytesProcessed;
			
			/// <summary>
			/// Was the content-length header defined?
			/// </summary>
			public bool useFastBuffers = true;
			
			/// <summary>
			/// Length of the Data
			/// </summary>
			public long dataLength = -1;
			
			/// <summary>
			/// The Web Request.
			/// </summary>
			public WebRequest Request;
			
			/// <summary>
			/// The Response Stream of the Web Request.
			/// </summary>
			public Stream ResponseStream;
			
			/// <summary>
			/// Callback for progress notification.
			/// </summary>
			public HttpDownloadProgressHandler ProgressCallback;

			#endregion
		}
		#endregion

		/// <summary>
		/// Provides methods to download file from a HTTP server.
		/// </summary>
		private sealed class HttpDownloadJob
		{
			/// <summary>
			/// Wait handle.
			/// </summary>
			private ManualResetEvent allDone = new ManualResetEvent(false);


			/// <summary>
			/// Whether the job is aborted.
			/// </summary>
			private bool _isAborted;


			/// <summary>
			/// Downloads the file.
			/// </summary>
			/// <param name="url">URL source.</param>
			/// <param name="progressCB">Progress callback handler.</param>
			/// <returns>The data in byte array.</returns>
			public byte[] Download(Uri url, HttpDownloadProgressHandler progressCB)
			{
				// Reset the wait handle.
				allDone.Reset();

				// Create the main HTTP request.
				WebRequest webRequest = WebRequest.Create(url);
				// Authenticates to the server with the current user's credentials.
				webRequest.Credentials = CredentialCache.DefaultCredentials;

				// Setup the proxy.
				UserPreference userPref = AppSetting.Instance.UserPreference;
				if(userPref.UseProxy && StringHelper.ToLower(StringHelper.Convert(url)).IndexOf("https:") < 0)
				{
					string proxyServer = userPref.ProxyServer;
					if(!(StringHelper.ToLower(proxyServer)).StartsWith("http://"))
						proxyServer = "http://" + userPref.ProxyServer;
					
					webRequest.Proxy = new WebProxy(proxyServer, userPref.ProxyPort);
				}

				// Creates an object used to hold info while reading response.
				HttpDownloadInfo info = new HttpDownloadInfo();
				info.Request = webRequest;
				// Adding to the null field just stores progressCB, which may itself be null.
				info.ProgressCallback += progressCB;
				
				// Begin the async call to get the webserver response.
				webRequest.BeginGetResponse(new AsyncCallback(ResponseCallback), info);			
				// Released by ReadCallBack once the end of the stream is reached.
				allDone.WaitOne();

				// All done.
				if(info.useFastBuffers)
				{
					// Already trimmed to the byte count in ReadCallBack.
					return info.dataBufferFast;
				}
				else
				{
					// The ArrayList holds boxed bytes, copied out one at a time.
					byte[] res = new byte[info.dataBufferSlow.Count];
					for(int loop=0; loop<info.dataBufferSlow.Count; loop++)
					{
						res[loop] = (byte) info.dataBufferSlow[loop];
					}
					
					return res;
				}
			}
			
			
			/// <summary>
			/// Aborts the job.
			/// </summary>
			public void Abort()
			{
				_isAborted = true;
			}


			/// <summary>
			/// Response handler.
			/// </summary>
			/// <param name="ar">IAsyncResult.</param>
			private void ResponseCallback(IAsyncResult ar)
			{
				if(_isAborted)
				{
					return;
				}
				
				HttpDownloadInfo webRequestInfo = ar.AsyncState as HttpDownloadInfo;
				if(webRequestInfo == null)
				{
					return;
				}
				
				WebRequest webRequest = webRequestInfo.Request;

				// Grab the response.
				WebResponse webResponse = webRequest.EndGetResponse(ar);
				
				// handle Content-length.
				string contentLengthHeader = webResponse.Headers["Content-Length"];
				long contentLength = -1;
				if(!StringHelper.IsBlank(contentLengthHeader))
				{
					try
					{
						contentLength = Convert.ToInt64(contentLengthHeader, CultureInfo.InvariantCulture);
					}
					catch(FormatException)
					{
						contentLength = -1;
					}
					catch(OverflowException)
					{
						contentLength = -1;
					}
				}

				// A known length that fits an array uses a byte buffer. It starts at min(length,
				// 1024), so 5000 starts at 1024. A missing, unparsable or larger length uses the
				// ArrayList and leaves dataLength at -1, which is reported as the total.
				if(contentLength >= 0 && contentLength <= Int32.MaxValue)
				{
					webRequestInfo.dataLength = contentLength;
					webRequestInfo.dataBufferFast = new byte[Math.Min(contentLength, HttpDownloadInfo.BUFFER_SIZE)];
				}
				else
				{
					webRequestInfo.useFastBuffers = false;
					webRequestInfo.dataBufferSlow = new ArrayList(HttpDownloadInfo.BUFFER_SIZE);
				}
				
				if(_isAborted)
				{
					return;
				}

				// Start read process.
				Stream responseStream = webResponse.GetResponseStream();
				webRequestInfo.ResponseStream = responseStream;
				// Each read fills the shared BufferRead with at most 1024 bytes. Reads are chained
				// one at a time, so the buffer is copied before it is reused.
				responseStream.BeginRead(webRequestInfo.BufferRead, 0, HttpDownloadInfo.BUFFER_SIZE, new AsyncCallback(ReadCallBack), webRequestInfo);
			}


			/// <summary>
			/// Read handler.
			/// </summary>
			/// <param name="asyncResult">IAsyncResult.</param>
			private void ReadCallBack(IAsyncResult asyncResult)
			{
				if(_isAborted)
				{
					return;
				}

				HttpDownloadInfo responseInfo = (HttpDownloadInfo) asyncResult.AsyncState;
				Stream responseStream = responseInfo.ResponseStream;
				
				int read = responseStream.EndRead(asyncResult);
				if (read > 0)
				{
					if(responseInfo.useFastBuffers)
					{
						long required = responseInfo.bytesProcessed + read;
						// A server sending more than Content-Length moves everything to the
						// ArrayList. dataLength keeps the header value, so the reported progress
						// can exceed the total.
						if(required > responseInfo.dataLength)
						{
							SwitchToSlowBuffers(responseInfo);
						}
						else if(required > responseInfo.dataBufferFast.Length)
						{
							// The buffer doubles but at least to required and at most to
							// dataLength. For example, with a length of 5000, a 1024 buffer, 1000
							// bytes processed and a read of 500, required is 1500 and the new size
							// is 2048.
							long size = Math.Min(Math.Max((long) responseInfo.dataBufferFast.Length * 2, required), responseInfo.dataLength);
							byte[] grown = new byte[size];
							Array.Copy(responseInfo.dataBufferFast, 0, grown, 0, responseInfo.bytesProcessed);
							responseInfo.dataBufferFast = grown;
						}
					}

					// Tested again because SwitchToSlowBuffers may have just changed the mode.
					if(responseInfo.useFastBuffers)
					{
						Array.Copy(responseInfo.BufferRead, 0, responseInfo.dataBufferFast, responseInfo.bytesProcessed, read);
					}
					else
					{
						for(long loop=0; loop<read; loop++)
						{
							responseInfo.dataBufferSlow.Add(responseInfo.BufferRead[loop]);
						}
					}

					responseInfo.bytesProcessed += read;
					
					// notification of a chunk completed.
					if(responseInfo.ProgressCallback != null)
					{
						responseInfo.ProgressCallback(responseInfo.bytesProcessed, responseInfo.dataLength);
					}

					if(_isAborted)
					{
						return;
					}

					responseStream.BeginRead(responseInfo.BufferRead, 0, HttpDownloadInfo.BUFFER_SIZE, new AsyncCallback(ReadCallBack), responseInfo);
				}
				else
				{
					// all done.
					responseStream.Close();

					// Trims when fewer bytes arrived than the buffer holds. For example, 3000
					// bytes in a 4096 buffer becomes 3000.
					if(responseInfo.useFastBuffers && responseInfo.dataBufferFast.Length != responseInfo.bytesProcessed)
					{
						byte[] trimmed = new byte[responseInfo.bytesProcessed];
						Array.Copy(responseInfo.dataBufferFast, 0, trimmed, 0, responseInfo.bytesProcessed);
						responseInfo.dataBufferFast = trimmed;
					}

					// Releases the thread waiting in Download.
					allDone.Set();
				}
			}


			/// <summary>
			/// Moves the data read so far into the buffer of unknown length.
			/// </summary>
			/// <param name="info">The response information.</param>
			private static void SwitchToSlowBuffers(HttpDownloadInfo info)
			{
				// The int cast holds because fast mode only runs while bytesProcessed ≤ dataLength
				// ≤ Int32.MaxValue.
				info.dataBufferSlow = new ArrayList((int) Math.Max(info.bytesProcessed, HttpDownloadInfo.BUFFER_SIZE));
				for(long loop=0; loop<info.bytesProcessed; loop++)
				{
					info.dataBufferSlow.Add(info.dataBufferFast[loop]);
				}

				info.dataBufferFast = null;
				info.useFastBuffers = false;
			}
		}
	}
}
