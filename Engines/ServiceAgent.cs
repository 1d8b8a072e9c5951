/*
 * Runs license activation, periodic license reconciliation, update checking and update downloading
 * against a remote web service, choosing per call between a plain XML exchange and a signed,
 * encrypted exchange decided by ShouldUseSecureMethod. Activate, CheckUpdates and Download start
 * one background worker thread and report through events, while ReconcileLicense runs on the
 * caller's thread and reports failure by throwing ApplicationException. The cached license, its
 * validation result and the installed-component list are static fields, so every instance shares
 * them; updates to them are guarded by locking on the ServiceAgent type. The per-instance _state
 * rejects a new operation while a worker is Running or Paused, and completion handlers reset it to
 * Completed. The encrypted path opens a token, swaps RSA public keys, then swaps symmetric session
 * keys before sending signed, encrypted requests and verifying and decrypting each signed reply.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Threading;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml;

using ICSharpCode.SharpZipLib.Zip;

using LorroMex.PelveLix.Client.Common;

using OS = System.OperatingSystem;

namespace LorroMex.PelveLix.Client.Engines
{
	/// <summary>
	/// A ServiceAgent Component that is capable of performing one or more of the following services such as:
	/// 1) Activation
	/// 2) License Reconciliation
	/// 3) Update Checking
	/// 4) Downloading Updates
	/// 
	/// The usual action progression is as follows: <br/>
	/// 
	/// 1) create and instance and hook the hookable events
	/// 2) call one of the available methods (Activate, ReconcileLicense, CheckUpdates, or Download)
	/// </summary>
	public sealed class ServiceAgent : IServiceAgent, IEngine, IDisposable
	{
		#region Public Methods (9) 

        /// <summary>
        /// Not supported; use the other methods of this class.
        /// </summary>
        public void Start()
        {
            // Every call throws, so work on this agent begins only through Activate,
            // ReconcileLicense, CheckUpdates or Download, and each of those picks its own worker
            // method.
            throw new NotImplementedException( "The start method is not Implemented. Please call the other methods of this class." );
        }

        /// <summary>
        /// Initiates the activation process to the validation server.
        /// 
        /// To receive notification when the request is completed, hook the ActivationCompleteEvent.
        /// 
        /// By default, Activation process runs in a seperate, background thread.
        /// </summary>
        public void Activate()
        {
            this.EnsureNotDisposed();

            // Activation is allowed only once an unlock key has been stored, and Guid.Empty means
            // none is present. CompleteActivation writes Guid.Empty back after a successful
            // activation, so a second Activate throws here until a new key is stored.
            if ( AppSetting.Instance.UnlockKey == Guid.Empty )
            {
                throw new InvalidOperationException( "Activate is only supported when the unlock is set in the UserPreference." );
            }

            // Only one worker thread field exists per agent. Starting a second job while one is
            // Running or Paused would overwrite _workerThread and lose the only handle Pause,
            // Resume, Stop and Abort use, so any such call is rejected.
            if ( this._state == EngineState.Running ||
                this._state == EngineState.Paused )
            {
                throw new InvalidOperationException( "Activate is only supported if service agent is not currently running or paused." );
            }

            // The License getter loads and decrypts the license file on first use. Activation
            // starts only when no license can be loaded, so calling Activate while a license
            // already exists returns without starting a thread or raising ActivationComplete.
            if ( this.License == null )
            {
                try
                {
                    ThreadStart ts = null;

                    // The decision is made on each call. The encrypted handshake needs both OS
                    // high-encryption support and a machine-key-store RSA provider that can be
                    // constructed; if either is missing, the plain XML exchange runs instead.
                    if ( ServiceAgent.ShouldUseSecureMethod() == true )
                    {
                        ts = new ThreadStart( this.StartSecureActivation );
                    }
                    else
                    {
                        ts = new ThreadStart( this.StartInsecureActivation );
                    }

                    // The worker is a background thread, so it does not keep the process alive at
                    // exit. The outcome reaches callers only through the ActivationComplete event,
                    // never as a return value or exception from this method.
                    this._workerThread = new Thread( ts );
                    this._workerThread.IsBackground = true;

                    // State is set to Running before Start, so a call made right after Activate
                    // returns already sees Running and is rejected. The worker moves it to
                    // Completed through OnActivationComplete on both its success and error paths.
                    this._state = EngineState.Running;

                    this._workerThread.Start();
                }
                catch ( Exception ex )
                {
                    // Failures while creating or starting the thread are logged and not rethrown,
                    // and no ActivationComplete event is raised for them.
                    DebugLogger.WriteException( ex );
                }
            }
        }

        /// <summary>
        /// Reconciles the license with the validation server when the last check is due.
        /// </summary>
        public void ReconcileLicense()
        {
            this.EnsureNotDisposed();

            if ( this._state == EngineState.Running ||
                this._state == EngineState.Paused )
            {
                throw new InvalidOperationException( "ReconcileLicense is only supported if service agent is not currently running or paused." );
            }

            // Reconciliation only has meaning for a loaded license. When the License getter
            // returns null, the method returns without contacting the server or throwing.
            if ( this.License != null )
            {
                bool isDue = false;
                DateTime now = DateTime.Now;
                DateTime lastCheckDate = AppSetting.Instance.LicenseCheckTimeStamp;

                // A clock that reads earlier than the stored check time counts as due at once, so
                // moving the system clock backward cannot put off the server check.
                if ( now < lastCheckDate )
                {
                    isDue = true;
                }
                else
                {
                    // Convert.ToInt32 rounds TotalDays to the nearest whole number instead of
                    // truncating. For example, 4.6 elapsed days becomes 5 and the check is due,
                    // while 4.4 days becomes 4 and nothing happens.
                    int difference = Convert.ToInt32( ( now - lastCheckDate ).TotalDays );
                    if ( difference >= 5 )
                    {
                        isDue = true;
                    }
                }

                if ( isDue == true )
                {
                    // Unlike the threaded operations, this one reports failure straight to the
                    // caller as an ApplicationException that carries the user-facing no-connection
                    // message.
                    if ( ServiceAgent.HasInternetConnection() == false )
                    {
                        DebugLogger.WriteWarning( "Internet connection not found in ReconcileLicense." );

                        throw new ApplicationException( this.NO_NET_CON_MSG );
                    }

                    // _licenseInfo is known to be non-null here because the License getter above
                    // returned it. Both reconcile variants run synchronously on this thread and
                    // leave _state at Completed when they finish.
                    string activationKey = ServiceAgent._licenseInfo.ActivationKey.ToString();
                    if ( ServiceAgent.ShouldUseSecureMethod() == true )
                    {
                        // The encrypted variant marks the agent Running while it talks to the
                        // server. Both variants rethrow server faults and network errors as
                        // ApplicationException, with a message suitable for the user.
                        SecureReconcileLicense( activationKey );
                    }
                    else
                    {
                        this.InsecureReconcileLicense( activationKey );
                    }
                }
            }
        }

        /// <summary>
        /// Initiates a check update thread.
        /// </summary>
        public void CheckUpdates()
        {
            this.EnsureNotDisposed();

            if ( this._state == EngineState.Running ||
                this._state == EngineState.Paused )
            {
                throw new InvalidOperationException( "CheckUpdates is only supported if service agent is not currently running or paused." );
            }

            // No license is required to check for updates. When none is loaded, the worker sends
            // an empty activation key along with the installed component versions.
            try
            {
                ThreadStart ts = null;

                if ( ServiceAgent.ShouldUseSecureMethod() == true )
                {
                    ts = new ThreadStart( this.StartSecureCheckUpdate );
                }
                else
                {
                    ts = new ThreadStart( this.StartInsecureCheckUpdate );
                }

                // This follows the same thread pattern as Activate: a background worker, _state
                // set to Running before Start, and the outcome delivered only through
                // CheckUpdateComplete.
                this._workerThread = new Thread( ts );
                this._workerThread.IsBackground = true;

                this._state = EngineState.Running;

                this._workerThread.Start();
            }
            catch ( Exception ex )
            {
                // A failure to create or start the thread is logged only, and no
                // CheckUpdateComplete event follows it.
                DebugLogger.WriteException( ex );
            }
        }

        /// <summary>
        /// Initiates downloading process.
        /// 
        /// To receive download progress notification, hook DownloadProgress Event.
        /// 
        /// By default, Download runs in a seperate, background thread.
        /// </summary>
        /// <param name="components">UpdatableComponents object that specifies which files to download.</param>
        public void Download( IUpdatableItemCollection components )
        {
            this.EnsureNotDisposed();

            if ( this._state == EngineState.Running ||
                this._state == EngineState.Paused )
            {
                throw new InvalidOperationException( "Download is only supported if service agent is not currently running or paused." );
            }

            try
            {
                // The collection is held by reference for the worker. Unless a retry replaces it,
                // OnUpdateComplete later calls Clear on this same object, so the caller's
                // collection is empty once the download ends.
                this._updates = components;

                // StartDownload uses the same path for both exchange modes. It downloads each
                // item's Url, checks hashes, then stages the archives in the temp folder before
                // raising UpdateComplete.
                this._workerThread = new Thread( new ThreadStart( this.StartDownload ) );
                this._workerThread.IsBackground = true;

                this._state = EngineState.Running;

                this._workerThread.Start();
            }
            catch ( Exception ex )
            {
                DebugLogger.WriteException( ex );
            }
        }

        /// <summary>
        /// Pauses the background process.
        /// </summary>
        public void Pause()
        {
            this.EnsureNotDisposed();

            // Pause applies only to a live worker. Pausing a Paused or finished agent throws
            // instead of stacking suspensions.
            if ( this._state != EngineState.Running )
            {
                throw new InvalidOperationException( "Pause is only supported if service agent is currently running." );
            }

            try
            {
                // Suspend halts the worker wherever it is, including in the middle of a download.
                // Resume continues it from that same point.
                this._workerThread.Suspend();

                while ( ( this._workerThread.ThreadState & System.Threading.ThreadState.Suspended & System.Threading.ThreadState.Background ) != 0 ) {}

                // With the state at Paused, InitiateStop knows it must resume the thread before
                // aborting it, and Resume becomes the only accepted follow-up besides Stop and
                // Abort.
                this._state = EngineState.Paused;

                this.OnPaused();
            }
            catch ( Exception ex )
            {
                DebugLogger.WriteException( ex );
            }
        }

        /// <summary>
        /// Resumes the paused background process.
        /// </summary>
        public void Resume()
        {
            this.EnsureNotDisposed();

            // Resume applies only after Pause. Calling it on a Running worker throws, so a suspend
            // and resume always come as a pair.
            if ( this._state != EngineState.Paused )
            {
                throw new InvalidOperationException( "Resume is only supported if service agent is currently paused." );
            }

            try
            {
                // Resume restarts the suspended worker, after which the state goes back to Running
                // and the Resumed event is raised. InitiateStop also calls this public method, so
                // Resumed fires just before a Stop or Abort of a paused agent.
                this._workerThread.Resume();

                while ( ( this._workerThread.ThreadState & System.Threading.ThreadState.Running & System.Threading.ThreadState.Background ) != 0 ) {}

                this._state = EngineState.Running;

                this.OnResumed();
            }
            catch ( Exception ex )
            {
                DebugLogger.WriteException( ex );
            }
        }

        /// <summary>
        /// Stops a background process gracefully.
        /// </summary>
        public void Stop()
        {
            this.EnsureNotDisposed();

            // InitiateStop throws unless a worker is Running or Paused, so calling Stop after a
            // job has finished raises InvalidOperationException. Stop then sets Completed without
            // raising any event, whereas Abort sets Aborted and raises Aborted.
            this.InitiateStop( "Stop" );

            this._state = EngineState.Completed;
        }

        /// <summary>
        /// Forces the background to stop (no guarantees on the state of the program after)
        /// </summary>
        public void Abort()
        {
            this.EnsureNotDisposed();

            // Abort does the same cancel, resume and thread-abort sequence as Stop. It differs
            // only in the final state it records and in raising the Aborted event.
            this.InitiateStop( "Abort" );

            try
            {
                while ( ( this._workerThread.ThreadState & System.Threading.ThreadState.Aborted & System.Threading.ThreadState.Background ) != 0 ) ;

                this._state = EngineState.Aborted;

                // Aborted is raised on the calling thread after the worker has been told to abort.
                // The worker itself raises no completion event when it is aborted.
                this.OnAborted();
            }
            catch ( Exception ex )
            {
                DebugLogger.WriteException( ex );
            }
        }

        /// <summary>
        /// Releases this instance.
        /// </summary>
        public void Dispose()
        {
            // Dispose only sets a flag. Afterward every public member except Dispose calls
            // EnsureNotDisposed and throws ObjectDisposedException, and a worker that is already
            // running is not stopped by it.
            this.Dispose( true );
            GC.SuppressFinalize( this );
        }
        #endregion Public Methods 

		#region Events (10) 

        /// <summary>
        /// Occurs when activation processes across the activation server errors out or has produced successful activation.
        /// </summary>
        public event ActivationCompleteEventHandler ActivationComplete
        {
            // Synchronized add and remove accessors lock on the instance. Subscribers on different
            // threads therefore cannot lose each other's handlers during the read, combine and
            // write of the delegate field, and every event below uses the same pattern.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this._activateHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this._activateHandler -= value;
            }
        }

        /// <summary>
        /// Hook to this event in order to receive the notification when the check update request is completed.
        /// </summary>
        public event CheckUpdateCompleteEventHandler CheckUpdateComplete
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this._checkUpdateHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this._checkUpdateHandler -= value;
            }
        }

        /// <summary>
		/// Occurs when a byte block is received from the remote host.
		/// </summary>
        public event DownloadProgressEventHandler DownloadProgress
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this._downloadProgressHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this._downloadProgressHandler -= value;
            }
        }

        /// <summary>
		/// Occurs when downloading is completed.
		/// </summary>
        public event DownloadCompleteEventHandler DownloadComplete
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this._downloadCompleteHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this._downloadCompleteHandler -= value;
            }
        }

        /// <summary>
        /// Occurs when update process is starting.
        /// </summary>
        public event EventHandler Updating
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this._updatingHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this._updatingHandler -= value;
            }
        }

        /// <summary>
		/// Occurs when updating progress server errors out or has produced successful status.
		/// </summary>
        public event UpdateCompleteEventHandler UpdateComplete
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this._updateCompleteHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this._updateCompleteHandler -= value;
            }
        }

        /// <summary>
		/// Occurs when ServiceAgent is paused.
		/// </summary>
		public event EventHandler Paused
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this._pausedHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this._pausedHandler -= value;
            }
        }

        /// <summary>
        /// Occurs when ServiceAgent is resumed.
        /// </summary>
		public event EventHandler Resumed
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this._resumedHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this._resumedHandler -= value;
            }
        }

		/// <summary>
		/// Occurs when ServiceAgent is aborted.
		/// </summary>
        public event EventHandler Aborted
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this._abortHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this._abortHandler -= value;
            }
        }
        #endregion Event Definitions 

		#region Properties (6) 

        /// <summary>
        /// Gets the current state of ServiceAgent component.
        /// </summary>
        public EngineState State
        {
            get
            {
                // State can be read at any time except after Dispose. It is Completed after any
                // finished operation, and also after the License or HasValidLicense getters have
                // done their first load.
                this.EnsureNotDisposed();

                return this._state;
            }
        }

        /// <summary>
        /// Indicates whether or not trial period is expired for this host product.
        /// </summary>
        public bool IsTrialPeriodExpired
        {
            get
            {
                this.EnsureNotDisposed();

                // IsTrialPeriodExpired does not depend on the license: it reads the TimeBomb state
                // directly, whether or not a license is present.
                return TimeBomb.HasExploded;
            }
        }

        /// <summary>
        /// Gets the trail period remaining for this product.
        /// </summary>
        public int RemainingTrialPeriod
        {
            get
            {
                this.EnsureNotDisposed();

                return TimeBomb.TickRemaining;
            }
        }

        /// <summary>
        /// If there is a valid license for this host product, return License object.
        /// Otherwise, returns null reference.
        /// </summary>
        public ILicenseInfo License
        {
            get
            {
                this.EnsureNotDisposed();

                // Reading License while a worker is active is refused because the getter itself
                // changes _state during a first load, which would disturb a running job.
                if ( this._state == EngineState.Running ||
                    this._state == EngineState.Paused )
                {
                    throw new InvalidOperationException( "License is only supported if service agent is not currently running or paused." );
                }

                // Double-checked locking is used here. The first test avoids taking the lock once
                // the license is cached, and the second test stops two threads from both reading
                // and decrypting the file. If the file is missing or fails to decrypt,
                // _licenseInfo stays null and the next read tries again.
                if ( ServiceAgent._licenseInfo == null )
                {
                    lock ( typeof( ServiceAgent ) )
                    {
                        if ( ServiceAgent._licenseInfo == null )
                        {
                            try
                            {
                                // The getter briefly sets _state to Running and then, in the
                                // finally block, to Completed. Reading License on an agent that
                                // was never started therefore leaves State at Completed rather
                                // than its default value.
                                this._state = EngineState.Running;

                                if ( FSHelper.FileExists( ServiceAgent.LicenseFile ) == true )
                                {
                                    byte[] data = null;

                                    // The file is opened read-only with FileShare.Read, so other
                                    // readers may open it at the same time while writers are
                                    // blocked until the buffer has been filled.
                                    using ( FileStream getLicense = new FileStream( ServiceAgent.LicenseFile, FileMode.Open, FileAccess.Read, FileShare.Read ) )
                                    {
                                        data = new byte[getLicense.Length];
                                        getLicense.Read( data, 0, data.Length );
                                    }

                                    // Crypto.DecryptObject reverses what GenerateLicense wrote. A
                                    // decryption failure or a failed cast is caught below and
                                    // logged, which leaves the license unloaded.
                                    ServiceAgent._licenseInfo = ( ILicenseInfo )Crypto.DecryptObject( data );
                                }
                            }
                            catch ( Exception ex )
                            {
                                DebugLogger.WriteException( ex );
                            }
                            finally
                            {
                                this._state = EngineState.Completed;
                            }
                        }
                    }
                }

                return ServiceAgent._licenseInfo;
            }
        }

        /// <summary>
        /// Indicates whether or not this host product is properly licensed.
        /// </summary>
        public bool HasValidLicense
        {
            get
            {
                this.EnsureNotDisposed();

                if ( this._state == EngineState.Running ||
                    this._state == EngineState.Paused )
                {
                    throw new InvalidOperationException( "HasValidLicense is only supported if service agent is not currently running or paused." );
                }

                // HasValidLicense loads the license through the getter. With no license it returns
                // false at once, and nothing is cached, so a later activation is noticed on the
                // next read.
                if ( this.License == null )
                {
                    return false;
                }

                // The verdict is computed once per process and stored in static fields. It is
                // recomputed only after ResetLicense clears _validationChecked, which happens when
                // reconciliation deletes the license or changes its expiry.
                if ( ServiceAgent._validationChecked == false )
                {
                    lock ( typeof( ServiceAgent ) )
                    {
                        if ( ServiceAgent._validationChecked == false )
                        {
                            try
                            {
                                this._state = EngineState.Running;
                                ServiceAgent._isValid = false;

                                // The client clock must fall strictly after Start and strictly
                                // before Expire. A clock exactly equal to Expire is already
                                // invalid. Because the finally block marks the check as done even
                                // on this early return, the false result is cached.
                                DateTime clientClock = DateTime.Now;
                                if ( clientClock <= ServiceAgent._licenseInfo.ClientTimeStamp.Start ||
                                    clientClock >= ServiceAgent._licenseInfo.ClientTimeStamp.Expire )
                                {
                                    return ServiceAgent._isValid;
                                }

                                // Any one of the three hardware identity kinds matching is enough.
                                // Within a kind, one value shared by the license list and the
                                // current machine list counts as a match. For example, a license
                                // listing disks A and B plus MAC M, on a machine now showing disk
                                // C and MAC M, fails the disk test but passes the MAC test, so the
                                // license is valid.
                                bool isValid = false;

                                string[] cpuSerials = MachineIdentityHelper.GetCpuSerials();
                                bool isFound = false;
                                // A kind is skipped, leaving its flag false, when the machine
                                // reports no values or the license recorded none. A skipped kind
                                // can neither grant nor deny validity on its own.
                                if ( cpuSerials != null && cpuSerials.Length > 0 &&
                                    ServiceAgent._licenseInfo.SystemInfo.CpuSerials.Count > 0 )
                                {
                                    // isFound is shared by all three searches and is reset before
                                    // each one, so a match found in one kind cannot carry over
                                    // into the next.
                                    isFound = false;
                                    for ( int index = 0; index < ServiceAgent._licenseInfo.SystemInfo.CpuSerials.Count; index++ )
                                    {
                                        for ( int inner = 0; inner < cpuSerials.Length; inner++ )
                                        {
                                            if ( StringHelper.IsEqual( ServiceAgent._licenseInfo.SystemInfo.CpuSerials[index], cpuSerials[inner] ) == true )
                                            {
                                                isFound = true;
                                                // The inner break only leaves the machine-value
                                                // loop; the check just below also ends the
                                                // license-value loop once a match is found.
                                                break;
                                            }
                                        }

                                        if ( isFound == true )
                                        {
                                            break;
                                        }
                                    }

                                    isValid = isFound;
                                }

                                bool isDiskMatch = false;
                                string[] diskSerials = MachineIdentityHelper.GetDiskSerials();
                                if ( diskSerials != null && diskSerials.Length > 0 &&
                                    ServiceAgent._licenseInfo.SystemInfo.DiskSerials.Count > 0 )
                                {
                                    isFound = false;
                                    for ( int index = 0; index < ServiceAgent._licenseInfo.SystemInfo.DiskSerials.Count; index++ )
                                    {
                                        for ( int inner = 0; inner < diskSerials.Length; inner++ )
                                        {
                                            if ( StringHelper.IsEqual( ServiceAgent._licenseInfo.SystemInfo.DiskSerials[index], diskSerials[inner] ) == true )
                                            {
                                                isFound = true;
                                                break;
                                            }
                                        }

                                        if ( isFound == true )
                                        {
                                            break;
                                        }
                                    }

                                    isDiskMatch = isFound;
                                }

                                bool isMacAddressMatch = false;
                                string[] macAddresses = MachineIdentityHelper.GetMacAddresses();
                                if ( macAddresses != null && macAddresses.Length > 0 &&
                                    ServiceAgent._licenseInfo.SystemInfo.MacAddresses.Count > 0 )
                                {
                                    isFound = false;
                                    for ( int index = 0; index < ServiceAgent._licenseInfo.SystemInfo.MacAddresses.Count; index++ )
                                    {
                                        for ( int inner = 0; inner < macAddresses.Length; inner++ )
                                        {
                                            if ( StringHelper.IsEqual( ServiceAgent._licenseInfo.SystemInfo.MacAddresses[index], macAddresses[inner] ) == true )
                                            {
                                                isFound = true;
                                                break;
                                            }
                                        }

                                        if ( isFound == true )
                                        {
                                            break;
                                        }
                                    }

                                    isMacAddressMatch = isFound;
                                }

                                // The three results are combined with OR. Serials are compared
                                // with StringHelper.IsEqual, so any case or format rules it
                                // applies decide what counts as the same device.
                                ServiceAgent._isValid = ( isValid == true || isDiskMatch == true || isMacAddressMatch == true );
                            }
                            catch ( Exception ex )
                            {
                                // An exception leaves _isValid at the false set before the checks.
                                // The finally block still records the check as done, so the false
                                // verdict is cached until the next ResetLicense.
                                DebugLogger.WriteException( ex );
                            }
                            finally
                            {
                                ServiceAgent._validationChecked = true;
                                this._state = EngineState.Completed;
                            }
                        }
                    }
                }

                return ServiceAgent._isValid;
            }
        }

        /// <summary>
        /// Gets the list of files that is registered for this host product.
        /// </summary>
        public IUpdatableItemCollection UpdatableComponents
        {
            get
            {
                this.EnsureNotDisposed();

                // The list is built once and then cached in a static field. Two threads arriving
                // here together may each build one; the lock only orders the two stores, and the
                // later one is kept.
                if ( ServiceAgent._updatableComponents == null )
                {
                    IUpdatableItemCollection components = ObjectFactory.CreateUpdatableItemCollection();

                    try
                    {
                        // The list holds the top-level .dll and .exe assemblies that
                        // PopulateUpdateableComponents accepts. It ends with one extra
                        // "Definitions.dat" entry that carries the scan engine's definition
                        // version and release date.
                        PopulateUpdateableComponents( "*.dll", components );
                        PopulateUpdateableComponents( "*.exe", components );

                        // The scan engine is created only to read the definition version and
                        // release date, and it is disposed as soon as the entry is built.
                        using ( IScanEngine scanEngine = ObjectFactory.CreateScanEngine() )
                        {
                            IUpdatableItem definition = ObjectFactory.CreateUpdatableItem();
                            definition.File = "Definitions.dat";
                            definition.Version = scanEngine.DefinitionVersion;
                            definition.ReleaseDate = scanEngine.DefinitionReleaseDate;
                            components.Add( definition );
                        }
                    }
                    catch ( Exception ex )
                    {
                        // An exception part way through leaves whatever had been added so far.
                        // That partial list is still cached below if it is not empty.
                        DebugLogger.WriteException( ex );
                    }

                    // An empty list is not cached, so the next read scans the folder again.
                    // CompleteDownload sets the cache back to null after each download run so
                    // versions are read afresh.
                    if ( components != null && components.IsEmpty == false )
                    {
                        lock ( typeof( ServiceAgent ) )
                        {
                            ServiceAgent._updatableComponents = components;
                        }
                    }
                }

                return ServiceAgent._updatableComponents;
            }
        }
        #endregion Properties 

		#region Constructors (1) 

        /// <summary>
        /// Initializes a new instance of ServiceAgent.
        /// </summary>
        public ServiceAgent()
        {
        }

        ~ServiceAgent()
        {
            // The finalizer only sets the disposed flag. The agent holds no unmanaged handles of
            // its own to release here.
            this.Dispose( false );
        }
        #endregion Constructors 

		#region Events Methods (8) 

        /// <summary>
        /// Raises ActivationComplete event.
        /// </summary>
        /// <param name="message">Any messages that should be broadcasted to the subscriber.</param>
        /// <param name="isError">Indicates whether or not the event was the result of error from the remote host.</param>
        /// <param name="canChangeKey">Indicates whether or not the User can change the License/Activation Key</param>
        private void OnActivationComplete( string message, bool isError, bool canChangeKey )
        {
            // Each completion raiser sets _state to Completed before invoking handlers. A handler
            // may therefore start another operation on the same agent straight away without being
            // rejected by the Running check.
            this._state = EngineState.Completed;

            if ( this._activateHandler != null )
            {
                EventInvoker.Invoke( this._activateHandler, this, new ActivationCompleteEventArgs( message, isError, canChangeKey ) );
            }
        }

		/// <summary>
		/// Raises CheckUpdateComplete event.
		/// </summary>
		/// <param name="message">Any messages that should be broadcasted to the subscriber.</param>
		/// <param name="isError">Indicates whether or not the event was the result of error from the remote host.</param>
		/// <param name="updatableComponents">Updatable components on the client computer.</param>
        private void OnCheckUpdateComplete( string message, bool isError, IUpdatableItemCollection updatableComponents )
        {
            this._state = EngineState.Completed;

            if ( this._checkUpdateHandler != null )
            {
                // updatableComponents is null on every error path and whenever the server lists no
                // updates, so subscribers must handle a null collection.
                EventInvoker.Invoke( this._checkUpdateHandler, this,
                    new CheckUpdateCompleteEventArgs( message, isError, updatableComponents )
                );
            }
        }

		/// <summary>
		/// Raises DownloadProgress event.
		/// </summary>
		/// <param name="file">Filename.</param>
		/// <param name="bytesDownloaded">Total bytes downloaded.</param>
		/// <param name="totalbytes">Total bytes.</param>
        private void OnDownloadProgress( string file, long bytesDownloaded, long totalbytes )
        {
            // Progress events leave _state unchanged. They are raised from inside the download
            // callbacks, once for each block the downloader reports.
            if ( this._downloadProgressHandler != null )
            {
                EventInvoker.Invoke( this._downloadProgressHandler, this, new DownloadProgressEventArgs( file, bytesDownloaded, totalbytes ) );
            }
        }

		/// <summary>
		/// Raises DownloadComplete event.
		/// </summary>
		/// <param name="file">Filename.</param>
		/// <param name="bytesDownloaded">Source bytes to be saved to the HD.</param>
        private void OnDownloadComplete( string file, byte[] bytesDownloaded )
        {
            if ( this._downloadCompleteHandler != null )
            {
                // The event hands the subscriber the same byte array that is stored for the later
                // hash check. If a handler changes it, the hash comparison in CompleteDownload
                // sees the changed bytes.
                EventInvoker.Invoke( this._downloadCompleteHandler, this, new DownloadCompleteEventArgs( file, bytesDownloaded ) );
            }
        }

        /// <summary>
        /// Raised when the update process is starting
        /// </summary>
        private void OnUpdating()
        {
            if ( this._updatingHandler != null )
            {
                // Updating is raised once per CompleteDownload pass, before any file is written,
                // so it fires a second time if a hash-mismatch retry runs.
                EventInvoker.Invoke( this._updatingHandler, this, EventArgs.Empty );
            }
        }

		/// <summary>
		/// Raises UpdateComplete event.
		/// </summary>
        /// <param name="isSuccessful">Indicates if the operation was successful</param>
		private void OnUpdateComplete( bool isSuccessful )
        {
            // OnUpdateComplete resets the current file, the retry flag, the stored bytes and the
            // item list before raising UpdateComplete. The agent is then ready for another
            // Download, and the downloaded bytes can no longer be reached through it.
            this._state = EngineState.Completed;

            this._currentFile = null;
            this._isRetry = false;

            if ( this._downloadStore != null )
            {
                this._downloadStore.Clear();
                this._downloadStore = null;
            }

            if ( this._updates != null )
            {
                this._updates.Clear();
                this._updates = null;
            }

            if ( this._updateCompleteHandler != null )
            {
                EventInvoker.Invoke( this._updateCompleteHandler, this, new UpdateCompleteEventArgs( isSuccessful ) );
            }
        }

		/// <summary>
		/// Raises Paused event.
		/// </summary>
        private void OnPaused()
        {
            if ( this._pausedHandler != null )
            {
                EventInvoker.Invoke( this._pausedHandler, this, EventArgs.Empty );
            }
        }

        /// <summary>
        /// Raises Resumed event.
        /// </summary>
        private void OnResumed()
        {
            if ( this._resumedHandler != null )
            {
                EventInvoker.Invoke( this._resumedHandler, this, EventArgs.Empty );
            }
        }

		/// <summary>
		/// Raises Aborted event.
		/// </summary>
        private void OnAborted()
        {
            if ( this._abortHandler != null )
            {
                EventInvoker.Invoke( this._abortHandler, this, EventArgs.Empty );
            }
        }
        #endregion Events Methods 

		#region Helper Methods (26) 

        private void Dispose( bool disposing )
        {
            // The disposing flag is ignored; both the explicit and finalizer paths only mark the
            // instance as disposed.
            this._isDisposed = true;
        }

        /// <summary>
        /// Ensures that this instance has not been disposed, if so it throws
        /// </summary>
        private void EnsureNotDisposed()
        {
            if ( this._isDisposed == true )
            {
                throw new ObjectDisposedException( "ServiceAgent" );
            }
        }

		private void InitiateStop( string method )
		{
			// Stop and Abort only make sense while a worker exists. In any other state the caller
			// gets an InvalidOperationException that names the method that was called.
			if (this._state != EngineState.Running &&
				this._state != EngineState.Paused)
			{
				throw new InvalidOperationException( method + " is only supported if service agent is currently running or paused." );
			}

			try
			{
				if (this._downloader != null)
				{
					// The current downloader is cancelled first, so a transfer in progress is
					// asked to end before the thread is aborted.
					this._downloader.Cancel();
				}

				if (this._state == EngineState.Paused)
				{
					// Thread.Abort on a suspended thread throws ThreadStateException, so a paused
					// worker is resumed first. This goes through the public Resume, which also
					// raises Resumed and sets the state back to Running.
					this.Resume();
				}

				while ((this._workerThread.ThreadState & ThreadState.Stopped & ThreadState.Background) != 0){ }

                // Abort raises ThreadAbortException inside the worker. The activation and
                // update-check workers catch it with an empty handler, and the download path does
                // not handle it, so no completion event follows Stop or Abort.
                this._workerThread.Abort();
			}
			catch ( Exception ex )
			{
				// Errors from cancelling, resuming or aborting are logged only. The calling Stop
				// or Abort still goes on to record its final state.
				DebugLogger.WriteException( ex );
			}
		}

        /// <summary>
        /// The plain activation sends one request and gets one reply. It builds the activation XML,
        /// posts it, parses the returned license and saves it. Every failure is turned into an
        /// ActivationComplete event with isError set and canChangeKey false, except SOAP faults,
        /// which may allow the key to be changed.
        /// </summary>
        private void StartInsecureActivation()
        {
            if ( ServiceAgent.HasInternetConnection() == false )
            {
                DebugLogger.WriteWarning( "Internet connection not found in StartInsecureActivation." );

                this.OnActivationComplete( NO_NET_CON_MSG, true, false );

                return;
            }

            try
            {
                // The stored unlock key is sent as the activation key, together with the machine's
                // OS, clock and hardware identities.
                string request = ServiceAgent.GenerateActivationRequest( AppSetting.Instance.UnlockKey );
                if ( StringHelper.IsBlank( request ) == true )
                {
                    throw new ApplicationException( "ActivationRequestXml is blank." );
                }

                string primitive = null;

                using ( ProductServiceProxy proxy = ServiceAgent.CreateProxy() )
                {
                    // The proxy is used for this single call and disposed right away; the plain
                    // exchange needs no token or session.
                    primitive = proxy.Activate( request );
                }

                if ( StringHelper.IsBlank( primitive ) == true )
                {
                    throw new ApplicationException( "LicenseXml is blank." );
                }

                // ExtractLicense throws ApplicationException for any missing required element.
                // That is caught by the general handler below and reported with the unknown-error
                // activation message.
                ILicenseInfo licInfo = ServiceAgent.ExtractLicense( primitive );
                if ( licInfo == null )
                {
                    throw new ApplicationException( "Unable to extract license from the LicenseXml." );
                }

                this.CompleteActivation( licInfo );
            }
            catch ( SoapException ex )
            {
                // SOAP faults go to CompleteActivation(SoapException), which reads the server's
                // error code and message from the fault detail instead of showing a fixed text.
                this.CompleteActivation( ex );
            }
            catch ( WebException ex )
            {
                DebugLogger.WriteException( ex );

                // The status is mapped to a message. Timeout gives the timeout message,
                // ProtocolError (an HTTP error status) gives the server-error message,
                // UnknownError gives the unknown activation error, and any other status, such as a
                // failed name lookup or refused connection, gives the no-connection message.
                switch ( ex.Status )
                {
                    case WebExceptionStatus.Timeout:
                        {
                            this.OnActivationComplete( TIMEOUT_NET_CON_MSG, true, false );
                            break;
                        }
                    case WebExceptionStatus.ProtocolError:
                        {
                            this.OnActivationComplete( SERVER_ERROR_MSG, true, false );
                            break;
                        }
                    case WebExceptionStatus.UnknownError:
                        {
                            this.OnActivationComplete( this.UNKNOWN_ERROR_ACTIVATION_MSG, true, false );
                            break;
                        }
                    default:
                        {
                            this.OnActivationComplete( NO_NET_CON_MSG, true, false );
                            break;
                        }
                }
            }
            catch ( ThreadAbortException )
            {
            }
            catch ( Exception ex )
            {
                // Unexpected exceptions go to the activation-specific log, which the unknown-error
                // message tells the user to check.
                DebugLogger.WriteActivationException( ex );

                this.OnActivationComplete( this.UNKNOWN_ERROR_ACTIVATION_MSG, true, false );
            }
        }

        /// <summary>
        /// The encrypted activation does its steps in a fixed order. It opens a channel token,
        /// exchanges RSA public keys, sends a random client session key encrypted to the server,
        /// then verifies and decrypts the server's own session key. Only after that does it send
        /// the signed, encrypted activation request. Each step needs values from the step before,
        /// so the order cannot change.
        /// </summary>
        private void StartSecureActivation()
        {
            if ( ServiceAgent.HasInternetConnection() == false )
            {
                DebugLogger.WriteWarning( "Internet connection not found in StartSecureActivation." );

                this.OnActivationComplete( NO_NET_CON_MSG, true, false );

                return;
            }

            // One proxy carries the whole exchange. The token is passed to every later call, and
            // the CookieContainer set up in CreateProxy keeps any cookies the server sets across
            // those calls.
            using ( ProductServiceProxy proxy = ServiceAgent.CreateProxy() )
            {
                string token = null;

                try
                {
                    token = proxy.OpenSecureChannel();
                    if ( StringHelper.IsBlank( token ) == true )
                    {
                        throw new ApplicationException( "Token is blank." );
                    }

                    string clientPublicKey = null;
                    string clientPrivateKey = null;

                    // A fresh RSA key pair is made for each session. ToXmlString(true) includes
                    // the private parameters, which are kept as a string so providers for signing
                    // and decrypting can be rebuilt after this one is disposed.
                    using ( RSACryptoServiceProvider csp = ServiceAgent.CreateCSP() )
                    {
                        clientPublicKey = csp.ToXmlString( false );
                        clientPrivateKey = csp.ToXmlString( true );
                    }

                    // The server's public key is used later for three things: encrypting the
                    // client session key, checking the signature on every server reply, and
                    // nothing else.
                    string serverPublicKey = proxy.ExchangePublicKey( token, clientPublicKey );
                    if ( StringHelper.IsBlank( serverPublicKey ) == true )
                    {
                        throw new ApplicationException( "ServerPublicKey is blank." );
                    }

                    // The client session key encrypts everything the client sends. Replies are
                    // decrypted with the separate server session key, so the two directions never
                    // use the same symmetric key.
                    byte[] clientSessionKey = ServiceAgent.SessionSecurity.GenerateRandomKey();

                    // The client session key is encrypted with the server's public key and the
                    // whole document is signed with the client's private key, so the server can
                    // check who sent it.
                    string sessionKeyRequest = ServiceAgent.GenerateSessionKeyExchangeRequest( serverPublicKey, clientSessionKey, clientPrivateKey );
                    if ( StringHelper.IsBlank( sessionKeyRequest ) == true )
                    {
                        throw new ApplicationException( "ClientSessionKeyXml is blank." );
                    }

                    string sessionKeyPrimitive = proxy.ExchangeSessionKey( token, sessionKeyRequest );
                    if ( StringHelper.IsBlank( sessionKeyPrimitive ) == true )
                    {
                        throw new ApplicationException( "ServerSessionKey Xml is blank." );
                    }

                    // The server's session-key reply must carry a valid signature from the
                    // server's public key before its key is trusted. A missing or wrong signature
                    // ends the activation with an error.
                    if ( ServiceAgent.IsServerSignatureValid( serverPublicKey, sessionKeyPrimitive ) == false )
                    {
                        throw new ApplicationException( "Server signature does not match in the ServerSessionKeyXml." );
                    }

                    byte[] serverSessionKey = null;
                    // The server session key arrives encrypted to the client's public key and is
                    // decrypted here with the private key. A reply without a sessionKey element
                    // leaves it null, which the check below rejects.
                    ServiceAgent.ExtractServerSessionKey( clientPrivateKey, sessionKeyPrimitive, out serverSessionKey );

                    if ( serverSessionKey == null ||
                        serverSessionKey.Length == 0 )
                    {
                        throw new ApplicationException( "ServerSessionKey is blank." );
                    }

                    // The activation request is the plain XML, encrypted with the client session
                    // key, wrapped in a parameters element and signed.
                    string request = ServiceAgent.GenerateActivationRequest( AppSetting.Instance.UnlockKey, clientSessionKey, clientPrivateKey );
                    if ( StringHelper.IsBlank( request ) == true )
                    {
                        throw new ApplicationException( "ActivationRequestXml is blank." );
                    }

                    string response = proxy.Activate( token, request );
                    if ( StringHelper.IsBlank( response ) == true )
                    {
                        throw new ApplicationException( "LicenseXml is blank." );
                    }

                    // The license reply is signature-checked before decryption, so an unsigned or
                    // altered license is rejected before it is parsed.
                    if ( IsServerSignatureValid( serverPublicKey, response ) == false )
                    {
                        throw new ApplicationException( "Server signature does not match in the LicenseXml." );
                    }

                    // The license is decrypted with the server session key and then parsed by the
                    // same routine the plain path uses.
                    ILicenseInfo licInfo = ExtractLicense( response, serverSessionKey );
                    if ( licInfo == null )
                    {
                        throw new ApplicationException( "Unable to extract license from the LicenseXml." );
                    }

                    this.CompleteActivation( licInfo );
                }
                catch ( SoapException ex )
                {
                    this.CompleteActivation( ex );
                }
                catch ( WebException ex )
                {
                    DebugLogger.WriteException( ex );

                    switch ( ex.Status )
                    {
                        case WebExceptionStatus.Timeout:
                            {
                                this.OnActivationComplete( this.TIMEOUT_NET_CON_MSG, true, false );
                                break;
                            }
                        case WebExceptionStatus.ProtocolError:
                            {
                                this.OnActivationComplete( this.SERVER_ERROR_MSG, true, false );
                                break;
                            }
                        case WebExceptionStatus.UnknownError:
                            {
                                this.OnActivationComplete( this.UNKNOWN_ERROR_ACTIVATION_MSG, true, false );
                                break;
                            }
                        default:
                            {
                                this.OnActivationComplete( this.NO_NET_CON_MSG, true, false );
                                break;
                            }
                    }
                }
                catch ( ThreadAbortException )
                {
                }
                catch ( Exception ex )
                {
                    DebugLogger.WriteActivationException( ex );

                    this.OnActivationComplete( this.UNKNOWN_ERROR_ACTIVATION_MSG, true, false );
                }
                finally
                {
                    // The channel is closed in finally, so the server is asked to release the
                    // token on success, on error, and when the thread is aborted. Errors from
                    // closing are only logged and cannot replace the activation outcome already
                    // reported.
                    try
                    {
                        if ( token != null )
                        {
                            proxy.CloseSecureChannel( token );
                        }
                    }
                    catch ( Exception ex )
                    {
                        DebugLogger.WriteException( ex );
                    }
                }
            }
        }

        /// <summary>
        /// On success the license file is written and the reconcile time is set to now, so
        /// ReconcileLicense waits about five days before its next check. The unlock key is cleared
        /// so Activate refuses until a new key is stored. The static cache is not filled here; the
        /// next License read loads the new file.
        /// </summary>
        private void CompleteActivation( ILicenseInfo license )
        {
            ServiceAgent.GenerateLicense( license );
            AppSetting.Instance.LicenseCheckTimeStamp = DateTime.Now;
            AppSetting.Instance.UnlockKey = Guid.Empty;

            this.OnActivationComplete( String.Empty, false, false );
        }

        /// <summary>
        /// Completes the activation that the validation server refused or failed with a SOAP fault.
        /// </summary>
        /// <param name="ex">The SOAP fault, whose detail holds the error code and message.</param>
        private void CompleteActivation( SoapException ex )
        {
            DebugLogger.WriteException( ex );

            // A server fault code means the service failed on its own side, and it gets the
            // generic message. Client faults carry an error code and message in the detail, which
            // are used instead.
            if ( ex.Code == SoapException.ServerFaultCode )
            {
                this.OnActivationComplete( UNKNOWN_ERROR_ACTIVATION_MSG, true, false );
            }
            else
            {
                ErrorCodes code = GetSoapExceptionCode( ex );
                bool canChangeKey = false;
                // Only a key that was not found, a hardware mismatch or an expired license lets
                // the user enter a different key. Every other code, including errorEmpty when no
                // code could be read, keeps canChangeKey false.
                switch ( code )
                {
                    case ErrorCodes.errorActivationKeyNotFound:
                    case ErrorCodes.errorSystemInfoDoesNotMatch:
                    case ErrorCodes.errorLicenseExpired:
                        {
                            canChangeKey = true;
                            break;
                        }
                }

                this.OnActivationComplete( ServiceAgent.GetSoapExceptionMessage( ex ), true, canChangeKey );
            }
        }

        /// <summary>
        /// The plain reconcile first asks the server whether the key is still valid. A valid reply
        /// goes on to synchronize the expiry date, while an invalid reply deletes the local
        /// license. Errors come back to the caller as ApplicationException, and _state ends at
        /// Completed whatever happens.
        /// </summary>
        private void InsecureReconcileLicense( string activationKey )
        {
            DateTime clientClock = DateTime.Now;

            using ( ProductServiceProxy proxy = ServiceAgent.CreateProxy() )
            {
                try
                {
                    bool isValid = false;
                    string request = ServiceAgent.GenerateIsValidRequest( activationKey );
                    if ( StringHelper.IsBlank( request ) == true )
                    {
                        throw new ApplicationException( "IsValidRequestXml is blank." );
                    }

                    string primitive = proxy.IsValid( request );
                    // A blank reply is treated as no verdict. Nothing is deleted, and isValid
                    // stays false, so the expiry sync is skipped as well.
                    if ( StringHelper.IsBlank( primitive ) == false )
                    {
                        isValid = ExtractIsValid( primitive );
                        if ( isValid == false )
                        {
                            // The deletion and cache reset happen under the type lock, so License
                            // and HasValidLicense readers on other threads cannot see a deleted
                            // file while the cached license is still present.
                            lock ( typeof( ServiceAgent ) )
                            {
                                ServiceAgent.DeleteLicense();
                                this.ResetLicense();

                                // LicenseCheckTimeStamp is written only when the license is
                                // deleted or its expiry changes. A valid license with an unchanged
                                // expiry leaves the stamp alone, so the next ReconcileLicense call
                                // is still due.
                                AppSetting.Instance.LicenseCheckTimeStamp = clientClock;
                            }
                        }
                    }

                    if ( isValid == true )
                    {
                        request = ServiceAgent.GenerateSynchronizeExpireDateRequest( activationKey );
                        if ( StringHelper.IsBlank( request ) == true )
                        {
                            throw new ApplicationException( "SynchronizeRequestXml is blank." );
                        }

                        string primitive2 = proxy.SynchronizeExpireDate( request );
                        if ( StringHelper.IsBlank( primitive2 ) == false )
                        {
                            DateTime expireDate = ExtractExpireDate( primitive2 );
                            // The extreme values DateTime.MinValue and DateTime.MaxValue are
                            // treated as no date, and an expiry equal to the stored one needs no
                            // change. For example, a stored expiry E and a server date E2
                            // different from E causes the license file to be rewritten with E2.
                            if ( expireDate != DateTime.MinValue &&
                                expireDate != DateTime.MaxValue &&
                                expireDate != _licenseInfo.ClientTimeStamp.Expire )
                            {
                                lock ( typeof( ServiceAgent ) )
                                {
                                    // The cached object is changed and written back to disk.
                                    // ResetLicense then drops the cache so the next read reloads
                                    // the file and validates again; it also turns off auto-start,
                                    // updates and the restore prompt in the user preferences.
                                    _licenseInfo.ClientTimeStamp.Expire = expireDate;
                                    ServiceAgent.GenerateLicense( _licenseInfo );

                                    this.ResetLicense();

                                    AppSetting.Instance.LicenseCheckTimeStamp = clientClock;
                                }
                            }
                        }
                    }
                }
                catch ( ApplicationException )
                {
                    // ApplicationExceptions raised above, such as a blank request, are passed on
                    // unchanged. This handler must stay ahead of the general Exception handler,
                    // which would otherwise catch them first.
                    throw;
                }
                catch ( SoapException ex )
                {
                    // A server fault code produces a generic message and leaves the local license
                    // alone.
                    if ( ex.Code == SoapException.ServerFaultCode )
                    {
                        throw new ApplicationException( "An unknown error has occurred while reconciling the license." );
                    }

                    ErrorCodes code = GetSoapExceptionCode( ex );
                    // Only an expired license or an unknown key removes the local license. Errors
                    // during that removal are swallowed, so the caller sees the server's own fault
                    // message.
                    if ( code == ErrorCodes.errorLicenseExpired ||
                        code == ErrorCodes.errorActivationKeyNotFound )
                    {
                        lock ( typeof( ServiceAgent ) )
                        {
                            try
                            {
                                ServiceAgent.DeleteLicense();
                                this.ResetLicense();

                                AppSetting.Instance.LicenseCheckTimeStamp = clientClock;
                            }
                            catch { }
                        }
                    }

                    throw new ApplicationException( GetSoapExceptionMessage( ex ) );
                }
                catch ( WebException ex )
                {
                    DebugLogger.WriteException( ex );

                    // Network errors are rethrown with the framework's message. The threaded
                    // workers instead map the status to fixed user-facing text.
                    throw new ApplicationException( ex.Message );
                }
                catch ( Exception ex )
                {
                    DebugLogger.WriteException( ex );
                    throw;
                }
                finally
                {
                    // The plain path never sets Running, but it still ends at Completed. A State
                    // read before the first operation therefore changes to Completed here.
                    this._state = EngineState.Completed;
                }
            }
        }

        /// <summary>
        /// The encrypted reconcile uses the same handshake as the encrypted activation, then makes
        /// its IsValid and SynchronizeExpireDate calls under the same token. A reply whose
        /// signature fails is treated like a blank reply: no deletion and no expiry change.
        /// </summary>
        private void SecureReconcileLicense( string activationKey )
        {
            using ( ProductServiceProxy proxy = ServiceAgent.CreateProxy() )
            {
                string token = null;
                DateTime clientClock = DateTime.Now;

                try
                {
                    string clientPublicKey = null;
                    string clientPrivateKey = null;
                    string serverPublicKey = null;
                    byte[] clientSessionKey = null;
                    byte[] serverSessionKey = null;

                    // Running is set only for the time of the exchange. The nested finally at the
                    // end puts it back to Completed whatever the outcome.
                    this._state = EngineState.Running;

                    token = proxy.OpenSecureChannel();
                    if ( StringHelper.IsBlank( token ) == true )
                    {
                        throw new ApplicationException( "Token is blank." );
                    }

                    using ( RSACryptoServiceProvider csp = ServiceAgent.CreateCSP() )
                    {
                        clientPublicKey = csp.ToXmlString( false );
                        clientPrivateKey = csp.ToXmlString( true );
                    }

                    serverPublicKey = proxy.ExchangePublicKey( token, clientPublicKey );
                    if ( StringHelper.IsBlank( serverPublicKey ) == true )
                    {
                        throw new ApplicationException( "ServerPublicKey is blank." );
                    }

                    clientSessionKey = ServiceAgent.SessionSecurity.GenerateRandomKey();

                    string request = ServiceAgent.GenerateSessionKeyExchangeRequest( serverPublicKey, clientSessionKey, clientPrivateKey );
                    if ( StringHelper.IsBlank( request ) == true )
                    {
                        throw new ApplicationException( "ClientSessionKeyXml is blank." );
                    }

                    string primitive = proxy.ExchangeSessionKey( token, request );
                    if ( StringHelper.IsBlank( primitive ) == true )
                    {
                        throw new ApplicationException( "ServerSessionKeyXml is blank." );
                    }

                    if ( ServiceAgent.IsServerSignatureValid( serverPublicKey, primitive ) == false )
                    {
                        throw new ApplicationException( "Server signature does not match in the Server SessionKeyXml." );
                    }

                    ServiceAgent.ExtractServerSessionKey( clientPrivateKey, primitive, out serverSessionKey );

                    if ( serverSessionKey == null ||
                        serverSessionKey.Length == 0 )
                    {
                        throw new ApplicationException( "ServerSessionKey is blank." );
                    }

                    bool isValid = false;

                    string request2 = ServiceAgent.GenerateIsValidRequest( activationKey, clientSessionKey, clientPrivateKey );
                    if ( StringHelper.IsBlank( request2 ) == true )
                    {
                        throw new ApplicationException( "IsValidRequestXml is blank." );
                    }

                    string primitive2 = proxy.IsValid( token, request2 );
                    // Because of the && short-circuit, the signature is checked only on a
                    // non-blank reply. A reply that fails the check is ignored rather than turned
                    // into an error.
                    if ( StringHelper.IsBlank( primitive2 ) == false &&
                        ServiceAgent.IsServerSignatureValid( serverPublicKey, primitive2 ) == true )
                    {
                        isValid = ServiceAgent.ExtractIsValid( primitive2, serverSessionKey );

                        if ( isValid == false )
                        {
                            lock ( typeof( ServiceAgent ) )
                            {
                                ServiceAgent.DeleteLicense();
                                this.ResetLicense();

                                AppSetting.Instance.LicenseCheckTimeStamp = clientClock;
                            }
                        }
                    }

                    if ( isValid == true )
                    {
                        string request3 = ServiceAgent.GenerateSynchronizeExpireDateRequest( activationKey, clientSessionKey, clientPrivateKey );
                        if ( StringHelper.IsBlank( request3 ) == true )
                        {
                            throw new ApplicationException( "SynchronizeRequestXml is blank." );
                        }

                        string primitive3 = proxy.SynchronizeExpireDate( token, request3 );
                        // The expiry reply passes the same signature gate. The MinValue, MaxValue
                        // and equal-date rules below then match the plain path exactly.
                        if ( StringHelper.IsBlank( primitive3 ) == false &&
                            ServiceAgent.IsServerSignatureValid( serverPublicKey, primitive3 ) == true )
                        {
                            DateTime expireDate = ServiceAgent.ExtractExpireDate( primitive3, serverSessionKey );
                            if ( expireDate != DateTime.MinValue &&
                                expireDate != DateTime.MaxValue &&
                                expireDate != ServiceAgent._licenseInfo.ClientTimeStamp.Expire )
                            {
                                lock ( typeof( ServiceAgent ) )
                                {
                                    ServiceAgent._licenseInfo.ClientTimeStamp.Expire = expireDate;
                                    ServiceAgent.GenerateLicense( ServiceAgent._licenseInfo );

                                    this.ResetLicense();

                                    AppSetting.Instance.LicenseCheckTimeStamp = clientClock;
                                }
                            }
                        }
                    }
                }
                catch ( ApplicationException )
                {
                    throw;
                }
                catch ( SoapException ex )
                {
                    if ( ex.Code == SoapException.ServerFaultCode )
                    {
                        throw new ApplicationException( "An unknown error has occurred while reconciling the license." );
                    }

                    ErrorCodes code = GetSoapExceptionCode( ex );
                    if ( code == ErrorCodes.errorLicenseExpired ||
                        code == ErrorCodes.errorActivationKeyNotFound )
                    {
                        lock ( typeof( ServiceAgent ) )
                        {
                            try
                            {
                                ServiceAgent.DeleteLicense();
                                this.ResetLicense();

                                AppSetting.Instance.LicenseCheckTimeStamp = clientClock;
                            }
                            catch { }
                        }
                    }

                    throw new ApplicationException( GetSoapExceptionMessage( ex ) );
                }
                catch ( WebException ex )
                {
                    DebugLogger.WriteException( ex );

                    throw new ApplicationException( ex.Message );
                }
                catch ( Exception ex )
                {
                    DebugLogger.WriteException( ex );
                    throw;
                }
                finally
                {
                    try
                    {
                        if ( token != null )
                        {
                            proxy.CloseSecureChannel( token );
                        }
                    }
                    catch ( Exception ex )
                    {
                        DebugLogger.WriteException( ex );
                    }
                    finally
                    {
                        // The nested finally resets the state even though closing the channel runs
                        // first; close errors are caught and logged separately.
                        this._state = EngineState.Completed;
                    }
                }
            }
        }

        /// <summary>
        /// The plain update check sends the installed component versions and reports the result
        /// through CheckUpdateComplete. A SOAP fault is not caught on its own and ends up in the
        /// general handler as the unknown online-update error.
        /// </summary>
        private void StartInsecureCheckUpdate()
        {
            if ( ServiceAgent.HasInternetConnection() == false )
            {
                DebugLogger.WriteWarning( "Internet connection not found in StartInsecureCheckUpdate." );

                this.OnCheckUpdateComplete( NO_NET_CON_MSG, true, null );

                return;
            }

            try
            {
                // With no cached license an empty key is sent. The static _licenseInfo is read
                // directly, so a license on disk that has not been loaded yet counts as none.
                string activationKey = ( ServiceAgent._licenseInfo == null ) ? String.Empty : ServiceAgent._licenseInfo.ActivationKey.ToString();
                // Reading UpdatableComponents may scan the application folder and load assemblies
                // the first time, on this worker thread.
                string request = ServiceAgent.GenerateCheckUpdateRequest( activationKey, this.UpdatableComponents );
                if ( StringHelper.IsBlank( request ) == true )
                {
                    throw new ApplicationException( "CheckUpdateRequestXml is blank." );
                }

                string primitive = null;

                using ( ProductServiceProxy proxy = ServiceAgent.CreateProxy() )
                {
                    primitive = proxy.CheckUpdates( request );
                }

                // A blank reply means no updates. ExtractUpdatableComponents also returns null
                // when the response lists no fileInfo elements.
                IUpdatableItemCollection updates = null; //No updates
                if ( StringHelper.IsBlank( primitive ) == false )
                {
                    updates = ServiceAgent.ExtractUpdatableComponents( primitive );
                }

                this.CompleteCheckUpdate( updates );
            }
            catch ( WebException ex )
            {
                DebugLogger.WriteException( ex );
                DebugLogger.WriteException( ex );

                // The status mapping is the same as for activation, except that UnknownError
                // produces the online-update error text.
                switch ( ex.Status )
                {
                    case WebExceptionStatus.Timeout:
                        {
                            this.OnCheckUpdateComplete( TIMEOUT_NET_CON_MSG, true, null );
                            break;
                        }
                    case WebExceptionStatus.ProtocolError:
                        {
                            this.OnCheckUpdateComplete( SERVER_ERROR_MSG, true, null );
                            break;
                        }
                    case WebExceptionStatus.UnknownError:
                        {
                            this.OnCheckUpdateComplete( this.UNKNOWN_ERROR_ONLINE_UPDATE_MSG, true, null );
                            break;
                        }
                    default:
                        {
                            this.OnCheckUpdateComplete( NO_NET_CON_MSG, true, null );
                            break;
                        }
                }
            }
            catch ( ThreadAbortException )
            {
            }
            catch ( Exception ex )
            {
                DebugLogger.WriteOnlineUpdateException( ex );

                this.OnCheckUpdateComplete( this.UNKNOWN_ERROR_ONLINE_UPDATE_MSG, true, null );
            }
        }

        /// <summary>
        /// The encrypted update check repeats the activation handshake and then sends the signed,
        /// encrypted component list. It differs in what it does with a bad signature: the reply is
        /// dropped and reported as having no updates, not as an error.
        /// </summary>
        private void StartSecureCheckUpdate()
        {
            if ( ServiceAgent.HasInternetConnection() == false )
            {
                DebugLogger.WriteWarning( "Internet connection not found in StartSecureCheckUpdate." );

                this.OnCheckUpdateComplete( NO_NET_CON_MSG, true, null );

                return;
            }

            // The key is read once before the channel opens, so a license loaded during the
            // exchange does not change the request.
            string activationKey = ( ServiceAgent._licenseInfo == null ) ? String.Empty : ServiceAgent._licenseInfo.ActivationKey.ToString();

            using ( ProductServiceProxy proxy = ServiceAgent.CreateProxy() )                
            {
                string token = null;

                try
                {
                    token = proxy.OpenSecureChannel();
                    if ( StringHelper.IsBlank( token ) == true )
                    {
                        throw new ApplicationException( "Token is blank." );
                    }

                    string clientPublicKey = null;
                    string clientPrivateKey = null;

                    using ( RSACryptoServiceProvider csp = ServiceAgent.CreateCSP() )
                    {
                        clientPublicKey = csp.ToXmlString( false );
                        clientPrivateKey = csp.ToXmlString( true );
                    }

                    string serverPublicKey = proxy.ExchangePublicKey( token, clientPublicKey );
                    if ( StringHelper.IsBlank( serverPublicKey ) == true )
                    {
                        throw new ApplicationException( "ServerPublicKey is blank." );
                    }

                    byte[] clientSessionKey = ServiceAgent.SessionSecurity.GenerateRandomKey();
                    string sessionKeyRequest = ServiceAgent.GenerateSessionKeyExchangeRequest( serverPublicKey, clientSessionKey, clientPrivateKey );
                    if ( StringHelper.IsBlank( sessionKeyRequest ) == true )
                    {
                        throw new ApplicationException( "ClientSessionKeyXml request is blank." );
                    }

                    string sessionKeyPrimitive = proxy.ExchangeSessionKey( token, sessionKeyRequest );
                    if ( StringHelper.IsBlank( sessionKeyPrimitive ) == true )
                    {
                        throw new ApplicationException( "ServerSessionKeyXml is blank." );
                    }

                    if ( ServiceAgent.IsServerSignatureValid( serverPublicKey, sessionKeyPrimitive ) == false )
                    {
                        throw new ApplicationException( "Server signature does not match in the ServerSessionKeyXml." );
                    }

                    byte[] serverSessionKey = null;
                    ServiceAgent.ExtractServerSessionKey( clientPrivateKey, sessionKeyPrimitive, out serverSessionKey );

                    if ( serverSessionKey == null ||
                        serverSessionKey.Length == 0 )
                    {
                        throw new ApplicationException( "ServerSessionKey is blank." );
                    }

                    string request = ServiceAgent.GenerateCheckUpdateRequest( activationKey, clientSessionKey, clientPrivateKey, this.UpdatableComponents );
                    if ( StringHelper.IsBlank( request ) == true )
                    {
                        throw new ApplicationException( "CheckUpdateRequestXml request is blank." );
                    }

                    string primitive = proxy.CheckUpdates( token, request );
                    IUpdatableItemCollection updates = null;
                    // A blank reply or a failed signature leaves updates null, which
                    // CompleteCheckUpdate reports as "No update available" with isError false.
                    if ( StringHelper.IsBlank( primitive ) == false &&
                        ServiceAgent.IsServerSignatureValid( serverPublicKey, primitive ) == true )
                    {
                        updates = ServiceAgent.ExtractUpdatableComponents( primitive, serverSessionKey );
                    }

                    this.CompleteCheckUpdate( updates );
                }
                catch ( WebException ex )
                {
                    DebugLogger.WriteException( ex );

                    switch ( ex.Status )
                    {
                        case WebExceptionStatus.Timeout:
                            {
                                this.OnCheckUpdateComplete( TIMEOUT_NET_CON_MSG, true, null );
                                break;
                            }
                        case WebExceptionStatus.ProtocolError:
                            {
                                this.OnCheckUpdateComplete( SERVER_ERROR_MSG, true, null );
                                break;
                            }
                        case WebExceptionStatus.UnknownError:
                            {
                                this.OnCheckUpdateComplete( this.UNKNOWN_ERROR_ONLINE_UPDATE_MSG, true, null );
                                break;
                            }
                        default:
                            {
                                this.OnCheckUpdateComplete( NO_NET_CON_MSG, true, null );
                                break;
                            }
                    }
                }
                catch ( ThreadAbortException )
                {
                }
                catch ( Exception ex )
                {
                    DebugLogger.WriteOnlineUpdateException( ex );

                    // Any unexpected failure, a SOAP fault included, is logged to the
                    // online-update log and reported with the unknown-error message.
                    this.OnCheckUpdateComplete( this.UNKNOWN_ERROR_ONLINE_UPDATE_MSG, true, null );
                }
                finally
                {
                    try
                    {
                        if ( token != null )
                        {
                            // The token is released in finally, as it is for activation, and any
                            // error from that is only logged.
                            proxy.CloseSecureChannel( token );
                        }
                    }
                    catch ( Exception ex )
                    {
                        DebugLogger.WriteException( ex );
                    }
                }
            }
        }

        
        /// <summary>
        /// This is where the result message is chosen. UpdateCheckTimeStamp is recorded only when
        /// updates were found, so a check that finds none leaves the previous stamp in place.
        /// </summary>
        private void CompleteCheckUpdate( IUpdatableItemCollection updates )
        {
            string message = null;

            if ( updates != null &&  updates.IsEmpty == false )
            {
                message = "The following update(s) are available:";
                AppSetting.Instance.UpdateCheckTimeStamp = DateTime.Now;
            }
            else
            {
                message = "No update available.";
            }

            this.OnCheckUpdateComplete( message, false, updates );
        }

        /// <summary>
        /// Items are downloaded one after another, each with its own HttpDownloader. The callbacks
        /// attribute progress and data to _currentFile, which this loop changes for each item, so
        /// they are only correct if Download finishes before the next iteration starts.
        /// </summary>
        private void StartDownload()
        {
            if ( HasInternetConnection() == false )
            {
                // With no connection the run ends at once with UpdateComplete(false), which also
                // clears the caller's item list; no download events are raised.
                this.OnUpdateComplete( false );
                return;
            }

            // The store is keyed by file name. ListDictionary.Add throws ArgumentException if the
            // same file name arrives twice in one run.
            this._downloadStore = new System.Collections.Specialized.ListDictionary();

            for ( int index = 0; index < this._updates.Count; index++ )
            {
                this._currentFile = this._updates[index].File;

                this._downloader = new HttpDownloader( this._updates[index].Url );
                // New handlers are attached for each downloader. _downloader keeps only the latest
                // one, so Stop cancels just the current transfer.
                this._downloader.ProgressCallback += new HttpDownloadProgressHandler( DownloadProgressCallback );
                this._downloader.CompleteCallback += new HttpDownloadCompleteHandler( DownloadCompleteCallback );
                this._downloader.Download();
            }

            // CompleteDownload runs on this same thread once every item has been fetched. It may
            // call StartDownload again for a single retry.
            this.CompleteDownload();
        }

        private void DownloadProgressCallback( long bytesRead, long totalBytes )
        {
            this.OnDownloadProgress( this._currentFile, bytesRead, totalBytes );
        }

        private void DownloadCompleteCallback( byte[] dataDownloaded )
        {
            // The bytes are stored before the event is raised, so the hash check later uses
            // exactly what was received.
            this._downloadStore.Add( this._currentFile, dataDownloaded );

            this.OnDownloadComplete( this._currentFile, dataDownloaded );
        }

        /// <summary>
        /// Finishing runs in three phases. First each stored download is hash-checked and written
        /// to the temp folder, then each written archive is unzipped into its own staging folder,
        /// and last the archives are deleted and a retry or the final event follows. Any exception
        /// stops the phase it occurs in and rolls back what that run produced.
        /// </summary>
        private void CompleteDownload()
        {
            // The array is sized to the number of stored downloads, but only the first `processed`
            // slots are filled. Hash mismatches leave trailing nulls, which the delete helpers
            // skip.
            string[] files = new String[this._downloadStore.Count];
            int processed = 0;
            bool hasError = false;

            IUpdatableItemCollection retry = ObjectFactory.CreateUpdatableItemCollection();
            string tempPath = AppSetting.Instance.TempPath;

            // Check hash and save to file
            IDictionaryEnumerator enumerator = this._downloadStore.GetEnumerator();

            // Updating is raised before any file touches the disk, so subscribers are told before
            // staging begins.
            this.OnUpdating();

            while ( enumerator.MoveNext() )
            {
                try
                {
                    // Check hash
                    string file = (string)enumerator.Key;
                    // CombineWithinFolder rejects names that resolve outside the temp folder. A
                    // name such as "..\x.zip" throws, is caught below, and abandons the whole run.
                    string filePath = ServiceAgent.CombineWithinFolder( tempPath, file );
                    byte[] data = (byte[])enumerator.Value;
                    // The downloaded bytes are hashed and Base64-encoded so they can be compared
                    // as text with the hash string the server supplied for the item.
                    string md5 = Convert.ToBase64String( FSHelper.GenerateHash( data ) );
                    IUpdatableItem item = null;
                    // The matching item is found by a linear scan on file name, and the first
                    // match wins.
                    for ( int checkIndex = 0; checkIndex < this._updates.Count; checkIndex++ )
                    {
                        if ( StringHelper.IsEqual( this._updates[checkIndex].File, file ) == true )
                        {
                            item = this._updates[checkIndex];
                            break;
                        }
                    }
                    // On a mismatch the file is not written; the item is queued for one more
                    // download attempt instead.
                    if ( StringHelper.IsEqual( item.Hash, md5, false ) == false )
                    {
                        retry.Add( item );
                        continue;
                    }

                    // Save file
                    using ( FileStream stream = new FileStream( filePath, FileMode.Create, FileAccess.Write, FileShare.None ) )
                    {
                        // FileMode.Create truncates any older file of the same name, so earlier
                        // content cannot mix with the new archive.
                        stream.Write( data, 0, data.Length );
                    }
                    // The path is recorded for both extraction and cleanup, and processed counts
                    // the valid archives written.
                    files[processed] = filePath;
                    processed++;
                }
                catch ( Exception ex )
                {
                    // One failure stops the loop through the break below. Every archive already
                    // written in this run is then deleted and UpdateComplete(false) is raised.
                    hasError = true;

                    DebugLogger.WriteOnlineUpdateException( ex );
                }

                if ( hasError == true )
                {
                    break;
                }
            }

            if ( hasError == true )
            {
                ServiceAgent.DeleteDownloadedFiles( files );

                this._state = EngineState.Completed;

                this.OnUpdateComplete( false );

                return;
            }
            
            // The directories array lines up with files by index. Slots past `processed` stay null
            // and are skipped when deleting.
            string[] directories = new String[files.Length];
            for ( int index = 0; index < processed; index++ )
            {
                string filename = Path.GetFileName( files[index] );
                // The staging folder is the temp folder plus the archive's name without its
                // extension. The AppStarter.exe archive gets ".starter" and every other archive
                // gets ".new"; for example, "Core.zip" stages into a "Core.new" folder and
                // "AppStarter.exe" into "AppStarter.starter".
                string extractDir = Path.Combine( tempPath, Path.GetFileNameWithoutExtension( files[index] ) );
                if ( StringHelper.IsEqual( filename, "AppStarter.exe" ) == true )
                {
                    extractDir += ".starter";
                }
                else
                {
                    extractDir += ".new";
                }
                // The folder is recorded before extraction starts, so a failure part way through
                // still removes the partly filled folder.
                directories[index] = extractDir;

                try
                {
                    // Any existing staging folder is deleted first, so files left by an earlier
                    // run cannot mix with this archive's contents.
                    if ( FSHelper.DirectoryExists( extractDir ) == true )
                    {
                        Directory.Delete( extractDir, true );
                    }
                    Directory.CreateDirectory( extractDir );

                    // SharpZipLib's ZipInputStream walks the archive entries in order. Each Read
                    // on it returns bytes of the current entry only, until that entry ends.
                    using ( ZipInputStream input = new ZipInputStream( File.Open( files[index], FileMode.Open, FileAccess.Read, FileShare.None ) ) )
                    {
                        ZipEntry entry = null;
                        while ( ( entry = input.GetNextEntry() ) != null )
                        {
                            // Path.GetFileName drops any folder part of the entry name, so every
                            // entry lands directly in the staging folder. An AppStarter.exe entry
                            // becomes "AppStarter.exe.starter" and, for example, "Core.dll"
                            // becomes "Core.dll.new". The comparison uses the full entry name, so
                            // an AppStarter.exe stored inside a folder in the archive gets ".new".
                            if ( StringHelper.IsEqual( entry.Name, "AppStarter.exe" ) == true )
                            {
                                filename = Path.Combine( extractDir, Path.GetFileName( entry.Name ) + ".starter" );
                            }
                            else
                            {
                                filename = Path.Combine( extractDir, Path.GetFileName( entry.Name ) + ".new" );
                            }

                            using ( FileStream output = new FileStream( filename, FileMode.OpenOrCreate, FileAccess.Write, FileShare.None ) )
                            {
                                // The entry is copied in 1024-byte chunks until Read returns 0,
                                // which marks the end of the current entry rather than of the
                                // whole archive.
                                int size = 1024;
                                byte[] data = new byte[size];
                                while ( true )
                                {
                                    size = input.Read( data, 0, data.Length );
                                    if ( size > 0 )
                                    {
                                        output.Write( data, 0, size );
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }

                            // Encrypt setting.config and Definitions.dat on disk before installing them.
                            if ( StringHelper.IsEqual( entry.Name, "Definitions.dat" ) == true ||
                                StringHelper.IsEqual( entry.Name, "setting.config" ) == true )
                            {
                                // Two staged files are encrypted in place. Each is read whole,
                                // encrypted with Crypto.EncryptByte, and written back after
                                // SetLength(0), so no plain bytes remain past the end of the
                                // encrypted data.
                                using ( FileStream output = new FileStream( filename, FileMode.Open, FileAccess.ReadWrite, FileShare.None ) )
                                {
                                    byte[] inputData = new byte[output.Length];
                                    output.Read( inputData, 0, inputData.Length );

                                    byte[] encrypted = Crypto.EncryptByte( inputData );

                                    // Erase the output with the new encrypted data
                                    output.SetLength( 0 );
                                    output.Write( encrypted, 0, encrypted.Length );
                                }

                                if ( StringHelper.IsEqual( entry.Name, "Definitions.dat" ) == true )
                                {
                                    // The check uses the entry name, while the file on disk
                                    // carries the staging suffix. DataHelper.DeleteDefinitionFile
                                    // is called only after a new definitions file has been staged.
                                    DataHelper.DeleteDefinitionFile();
                                }
                            }
                        }
                    }
                }
                catch ( Exception ex )
                {
                    // An extraction failure stops the loop; every staging folder made in this run
                    // is removed below.
                    hasError = true;

                    DebugLogger.WriteOnlineUpdateException( ex );
                }

                if ( hasError == true )
                {
                    break;
                }
            }

            if ( hasError == true )
            {
                // On an extraction failure all staging folders are deleted, including ones that
                // extracted without trouble before the failure.
                ServiceAgent.DeleteExtractedDirectories( directories );
            }

            // The downloaded archives are always deleted at this point, whether or not extraction
            // succeeded.
            ServiceAgent.DeleteDownloadedFiles( files );

            // At most one retry runs. It happens only if some hashes failed, nothing threw, and
            // this is not already the retry pass. For example, with three items and one mismatch,
            // the retry fetches only that item; if it mismatches again, the run ends with
            // UpdateComplete(false). Files staged in the first pass stay in place during the
            // retry.
            if ( retry.Count > 0 && hasError == false && this._isRetry == false )
            {
                this._isRetry = true;
                this._updates = retry;
                // The retry runs on this same thread. StartDownload makes a fresh store, and the
                // completion event is raised by that nested call.
                this.StartDownload();
                return;
            }

            lock ( typeof( ServiceAgent ) )
            {
                // The component cache is cleared so the next UpdatableComponents read scans the
                // application folder again.
                ServiceAgent._updatableComponents = null;
            }

            // The run counts as successful only with no exceptions and no hash mismatch left after
            // the retry.
            this.OnUpdateComplete( !hasError && retry.Count == 0 );
        }
        #endregion Helper Methods 

		#region Static Methods (22) 

        /// <summary>
        /// Combines a folder and a relative file name, ensuring the result stays inside the folder.
        /// </summary>
        /// <param name="folder">The base folder.</param>
        /// <param name="file">The file name relative to the folder.</param>
        /// <returns>The combined path.</returns>
        private static string CombineWithinFolder( string folder, string file )
        {
            // Containment is checked on fully resolved paths. A separator is added to the base so
            // that a sibling folder whose name merely starts with the temp folder's name does not
            // pass. An empty folder means the current directory, and the comparison ignores case.
            // The unresolved combined path is what gets returned.
            string combined = Path.Combine( folder, file );
            string baseFull = ( folder.Length == 0 ) ? Directory.GetCurrentDirectory() : Path.GetFullPath( folder );
            baseFull = baseFull.TrimEnd( Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar ) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath( combined );

            if ( fullPath.StartsWith( baseFull, StringComparison.OrdinalIgnoreCase ) == false )
            {
                throw new ApplicationException( "Update file name resolves outside the temp folder: " + file );
            }

            return combined;
        }

        /// <summary>
        /// Delete files used in the update process
        /// </summary>
        /// <param name="files">The list of files to delete</param>
        private static void DeleteDownloadedFiles( string[] files )
        {
            // Files are deleted in reverse order and blank slots are skipped. A failure on one
            // file is logged and the rest are still attempted.
            for ( int index = files.Length - 1; index > -1; index-- )
            {
                if ( StringHelper.IsBlank( files[index] ) == false )
                {
                    try
                    {
                        File.Delete( files[index] );
                    }
                    catch ( Exception ex )
                    {
                        DebugLogger.WriteOnlineUpdateException( ex );
                    }
                }
            }
        }

        /// <summary>
        /// Delete directories used during the update process
        /// </summary>
        /// <param name="directories">The list of directories to delete</param>
        private static void DeleteExtractedDirectories( string[] directories )
        {
            // Each folder is deleted recursively, and one that cannot be removed is logged without
            // stopping the others.
            for ( int index = directories.Length - 1; index > -1; index-- )
            {
                if ( StringHelper.IsBlank( directories[index] ) == false )
                {
                    try
                    {
                        Directory.Delete( directories[index], true );
                    }
                    catch ( Exception ex )
                    {
                        DebugLogger.WriteOnlineUpdateException( ex );
                    }
                }
            }
        }

        /// <summary>
        /// The request is an exchangeSessionKey root holding one sessionKey element. That element
        /// contains the client session key encrypted with the server's public key and
        /// Base64-encoded, and the whole document is then signed with the client's private key.
        /// </summary>
        private static string GenerateSessionKeyExchangeRequest(
            string serverPublicKey,
            byte[] clientSessionKey,
            string clientPrivateKey )
        {
            StringBuilder output = new StringBuilder();
            using ( StringWriter stringWriter = new StringWriter( output, CultureInfo.InvariantCulture ) )
            {
                XmlTextWriter writer = new XmlTextWriter( stringWriter );

                writer.WriteStartDocument();
                writer.WriteStartElement( "exchangeSessionKey" );

                writer.WriteStartElement( "sessionKey" );
                using ( RSACryptoServiceProvider csp = ServiceAgent.CreateCSP( serverPublicKey ) )
                {
                    // RSAKeyTransform is used instead of calling the provider directly, so older
                    // systems can take the native CryptoAPI path and their byte order is handled.
                    RSAKeyTransform transform = new RSAKeyTransform( csp );
                    byte[] cipher = transform.Encrypt( clientSessionKey );
                    writer.WriteString( Convert.ToBase64String( cipher ) );
                }
                writer.WriteEndElement();

                writer.WriteEndElement();
                writer.WriteEndDocument();
                writer.Close();
            }

            XmlDocument plainDoc = new XmlDocument();
            plainDoc.LoadXml( output.ToString() );

            // Signing
            using ( RSACryptoServiceProvider csp = ServiceAgent.CreateCSP( clientPrivateKey ) )
            {
                SignedXml signedXml = new SignedXml( plainDoc );
                signedXml.SigningKey = csp;
                // Reference("") signs the whole document, and the enveloped-signature transform
                // leaves the Signature element out of the digest. Appending the signature to the
                // root after it is computed therefore does not break verification.
                signedXml.SignedInfo.CanonicalizationMethod = "http://www.w3.org/TR/2001/REC-xml-c14n-20010315";
                Reference reference = new Reference( String.Empty );
                reference.AddTransform( new XmlDsigEnvelopedSignatureTransform( false ) );
                signedXml.AddReference( reference );
                signedXml.ComputeSignature();
                XmlElement xmlSignature = signedXml.GetXml();
                plainDoc.DocumentElement.AppendChild( xmlSignature );
                return plainDoc.OuterXml;
            }
        }

        /// <summary>
        /// Replies are parsed with XmlResolver set to null, so no external resources are fetched.
        /// The first Signature element in the XML-DSig namespace is checked against the server's
        /// public key only. A reply with no signature makes LoadXml throw, which ends in the
        /// caller's error handling instead of returning false.
        /// </summary>
        private static bool IsServerSignatureValid( string serverPublicKey, string signedData )
        {
            using ( RSACryptoServiceProvider csp = ServiceAgent.CreateCSP( serverPublicKey ) )
            {
                XmlDocument sigDoc = new XmlDocument();
                sigDoc.XmlResolver = null;
                sigDoc.LoadXml( signedData );
                SignedXml signedXml = new SignedXml( sigDoc );
                XmlElement xmlSignature = sigDoc.GetElementsByTagName( "Signature", "http://www.w3.org/2000/09/xmldsig#" )[0] as XmlElement;
                signedXml.LoadXml( xmlSignature );
                return signedXml.CheckSignature( csp );
            }
        }

        /// <summary>
        /// The sessionKey element is looked up as an unqualified child of the root. If it is
        /// missing or blank, the out value stays null, and the callers report that as a blank
        /// server session key.
        /// </summary>
        private static void ExtractServerSessionKey(
            string clientPrivateKey,
            string cipherData,
            out byte[] serverSessionKey )
        {
            serverSessionKey = null;

            // Load cipher data                      
            XmlDocument docPlain = new XmlDocument();
            docPlain.XmlResolver = null;
            docPlain.LoadXml( cipherData );

            XmlNode node = docPlain.DocumentElement.SelectSingleNode( "sessionKey" );
            if ( node != null &&
                StringHelper.IsBlank( node.InnerText ) == false )
            {
                using ( RSACryptoServiceProvider csp = ServiceAgent.CreateCSP( clientPrivateKey ) )
                {
                    RSAKeyTransform transform = new RSAKeyTransform( csp );

                    // Decrypt cipher data
                    serverSessionKey = transform.Decrypt( Convert.FromBase64String( node.InnerText ) );
                }
            }
        }

        /// <summary>
        /// The encrypted request wraps the plain activation XML. That XML is converted to UTF-16
        /// bytes, encrypted with the client session key, Base64-encoded into a parameters element,
        /// and the document is signed with the client's private key.
        /// </summary>
        private static string GenerateActivationRequest(
            Guid activationKey,
            byte[] clientSessionKey,
            string clientPrivateKey )
        {
            string parameters = ServiceAgent.GenerateActivationRequest( activationKey );
            byte[] cipherParameters = ServiceAgent.SessionSecurity.Encrypt( clientSessionKey, Encoding.Unicode.GetBytes( parameters ) );

            StringBuilder output = new StringBuilder();
            using ( StringWriter stringWriter = new StringWriter( output, CultureInfo.InvariantCulture ) )
            {
                XmlTextWriter writer = new XmlTextWriter( stringWriter );

                writer.WriteStartDocument();
                writer.WriteStartElement( "activationRequest" );

                writer.WriteStartElement( "parameters" );
                writer.WriteBase64( cipherParameters, 0, cipherParameters.Length );
                writer.WriteEndElement();

                writer.WriteEndElement();
                writer.WriteEndDocument();
                writer.Close();
            }

            return ServiceAgent.SignXml( clientPrivateKey, output.ToString() );
        }

        /// <summary>
        /// The plain activation request carries the key, the OS platform, version and any service
        /// pack, the client clock, and the CPU, disk and MAC lists. A list is left out when the
        /// machine reports none. These come from the same identity helpers HasValidLicense later
        /// compares against.
        /// </summary>
        private static string GenerateActivationRequest( Guid activationKey )
        {
            StringBuilder output = new StringBuilder();

            using ( StringWriter stringWriter = new StringWriter( output, CultureInfo.InvariantCulture ) )
            {
                XmlTextWriter writer = new XmlTextWriter( stringWriter );

                writer.WriteStartDocument();
                writer.WriteStartElement( "activationRequest" );
                // Writing an xmlns attribute sets the default namespace. Child elements are
                // written in that same namespace, so no prefixes are produced.
                writer.WriteAttributeString( "xmlns", ActivationRequestSchemaNamespace );

                writer.WriteStartElement( "activationKey", ActivationRequestSchemaNamespace );
                writer.WriteString( activationKey.ToString() );
                writer.WriteEndElement();

                writer.WriteStartElement( "systemInfo", ActivationRequestSchemaNamespace );

                writer.WriteStartElement( "os", ActivationRequestSchemaNamespace );
                OS os = OSHelper.OS;
                writer.WriteAttributeString( "platform", ActivationRequestSchemaNamespace, os.Platform.ToString() );
                writer.WriteAttributeString( "version", ActivationRequestSchemaNamespace, os.Version.ToString() );
                if ( OSHelper.HasServicePack == true )
                {
                    writer.WriteAttributeString( "servicePackVersion", ActivationRequestSchemaNamespace, OSHelper.ServicePackVersion.ToString() );
                }
                writer.WriteEndElement();

                writer.WriteStartElement( "clientClock", ActivationRequestSchemaNamespace );
                writer.WriteString( StringHelper.Convert( DateTime.Now ) );
                writer.WriteEndElement();

                // Hardware values are written in the order the helper returns them; the server
                // records them for the later hardware match.
                string[] cpuSerials = MachineIdentityHelper.GetCpuSerials();
                if ( cpuSerials != null && cpuSerials.Length > 0 )
                {
                    writer.WriteStartElement( "cpu", ActivationRequestSchemaNamespace );
                    for ( int index = 0; index < cpuSerials.Length; index++ )
                    {
                        writer.WriteStartElement( "serial", ActivationRequestSchemaNamespace );
                        writer.WriteString( cpuSerials[index] );
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }

                string[] diskSerials = MachineIdentityHelper.GetDiskSerials();
                if ( diskSerials != null && diskSerials.Length > 0 )
                {
                    writer.WriteStartElement( "hdd", ActivationRequestSchemaNamespace );
                    for ( int index = 0; index < diskSerials.Length; index++ )
                    {
                        writer.WriteStartElement( "serial", ActivationRequestSchemaNamespace );
                        writer.WriteString( diskSerials[index] );
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }

                string[] macAddresses = MachineIdentityHelper.GetMacAddresses();
                if ( macAddresses != null && macAddresses.Length > 0 )
                {
                    writer.WriteStartElement( "mac", ActivationRequestSchemaNamespace );
                    for ( int index = 0; index < macAddresses.Length; index++ )
                    {
                        writer.WriteStartElement( "address", ActivationRequestSchemaNamespace );
                        writer.WriteString( macAddresses[index] );
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
                writer.WriteEndDocument();
                writer.Close();
            }

            return output.ToString();
        }

        /// <summary>
        /// The encrypted expiry-sync request follows the same pattern as the activation wrapper,
        /// with the plain sync XML encrypted, placed under a resolveRequest root and signed.
        /// </summary>
        private static string GenerateSynchronizeExpireDateRequest(
            string activationKey,
            byte[] clientSessionKey,
            string clientPrivateKey )
        {
            string parameters = ServiceAgent.GenerateSynchronizeExpireDateRequest( activationKey );
            byte[] cipherParameters = ServiceAgent.SessionSecurity.Encrypt( clientSessionKey, Encoding.Unicode.GetBytes( parameters ) );

            StringBuilder output = new StringBuilder();
            using ( StringWriter stringWriter = new StringWriter( output, CultureInfo.InvariantCulture ) )
            {
                XmlTextWriter writer = new XmlTextWriter( stringWriter );
                
                writer.WriteStartDocument();
                writer.WriteStartElement( "resolveRequest" );

                writer.WriteStartElement( "parameters" );
                writer.WriteBase64( cipherParameters, 0, cipherParameters.Length );
                writer.WriteEndElement();

                writer.WriteEndElement();
                writer.WriteEndDocument();
                writer.Close();
            }

            return ServiceAgent.SignXml( clientPrivateKey, output.ToString() );
        }

        /// <summary>
        /// The plain expiry-sync request is a resolveRequest root with the key and client clock.
        /// Unlike the activation and update requests, it uses no namespace.
        /// </summary>
        private static string GenerateSynchronizeExpireDateRequest( string activationKey )
        {
            StringBuilder output = new StringBuilder();
            using ( StringWriter stringWriter = new StringWriter( output, CultureInfo.InvariantCulture ) )
            {
                XmlTextWriter writer = new XmlTextWriter( stringWriter );

                writer.WriteStartDocument();
                writer.WriteStartElement( "resolveRequest" );

                writer.WriteStartElement( "activationKey" );
                writer.WriteString( activationKey );
                writer.WriteEndElement();

                writer.WriteStartElement( "clientClock" );
                writer.WriteString( StringHelper.Convert( DateTime.Now ) );
                writer.WriteEndElement();

                writer.WriteEndElement();
                writer.WriteEndDocument();
                writer.Close();
            }

            return output.ToString();
        }

        /// <summary>
        /// The encrypted validity request follows the same pattern, with the plain IsValid XML
        /// encrypted into a parameters element and signed.
        /// </summary>
        private static string GenerateIsValidRequest(
            string activationKey,
            byte[] clientSessionKey,
            string clientPrivateKey )
        {
            string parameters = ServiceAgent.GenerateIsValidRequest( activationKey );
            byte[] cipherParameters = ServiceAgent.SessionSecurity.Encrypt( clientSessionKey, Encoding.Unicode.GetBytes( parameters ) );

            StringBuilder output = new StringBuilder();
            using ( StringWriter stringWriter = new StringWriter( output, CultureInfo.InvariantCulture ) )
            {
                XmlTextWriter writer = new XmlTextWriter( stringWriter );
                
                writer.WriteStartDocument();
                writer.WriteStartElement( "validRequest" );

                writer.WriteStartElement( "parameters" );
                writer.WriteBase64( cipherParameters, 0, cipherParameters.Length );
                writer.WriteEndElement();

                writer.WriteEndElement();
                writer.WriteEndDocument();
                writer.Close();
            }

            return ServiceAgent.SignXml( clientPrivateKey, output.ToString() );
        }

        /// <summary>
        /// The plain validity request holds only the activation key, under an unqualified
        /// validRequest root.
        /// </summary>
        private static string GenerateIsValidRequest( string activationKey )
        {
            StringBuilder output = new StringBuilder();
            using ( StringWriter stringWriter = new StringWriter( output, CultureInfo.InvariantCulture ) )
            {
                XmlTextWriter writer = new XmlTextWriter( stringWriter );

                writer.WriteStartDocument();
                writer.WriteStartElement( "validRequest" );

                writer.WriteStartElement( "activationKey" );
                writer.WriteString( activationKey );
                writer.WriteEndElement();

                writer.WriteEndElement();
                writer.WriteEndDocument();
                writer.Close();
            }

            return output.ToString();
        }

        /// <summary>
        /// The encrypted update request is built from the plain component list XML, encrypted with
        /// the client session key and signed under an updateRequest root.
        /// </summary>
        private static string GenerateCheckUpdateRequest(
            string activationKey,
            byte[] clientSessionKey,
            string clientPrivateKey,
            IUpdatableItemCollection components )
        {
            string parameters = ServiceAgent.GenerateCheckUpdateRequest( activationKey, components );
            byte[] cipherParameters = ServiceAgent.SessionSecurity.Encrypt( clientSessionKey, Encoding.Unicode.GetBytes( parameters ) );

            StringBuilder output = new StringBuilder();
            using ( StringWriter stringWriter = new StringWriter( output, CultureInfo.InvariantCulture ) )
            {
                XmlTextWriter writer = new XmlTextWriter( stringWriter );

                writer.WriteStartDocument();
                writer.WriteStartElement( "updateRequest" );

                writer.WriteStartElement( "parameters" );
                writer.WriteBase64( cipherParameters, 0, cipherParameters.Length );
                writer.WriteEndElement();

                writer.WriteEndElement();
                writer.WriteEndDocument();
                writer.Close();
            }

            return ServiceAgent.SignXml( clientPrivateKey, output.ToString() );
        }

        /// <summary>
        /// One fileInfo element is written per component, with its file name in a "key" attribute,
        /// its version, and its release date. The server's reply uses a "file" attribute for the
        /// same value.
        /// </summary>
        private static string GenerateCheckUpdateRequest( string activationKey, IUpdatableItemCollection components )
        {
            StringBuilder output = new StringBuilder();
            using ( StringWriter stringWriter = new StringWriter( output, CultureInfo.InvariantCulture ) )
            {
                XmlTextWriter writer = new XmlTextWriter( stringWriter );

                writer.WriteStartDocument();
                writer.WriteStartElement( "updateRequest" );
                writer.WriteAttributeString( "xmlns", UpdateRequestSchemaNamespace );

                writer.WriteStartElement( "activationKey", UpdateRequestSchemaNamespace );
                writer.WriteString( activationKey );
                writer.WriteEndElement();

                for ( int index = 0; index < components.Count; index++ )
                {
                    writer.WriteStartElement( "fileInfo", UpdateRequestSchemaNamespace );
                    writer.WriteAttributeString( "key", UpdateRequestSchemaNamespace, components[index].File );
                    writer.WriteAttributeString( "version", UpdateRequestSchemaNamespace, components[index].Version.ToString() );
                    writer.WriteAttributeString( "releaseDate", UpdateRequestSchemaNamespace, StringHelper.Convert( components[index].ReleaseDate ) );
                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
                writer.WriteEndDocument();
                writer.Close();
            }

            return output.ToString();
        }

        /// <summary>
        /// A machine-key-store RSA provider is built and disposed just to see whether construction
        /// works. Only a CryptographicException makes it return false; once construction succeeds,
        /// csp is non-null even after it has been disposed.
        /// </summary>
        private static bool CanCreateCSP()
        {
            RSACryptoServiceProvider csp = null;

            try
            {
                using ( csp = ServiceAgent.CreateCSP() )
                {
                }
            }
            catch ( CryptographicException )
            {
            }

            return csp != null;
        }

        /// <summary>
        /// Every provider in this class uses the machine key store. Key pairs made here therefore
        /// do not depend on the current user's key container.
        /// </summary>
        private static RSACryptoServiceProvider CreateCSP()
        {
            CspParameters cspParams = new CspParameters();
            cspParams.Flags = CspProviderFlags.UseMachineKeyStore;
            return new RSACryptoServiceProvider( cspParams );
        }

        /// <summary>
        /// Importing an XML key decides what the provider can do. Public-only XML allows encrypting
        /// and verifying, while XML that includes private parameters also allows decrypting and
        /// signing.
        /// </summary>
        private static RSACryptoServiceProvider CreateCSP( string key )
        {
            RSACryptoServiceProvider csp = ServiceAgent.CreateCSP();
            csp.FromXmlString( key );                                            
            return csp;
        }

        private static void GenerateLicense( ILicenseInfo license )
        {
            // Crypto.EncryptObject produces the bytes that the License getter later reads back
            // with Crypto.DecryptObject. The file is opened with FileShare.None while writing, so
            // readers have to wait.
            byte[] data = Crypto.EncryptObject( license );
            using ( FileStream file = new FileStream( ServiceAgent.LicenseFile, FileMode.OpenOrCreate, FileAccess.Write, FileShare.None ) )
            {
                file.Write( data, 0, data.Length );
            }
        }

        /// <summary>
        /// The existence check keeps DeleteFile from being called on a license that is not there.
        /// Callers hold the type lock around this call.
        /// </summary>
        private static void DeleteLicense()
        {
            if ( FSHelper.FileExists( ServiceAgent.LicenseFile ) == true )
            {
                FSHelper.DeleteFile( ServiceAgent.LicenseFile );
            }
        }

        /// <summary>
        /// ResetLicense only touches shared state. It clears the license cache and validation
        /// verdict, and it turns off auto-start, update checking and the restore prompt in the user
        /// preferences.
        /// </summary>
        private void ResetLicense()
        {
            ServiceAgent._licenseInfo = null;
            ServiceAgent._validationChecked = false;
            ServiceAgent._isValid = false;

            UserPreference userPreference = AppSetting.Instance.UserPreference;
            userPreference.AutoStartService = false;
            userPreference.UpdateSetting = UpdateType.None;
            userPreference.PromptOnRestore = false;
        }

        /// <summary>
        /// The root's unqualified "content" element holds the license as Base64 ciphertext. It is
        /// decrypted with the server session key, decoded as UTF-16, and parsed by the plain
        /// overload.
        /// </summary>
        private static ILicenseInfo ExtractLicense( string licenseXml, byte[] serverSessionKey )
        {
            XmlDocument sessionDoc = new XmlDocument();
            sessionDoc.XmlResolver = null;
            sessionDoc.LoadXml( licenseXml );

            XmlNode licNode = sessionDoc.DocumentElement.SelectSingleNode( "content" );
            if ( licNode == null ||
                StringHelper.IsBlank( licNode.InnerText ) == true )
            {
                throw new ApplicationException( "License content is empty." );
            }

            string primitive = Encoding.Unicode.GetString( ServiceAgent.SessionSecurity.Decrypt( serverSessionKey, Convert.FromBase64String( licNode.InnerText ) ) );
            if ( StringHelper.IsBlank( primitive ) == true )
            {
                throw new ApplicationException( "License content is blank." );
            }

            return ServiceAgent.ExtractLicense( primitive );
        }

        /// <summary>
        /// All license elements are looked up in the license namespace through the "lic" prefix.
        /// The key, systemInfo, os with platform and version, at least one hardware value, and all
        /// four timestamps are required. Only isBeta is optional.
        /// </summary>
        private static ILicenseInfo ExtractLicense( string licenseXml )
        {
            ILicenseInfo license = ObjectFactory.CreateLicenseInfo();
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml( licenseXml );

            XmlNamespaceManager nsmgr = new XmlNamespaceManager( doc.NameTable );
            nsmgr.AddNamespace( "lic", ServiceAgent.LicenseSchemaNamespace );

            XmlNode activationKeyNode = doc.DocumentElement.SelectSingleNode( "lic:activationKey", nsmgr );
            if ( activationKeyNode == null ||
                StringHelper.IsBlank( activationKeyNode.InnerText ) == true )
            {
                throw new ApplicationException( "Activation key is blank" );
            }
            // The Guid constructor throws FormatException on malformed text. That exception is not
            // wrapped here and reaches the caller's handler as it is.
            license.ActivationKey = new Guid( activationKeyNode.InnerText );

            XmlNode isBetaNode = doc.DocumentElement.SelectSingleNode( "lic:isBeta", nsmgr );
            if ( isBetaNode != null &&
                StringHelper.IsBlank( isBetaNode.InnerText ) == false )
            {
                try
                {
                    // isBeta is optional, and text that does not parse leaves the license's
                    // default value unchanged instead of failing.
                    license.IsBeta = bool.Parse( isBetaNode.InnerText );
                }
                catch { }
            }

            XmlNode systemInfoNode = doc.DocumentElement.SelectSingleNode( "lic:systemInfo", nsmgr );
            if ( systemInfoNode == null ||
                systemInfoNode.ChildNodes.Count == 0 )
            {
                throw new ApplicationException( "System info is blank." );
            }

            license.SystemInfo = ObjectFactory.CreateSystemInfo();

            XmlNode osNode = systemInfoNode.SelectSingleNode( "lic:os", nsmgr );
            if ( osNode == null ||
                osNode.Attributes.Count == 0 )
            {
                throw new ApplicationException( "Operating system is blank." );
            }

            XmlAttribute platform = osNode.Attributes["platform", LicenseSchemaNamespace];
            if ( platform == null ||
                StringHelper.IsBlank( platform.Value ) == true )
            {
                throw new ApplicationException( "Operating system platform is blank." );
            }

            XmlAttribute version = osNode.Attributes["version", LicenseSchemaNamespace];
            if ( version == null ||
                StringHelper.IsBlank( version.Value ) == true )
            {
                throw new ApplicationException( "Operating system version is blank." );
            }

            // Enum.Parse ignores case, so "win32nt" is accepted. Version needs two to four numeric
            // parts, such as "5.1.2600"; anything else throws.
            PlatformID platformId = ( PlatformID )Enum.Parse( typeof( PlatformID ), platform.Value, true );
            Version osVersion = new Version( version.Value );
            license.SystemInfo.OS = new OS( platformId, osVersion );

            // CPU
            XmlNode cpuNode = systemInfoNode.SelectSingleNode( "lic:cpu", nsmgr );
            if ( cpuNode != null &&
                cpuNode.ChildNodes.Count > 0 )
            {
                XmlNodeList cpuSerialNodes = cpuNode.SelectNodes( "lic:serial", nsmgr );
                for ( int index = 0; index < cpuSerialNodes.Count; index++ )
                {
                    // Blank serials are skipped, so an element that is present but empty does not
                    // count as hardware to match.
                    if ( StringHelper.IsBlank( cpuSerialNodes[index].InnerText ) == false )
                    {
                        license.SystemInfo.CpuSerials.Add( cpuSerialNodes[index].InnerText );
                    }
                }
            }

            // HDD
            XmlNode hddNode = systemInfoNode.SelectSingleNode( "lic:hdd", nsmgr );
            if ( hddNode != null &&
                hddNode.ChildNodes.Count > 0 )
            {
                XmlNodeList hddSerialNodes = hddNode.SelectNodes( "lic:serial", nsmgr );
                if ( hddSerialNodes != null && hddSerialNodes.Count > 0 )
                {
                    for ( int index = 0; index < hddSerialNodes.Count; index++ )
                    {
                        if ( StringHelper.IsBlank( hddSerialNodes[index].InnerText ) == false )
                        {
                            license.SystemInfo.DiskSerials.Add( hddSerialNodes[index].InnerText );
                        }
                    }
                }
            }

            // MAC
            XmlNode macNode = systemInfoNode.SelectSingleNode( "lic:mac", nsmgr );
            if ( macNode != null &&
                macNode.ChildNodes.Count > 0 )
            {
                XmlNodeList macSerialNodes = macNode.SelectNodes( "lic:address", nsmgr );
                if ( macSerialNodes != null && macSerialNodes.Count > 0 )
                {
                    for ( int index = 0; index < macSerialNodes.Count; index++ )
                    {
                        if ( StringHelper.IsBlank( macSerialNodes[index].InnerText ) == false )
                        {
                            license.SystemInfo.MacAddresses.Add( macSerialNodes[index].InnerText );
                        }
                    }
                }
            }

            // At least one hardware value is required, because HasValidLicense can only pass when
            // some recorded value matches the current machine.
            if ( license.SystemInfo.CpuSerials.Count == 0 && 
                license.SystemInfo.DiskSerials.Count == 0 && 
                license.SystemInfo.MacAddresses.Count == 0 )
            {
                throw new ApplicationException( "Did not find any hardware info." );
            }

            XmlNode timeStampNode = doc.DocumentElement.SelectSingleNode( "lic:timeStamps", nsmgr );
            if ( timeStampNode == null ||
                timeStampNode.ChildNodes.Count == 0 )
            {
                throw new ApplicationException( "TimeStamp is blank." );
            }

            XmlNode serverTimeStampNode = timeStampNode.SelectSingleNode( "lic:server", nsmgr );
            if ( serverTimeStampNode == null ||
                serverTimeStampNode.ChildNodes.Count == 0 )
            {
                throw new ApplicationException( "Server TimeStamp is blank." );
            }

            XmlNode clientTimeStampNode = timeStampNode.SelectSingleNode( "lic:client", nsmgr );
            if ( clientTimeStampNode == null ||
                clientTimeStampNode.ChildNodes.Count == 0 )
            {
                throw new ApplicationException( "Client timestamp is blank." );
            }

            XmlNode node = serverTimeStampNode.SelectSingleNode( "lic:start", nsmgr );
            if ( node == null ||
                StringHelper.IsBlank( node.InnerText ) == true )
            {
                throw new ApplicationException( "Server start date is blank." );
            }

            license.ServerTimeStamp = ObjectFactory.CreateTimeStamp();
            try
            {
                // Dates are parsed with the invariant culture, so the server's format does not
                // depend on the client's regional settings. A parse failure is reported as an
                // invalid date.
                license.ServerTimeStamp.Start = DateTime.Parse( node.InnerText, CultureInfo.InvariantCulture );
            }
            catch
            {
                throw new ApplicationException( "Invalid server start date." );
            }

            XmlNode node2 = serverTimeStampNode.SelectSingleNode( "lic:expire", nsmgr );
            if ( node2 == null ||
                StringHelper.IsBlank( node2.InnerText ) == true )
            {
                throw new ApplicationException( "Server expire date is blank." );
            }

            try
            {
                license.ServerTimeStamp.Expire = DateTime.Parse( node2.InnerText, CultureInfo.InvariantCulture );
            }
            catch
            {
                throw new ApplicationException( "Invalid server expire date." );
            }

            XmlNode node3 = clientTimeStampNode.SelectSingleNode( "lic:start", nsmgr );
            if ( node3 == null ||
                StringHelper.IsBlank( node3.InnerText ) == true )
            {
                throw new ApplicationException( "Client start date is blank." );
            }

            // Only the client timestamps are used by HasValidLicense. The server timestamps are
            // parsed and stored, but the code shown here does not read them.
            license.ClientTimeStamp = ObjectFactory.CreateTimeStamp();
            try
            {
                license.ClientTimeStamp.Start = DateTime.Parse( node3.InnerText, CultureInfo.InvariantCulture );
            }
            catch
            {
                throw new ApplicationException( "Invalid client start date." );
            }

            XmlNode node4 = clientTimeStampNode.SelectSingleNode( "lic:expire", nsmgr );
            if ( node4 == null ||
                StringHelper.IsBlank( node4.InnerText ) == true )
            {
                throw new ApplicationException( "Client expire date is blank." );
            }

            try
            {
                license.ClientTimeStamp.Expire = DateTime.Parse( node4.InnerText, CultureInfo.InvariantCulture );
            }
            catch
            {
                throw new ApplicationException( "Invalid client expire date." );
            }

            return license;
        }

        /// <summary>
        /// The encrypted expiry reply is unwrapped the same way as the license: the content element
        /// is decrypted with the server session key and decoded as UTF-16.
        /// </summary>
        private static DateTime ExtractExpireDate( string expireDateXml, byte[] serverSessionKey )
        {
            XmlDocument sessionDoc = new XmlDocument();
            sessionDoc.XmlResolver = null;
            sessionDoc.LoadXml( expireDateXml );

            XmlNode expireDateNode = sessionDoc.DocumentElement.SelectSingleNode( "content" );
            if ( expireDateNode == null ||
                StringHelper.IsBlank( expireDateNode.InnerText ) == true )
            {
                throw new ApplicationException( "Expire date content is empty." );
            }

            string primitive = Encoding.Unicode.GetString( ServiceAgent.SessionSecurity.Decrypt( serverSessionKey, Convert.FromBase64String( expireDateNode.InnerText ) ) );
            if ( StringHelper.IsBlank( primitive ) == true )
            {
                throw new ApplicationException( "ExpireDate content is blank." );
            }

            return ServiceAgent.ExtractExpireDate( primitive );
        }

        private static DateTime ExtractExpireDate( string expireDateXml )
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml( expireDateXml );

            // The root is matched by LocalName, so any namespace prefix is accepted. Its whole
            // inner text must be a date that the invariant culture can parse.
            if ( StringHelper.IsEqual( doc.DocumentElement.LocalName, "expireDate" ) == false )
            {
                throw new ApplicationException( "Invalid expire date content." );
            }

            XmlNode node = doc.DocumentElement;
            if ( node == null ||
                StringHelper.IsBlank( node.InnerText ) == true )
            {
                throw new ApplicationException( "Expire date is blank." );
            }

            try
            {
                return DateTime.Parse( node.InnerText, CultureInfo.InvariantCulture );
            }
            catch
            {
                throw new ApplicationException( "Invalid expire date." );
            }
        }

        /// <summary>
        /// The encrypted validity reply uses the same content element and decryption as the other
        /// encrypted replies.
        /// </summary>
        private static bool ExtractIsValid( string isValidXml, byte[] serverSessionKey )
        {
            XmlDocument sessionDoc = new XmlDocument();
            sessionDoc.XmlResolver = null;
            sessionDoc.LoadXml( isValidXml );

            XmlNode sessionKeyNode = sessionDoc.DocumentElement.SelectSingleNode( "content" );
            if ( sessionKeyNode == null ||
                StringHelper.IsBlank( sessionKeyNode.InnerText ) == true )
            {
                throw new ApplicationException( "IsValid content is empty." );
            }

            string primitive = Encoding.Unicode.GetString( ServiceAgent.SessionSecurity.Decrypt( serverSessionKey, Convert.FromBase64String( sessionKeyNode.InnerText ) ) );
            if ( StringHelper.IsBlank( primitive ) == true )
            {
                throw new ApplicationException( "IsValid content is blank." );
            }

            return ServiceAgent.ExtractIsValid( primitive );
        }

        private static bool ExtractIsValid( string isValidXml )
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml( isValidXml );

            if ( StringHelper.IsEqual( doc.DocumentElement.LocalName, "isValid" ) == false )
            {
                throw new ApplicationException( "Invalid IsValid content." );
            }

            XmlNode node = doc.DocumentElement;
            if ( node == null ||
                node.InnerText == null ||
                node.InnerText.Length == 0 )
            {
                throw new ApplicationException( "Isvalid is blank." );
            }

            try
            {
                // bool.Parse accepts "True" or "false" in any case, with surrounding whitespace
                // ignored. Text such as "1" throws and is reported as invalid content.
                return bool.Parse( node.InnerText );
            }
            catch
            {
                throw new ApplicationException( "Invalid IsValid content." );
            }
        }

        /// <summary>
        /// The encrypted update reply is decrypted the same way. Blank content is an error here,
        /// while a blank reply on the plain path means no updates.
        /// </summary>
        private static IUpdatableItemCollection ExtractUpdatableComponents( string checkUpdateXml, byte[] serverSessionKey )
        {
            XmlDocument sessionDoc = new XmlDocument();
            sessionDoc.XmlResolver = null;
            sessionDoc.LoadXml( checkUpdateXml );

            XmlNode node = sessionDoc.DocumentElement.SelectSingleNode( "content" );
            if ( node == null ||
                StringHelper.IsBlank( node.InnerText ) == true )
            {
                throw new ApplicationException( "Update content is empty." );
            }

            string primitive = Encoding.Unicode.GetString( ServiceAgent.SessionSecurity.Decrypt( serverSessionKey, Convert.FromBase64String( node.InnerText ) ) );
            if ( StringHelper.IsBlank( primitive ) == true )
            {
                throw new ApplicationException( "Update content is blank." );
            }

            return ServiceAgent.ExtractUpdatableComponents( primitive );
        }

        private static IUpdatableItemCollection ExtractUpdatableComponents( string checkUpdateXml )
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml( checkUpdateXml );

            if ( StringHelper.IsEqual( doc.DocumentElement.LocalName, "updateResponse" ) == false )
            {
                throw new ApplicationException( "Invalid update content." );
            }

            // Only unqualified direct children named fileInfo are read. A response with none
            // returns null, meaning no updates.
            XmlNodeList nodeList = doc.DocumentElement.SelectNodes( "fileInfo" );
            if ( nodeList == null ||
                nodeList.Count == 0 )
            {
                return null;
            }

            IUpdatableItemCollection components = ObjectFactory.CreateUpdatableItemCollection();

            for ( int index = 0; index < nodeList.Count; index++ )
            {
                try
                {
                    IUpdatableItem item = ObjectFactory.CreateUpdatableItem();

                    // The file, version, releaseDate, length and url attributes are each required.
                    // A missing one throws and that item is quietly skipped, so the result can be
                    // an empty collection; CompleteCheckUpdate treats that the same as null.
                    item.File = nodeList[index].Attributes["file"].Value;
                    item.Version = new Version( nodeList[index].Attributes["version"].Value );
                    item.ReleaseDate = DateTime.Parse( nodeList[index].Attributes["releaseDate"].Value, CultureInfo.InvariantCulture );
                    item.Length = Convert.ToInt64( nodeList[index].Attributes["length"].Value, CultureInfo.InvariantCulture );
                    item.Url = new Uri( nodeList[index].Attributes["url"].Value );
                    try
                    {
                        // The hash is optional here; without it, CompleteDownload compares against
                        // whatever default Hash the item holds.
                        item.Hash = nodeList[index].Attributes["hash"].Value;
                    }
                    catch { }

                    components.Add( item );
                }
                catch
                {
                }
            }

            return components;
        }

        /// <summary>
        /// SignXml uses the same enveloped-signature steps as the session-key request. It is shared
        /// by every encrypted request wrapper.
        /// </summary>
        private static string SignXml( string clientPrivateKey, string cipherXml )
        {
            using ( RSACryptoServiceProvider csp = ServiceAgent.CreateCSP( clientPrivateKey ) )
            {
                XmlDocument signDoc = new XmlDocument();
                signDoc.LoadXml( cipherXml );
                SignedXml signedXml = new SignedXml( signDoc );
                signedXml.SigningKey = csp;
                signedXml.SignedInfo.CanonicalizationMethod = "http://www.w3.org/TR/2001/REC-xml-c14n-20010315";
                Reference reference = new Reference( String.Empty );
                reference.AddTransform( new XmlDsigEnvelopedSignatureTransform( false ) );
                signedXml.AddReference( reference );
                signedXml.ComputeSignature();
                XmlElement xmlSignature = signedXml.GetXml();
                signDoc.DocumentElement.AppendChild( xmlSignature );
                return signDoc.OuterXml;
            }
        }

        /// <summary>
        /// Smartly populates an UpdateableComponents object.
        /// </summary>
        /// <param name="pattern">Filter criteria, e.g., *.exe or *.dll.</param>
        /// <param name="components">UpdatableComponents object to populate.</param>
        private static void PopulateUpdateableComponents( string pattern, IUpdatableItemCollection components )
        {
            // Only the top level of the application folder is scanned, because Directory.GetFiles
            // is called without a recursion option.
            string[] files = Directory.GetFiles( AppSetting.ApplicationPath, pattern );
            if ( files != null && files.Length > 0 )
            {
                for ( int index = 0; index < files.Length; index++ )
                {
                    // Win32Lib.dll is not reported as an updatable component.
                    if ( StringHelper.IsEqual( Path.GetFileName( files[index] ), "Win32Lib.dll" ) == true )
                    {
                        continue;
                    }

                    try
                    {
                        // Assembly.LoadFile loads each candidate into the process. A file that is
                        // not a managed assembly throws, is logged, and is skipped.
                        Assembly assembly = Assembly.LoadFile( files[index] );
                        Attribute attr = null;

                        try
                        {
                            attr = Attribute.GetCustomAttribute( assembly, typeof( UpdatableFileAttribute ), false );
                        }
                        catch {}

                        UpdatableFileAttribute uattr = attr as UpdatableFileAttribute;
                        // An assembly marked with UpdatableFileAttribute is reported with the
                        // attribute's release date. Without the attribute, only the three named
                        // files are reported, with DateTime.MinValue as their date, and every
                        // other assembly is ignored.
                        if ( uattr != null )
                        {
                            IUpdatableItem item = ObjectFactory.CreateUpdatableItem();
                            item.File = Path.GetFileName( files[index] );
                            item.Version = assembly.GetName().Version.Clone() as Version;
                            item.ReleaseDate = uattr.ReleaseDate;
                            components.Add( item );
                        }
                        else
                        {
                            // Update AppStarter.exe, XpControls.dll, and Resource.dll specifically
                            string filename = Path.GetFileName( files[index] );
                            if ( StringHelper.IsEqual( filename, "AppStarter.exe" ) == true ||
                                StringHelper.IsEqual( filename, "XpControls.dll" ) == true ||
                                StringHelper.IsEqual( filename, "Resource.dll" ) == true )
                            {
                                IUpdatableItem item = ObjectFactory.CreateUpdatableItem();
                                item.File = Path.GetFileName( filename );
                                item.Version = assembly.GetName().Version.Clone() as Version;
                                item.ReleaseDate = DateTime.MinValue;
                                components.Add( item );
                            }
                        }
                    }
                    catch ( Exception ex )
                    {
                        DebugLogger.WriteException( ex );
                    }
                }
            }
        }

        /// <summary>
        /// The code element is searched for anywhere in the fault detail, in the service namespace.
        /// A missing element gives errorEmpty, and a non-numeric value is logged and also gives
        /// errorEmpty. A number outside the enum still casts, but it matches none of the cases that
        /// callers test.
        /// </summary>
        private static ErrorCodes GetSoapExceptionCode( SoapException exception )
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml( exception.Detail.OuterXml );

            XmlNamespaceManager nsmgr = new XmlNamespaceManager( doc.NameTable );
            nsmgr.AddNamespace( "errorNS", SERVICE_NAMESPACE );

            XmlNode node = doc.DocumentElement.SelectSingleNode( "//errorNS:error/errorNS:code", nsmgr );
            if ( node == null )
            {
                return ErrorCodes.errorEmpty;
            }

            ErrorCodes code = ErrorCodes.errorEmpty;
            try
            {
                return ( ErrorCodes )Int32.Parse( node.InnerText, CultureInfo.InvariantCulture );
            }
            catch ( Exception ex )
            {
                DebugLogger.WriteException( ex );
            }

            return code;
        }

        /// <summary>
        /// Like the code lookup, the message is taken from anywhere in the detail. An empty string
        /// is returned when the message element is missing.
        /// </summary>
        private static string GetSoapExceptionMessage( SoapException exception )
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml( exception.Detail.OuterXml );

            XmlNamespaceManager nsmgr = new XmlNamespaceManager( doc.NameTable );
            nsmgr.AddNamespace( "errorNS", SERVICE_NAMESPACE );

            XmlNode node = doc.DocumentElement.SelectSingleNode( "//errorNS:error/errorNS:message", nsmgr );
            if ( node != null )
            {
                return node.InnerText;
            }

            return String.Empty;
        }

        private static ProductServiceProxy CreateProxy()
        {
            ProductServiceProxy proxy = new ProductServiceProxy();
            proxy.Url = Setting.Instance.ServiceUrl;
            // The timeout is in milliseconds: 60000 plus 30000 gives 90000, or 90 seconds.
            proxy.Timeout = ( 1000 * 60 ) + ( 1000 * 30 ); //1.5 mins
            proxy.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1)";
            proxy.CookieContainer = new CookieContainer();
            proxy.Credentials = CredentialCache.DefaultCredentials;

            UserPreference userPref = AppSetting.Instance.UserPreference;
            if ( userPref.UseProxy == true &&
                StringHelper.ToLower( Setting.Instance.ServiceUrl ).IndexOf( "https:" ) < 0 )
            {
                string proxyServer = userPref.ProxyServer;
                if ( StringHelper.ToLower( proxyServer ).StartsWith( "http://" ) == false )
                {
                    proxyServer = "http://" + userPref.ProxyServer;
                }

                proxy.Proxy = new WebProxy( proxyServer, userPref.ProxyPort );
            }

            return proxy;
        }

        /// <summary>
        /// Whether or not to use secure method in activation/license reconciliation process.
        /// </summary>
        /// <returns>
        /// Whether or not to use the secure method.
        /// </returns>
        private static bool ShouldUseSecureMethod()
        {
            // The && short-circuit means no RSA provider is even attempted when the OS lacks
            // high-encryption support.
            return ( ServiceAgent.HasHighEncryptionSupport() == true && ServiceAgent.CanCreateCSP() == true );
        }

        /// <summary>
        /// Determines whether there is a valid internet connection or not
        /// </summary>
        /// <returns></returns>
        private static bool HasInternetConnection()
        {
            // InternetGetConnectedState returns flags that describe the connection. Any of the six
            // known bits, including offline mode and RAS merely installed, sets the result to
            // true; the API's own return value stands only when none of them is set. The order of
            // the tests decides only which trace line is written. An exception, such as the DLL
            // failing to load, is logged and gives false.
            bool isConnected = false;

            try
            {
                System.Int32 dwFlags;
                isConnected = ServiceAgent.SafeNativeMethods.InternetGetConnectedState( out dwFlags, 0 );

                if ( ( dwFlags & SafeNativeMethods.INTERNET_CONNECTION_LAN ) == SafeNativeMethods.INTERNET_CONNECTION_LAN )
                {
                    DebugLogger.WriteTrace( "Local system uses a local area network to connect to the Internet. isConnected: " + StringHelper.Convert( isConnected ) );
                    isConnected = true;
                }
                else if ( ( dwFlags & SafeNativeMethods.INTERNET_CONNECTION_MODEM ) == SafeNativeMethods.INTERNET_CONNECTION_MODEM )
                {
                    DebugLogger.WriteTrace( "Local system uses a modem to connect to the Internet. isConnected: " + StringHelper.Convert( isConnected ) );
                    isConnected = true;
                }
                else if ( ( dwFlags & SafeNativeMethods.INTERNET_CONNECTION_PROXY ) == SafeNativeMethods.INTERNET_CONNECTION_PROXY )
                {
                    DebugLogger.WriteTrace( "Local system uses a proxy server to connect to the Internet. isConnected: " + StringHelper.Convert( isConnected ) );
                    isConnected = true;
                }
                else if ( ( dwFlags & SafeNativeMethods.INTERNET_CONNECTION_CONFIGURED ) == SafeNativeMethods.INTERNET_CONNECTION_CONFIGURED )
                {
                    DebugLogger.WriteTrace( "Local system has a valid connection to the Internet, but it might or might not be currently connected. isConnected: " + StringHelper.Convert( isConnected ) );
                    isConnected = true;
                }
                else if ( ( dwFlags & SafeNativeMethods.INTERNET_RAS_INSTALLED ) == SafeNativeMethods.INTERNET_RAS_INSTALLED )
                {
                    DebugLogger.WriteTrace( "Local system has RAS installed. isConnected: " + StringHelper.Convert( isConnected ) );
                    isConnected = true;
                }
                else if ( ( dwFlags & SafeNativeMethods.INTERNET_CONNECTION_OFFLINE ) == SafeNativeMethods.INTERNET_CONNECTION_OFFLINE )
                {
                    DebugLogger.WriteTrace( "Local system is in offline mode. isConnected: " + StringHelper.Convert( isConnected ) );
                    isConnected = true;
                }
                else
                {
                    DebugLogger.WriteTrace( "Unknown value returned. isConnected: " + StringHelper.Convert( isConnected ) );
                }
            }
            catch ( Exception ex )
            {
                DebugLogger.WriteException( ex );
            }

            return isConnected;
        }

        /// <summary>
        /// On the NT line, Windows XP or later qualifies, Windows 2000 needs service pack 2 or
        /// later, and NT4 needs service pack 6 or later. Any other NT version does not qualify.
        /// Outside the NT line, the required Internet Explorer must be present. For example,
        /// Windows 2000 with service pack 1 fails, so the plain exchange is used.
        /// </summary>
        private static bool HasHighEncryptionSupport()
        {
            bool supportsHighEncryption = false;

            if ( OSHelper.IsNTPlatform == true )
            {
                if ( OSHelper.IsWinXpOrHigher == true )
                {
                    supportsHighEncryption = true;
                }
                else if ( OSHelper.IsWin2000 == true )
                {
                    if ( OSHelper.HasServicePack == true &&
                        OSHelper.ServicePackVersion.Major >= MINIMUM_WIN2000_SP_VERSION )
                    {
                        supportsHighEncryption = true;
                    }
                }
                else if ( OSHelper.IsNT4 == true )
                {
                    if ( OSHelper.ServicePackVersion.Major >= MINIMUM_NT4_SP_VERSION )
                    {
                        supportsHighEncryption = true;
                    }
                }
            }
            else
            {
                if ( OSHelper.HasRequiredIE == true )
                {
                    supportsHighEncryption = true;
                }
            }

            if ( supportsHighEncryption == false )
            {
                DebugLogger.WriteWarning( "Does not have HighEncryption Support." );
            }

            return supportsHighEncryption;
        }
        #endregion Static Methods 

        #region Nested Classes

        /// <summary>
        /// These numbers match the codes the service puts in its fault detail. The code shown tests
        /// only three of them, to allow a key change, and two of them, to delete the license;
        /// errorEmpty stands for a code that was missing or could not be read.
        /// </summary>
        private enum ErrorCodes
        {
            errorEmpty = 0,
            errorInvalidArgument = 1001,
            errorEmptyToken = 1002,
            errorInvalidTokenFormat = 1003,
            errorTokenDoesNotExists = 1004,
            errorInvalidClientSignature = 1005,
            errorClientSessionKeyNotFound = 1006,
            errorActivationKeyNotFound = 1007,
            errorInvalidActivationKey = 1008,
            errorSystemInfoNotFound = 1009,
            errorInvalidSystemInfo = 1010,
            errorLicenseExpired = 1011,
            errorSystemInfoDoesNotMatch = 1012,
            errorLicenseNotActivatedYet = 1013,
            errorUnknown = 1014
        }

        /// <summary>
        /// These are the flag bits InternetGetConnectedState can set, tested one at a time by
        /// HasInternetConnection. The private constructor keeps the holder class from being
        /// created.
        /// </summary>
        private sealed class SafeNativeMethods
        {
            // Returned by InternetGetConnectedState
            // Local system uses a modem to connect to the Internet. 
            public const int INTERNET_CONNECTION_MODEM = 0x1;
            // Local system uses a local area network to connect to the Internet. 
            public const int INTERNET_CONNECTION_LAN = 0x2;
            // Local system uses a proxy server to connect to the Internet.       
            public const int INTERNET_CONNECTION_PROXY = 0x4;
            // Local system has RAS installed.     
            public const int INTERNET_RAS_INSTALLED = 0x10;
            // Local system is in offline mode.   
            public const int INTERNET_CONNECTION_OFFLINE = 0x20;
            // Local system has a valid connection to the Internet, 
            // but it might or might not be currently connected.
            public const int INTERNET_CONNECTION_CONFIGURED = 0x40;

            private SafeNativeMethods()
            {
            }

            /// <summary>
            /// Retrieves the connected state of the local system.
            /// MSDN Reference: http://msdn2.microsoft.com/en-us/library/aa384702.aspx
            /// </summary>
            /// <param name="lpdwFlags"></param>
            /// <param name="dwReserved"></param>
            /// <returns></returns>
            [DllImport( "WinINet.dll", CharSet = CharSet.Auto )]
            public static extern bool InternetGetConnectedState( out Int32 lpdwFlags, Int32 dwReserved );
        }

        /// <summary>
        /// SessionSecurity is the symmetric layer used for request parameters and reply content.
        /// Encrypt and Decrypt build the algorithm in the same way, so data encrypted by one can be
        /// read by the other with the same key.
        /// </summary>
        private sealed class SessionSecurity
        {
            #region Constructors (1) 

            private SessionSecurity()
            {
            }
            #endregion Constructors 

            #region Public Methods (3) 

            [System.Diagnostics.DebuggerStepThrough]
            public static byte[] GenerateRandomKey()
            {
                // The key that a new RijndaelManaged generates is returned. Its default size is
                // 256 bits, which is 32 bytes.
                using ( SymmetricAlgorithm transformer = new RijndaelManaged() )
                {
                    transformer.IV = new byte[transformer.IV.Length]; //All bytes are 0x0 (default);
                    return transformer.Key;
                }
            }

            [System.Diagnostics.DebuggerStepThrough]
            public static byte[] Encrypt( byte[] key, byte[] plain )
            {
                using ( SymmetricAlgorithm transformer = ServiceAgent.SessionSecurity.CreateAlgorithm( key ) )
                {
                    return ServiceAgent.SessionSecurity.ReadCryptoData( transformer.CreateEncryptor(), plain );
                }
            }

            [System.Diagnostics.DebuggerStepThrough]
            public static byte[] Decrypt( byte[] key, byte[] cipher )
            {
                using ( SymmetricAlgorithm transformer = ServiceAgent.SessionSecurity.CreateAlgorithm( key ) )
                {
                    return ServiceAgent.SessionSecurity.ReadCryptoData( transformer.CreateDecryptor(), cipher );
                }
            }
            #endregion Public Methods 

            #region Helper Methods (2) 

            [System.Diagnostics.DebuggerStepThrough]
            private static SymmetricAlgorithm CreateAlgorithm( byte[] key )
            {
                // The key must be a valid Rijndael size of 16, 24 or 32 bytes, or setting Key
                // throws CryptographicException. Every other setting stays at its default, so both
                // ends must share those defaults.
                SymmetricAlgorithm transformer = new RijndaelManaged();
                transformer.Key = key;
                transformer.IV = new byte[transformer.IV.Length]; //Default all bytes to 0x0
                return transformer;
            }

            [System.Diagnostics.DebuggerStepThrough]
            private static byte[] ReadCryptoData( ICryptoTransform transformer, byte[] data )
            {
                // Data is written through a CryptoStream into memory. FlushFinalBlock writes the
                // padded last block when encrypting, or strips the padding when decrypting. With
                // the default 16-byte block and PKCS7 padding, 40 plain bytes become 48 encrypted
                // bytes.
                using ( MemoryStream memStream = new MemoryStream() )
                {
                    using ( CryptoStream cryptoStream = new CryptoStream( memStream, transformer, CryptoStreamMode.Write ) )
                    {
                        cryptoStream.Write( data, 0, data.Length );
                        cryptoStream.FlushFinalBlock();

                        return memStream.ToArray();
                    }
                }
            }
            #endregion Helper Methods 
        }

        /// <summary>
        /// RSAKeyTransform performs RSA with PKCS#1 v1.5 padding. On Windows 2000 or later it calls
        /// the provider's own Encrypt and Decrypt. On older systems it calls CryptoAPI directly on
        /// the provider's key handle, which it reaches by reflection.
        /// </summary>
        private sealed class RSAKeyTransform
        {
            private sealed class SafeNativeMethods
            {
                private SafeNativeMethods()
                {
                }

                /// <summary>
                /// Encrypts a block of data using a public key that you specify.
                /// </summary>
                /// <param name="hKey"></param>
                /// <param name="hHash"></param>
                /// <param name="Final"></param>
                /// <param name="dwFlags"></param>
                /// <param name="pbData"></param>
                /// <param name="pdwDataLen"></param>
                /// <param name="dwBufLen"></param>
                /// <returns></returns>
                [DllImport( "Advapi32.dll", CharSet = CharSet.Auto )]
                public static extern int CryptEncrypt( IntPtr hKey, int hHash, int Final, int dwFlags, byte[] pbData, ref int pdwDataLen, int dwBufLen );

                /// <summary>
                /// Decrypts data encrypted with the CryptEncrypt function.
                /// </summary>
                /// <param name="hKey"></param>
                /// <param name="hHash"></param>
                /// <param name="Final"></param>
                /// <param name="dwFlags"></param>
                /// <param name="pbData"></param>
                /// <param name="pdwDataLen"></param>
                /// <returns></returns>
                [DllImport( "Advapi32.dll", CharSet = CharSet.Auto )]
                public static extern int CryptDecrypt( IntPtr hKey, int hHash, int Final, int dwFlags, byte[] pbData, ref int pdwDataLen );
            }

            #region Static Fields (4) 

            /// <summary>
            /// These fields are filled once by FillInfo and then shared by every instance.
            /// </summary>
            private static bool _fillInfoDone;
            private static PropertyInfo _keyProp;
            private static FieldInfo _keyField;
            private static bool _needsHack;
            #endregion Static Fields 

            #region Instance Fields (1) 

            private RSACryptoServiceProvider _csp;
            #endregion Instance Fields 

            #region Constructors (1) 

            public RSAKeyTransform( RSACryptoServiceProvider csp )
            {
                // FillInfo is called on each construction but does its work only once; the
                // provider passed in is used as it is and not disposed here.
                RSAKeyTransform.FillInfo();

                this._csp = csp;
            }
            #endregion Constructors 

            #region Instance Methods (2) 

            [System.Diagnostics.DebuggerStepThrough]
            public byte[] Encrypt( byte[] plain )
            {
                // The native path calls CryptEncrypt twice. The first call with a null buffer
                // reports the needed size in dataLength, the buffer is then allocated at that size
                // with the plain bytes at its front, and dataLength is reset to the input length
                // for the real call. With a 1024-bit key, a 32-byte session key goes into a
                // 128-byte buffer. A zero return means failure.
                if ( _needsHack == true )
                {
                    IntPtr hKey = RSAKeyTransform.GetHandle( this._csp );

                    int dataLength = plain.Length;

                    // Determine size of the encrypted string
                    RSAKeyTransform.SafeNativeMethods.CryptEncrypt( hKey, 0, 1, 0, null, ref dataLength, 0 );

                    // Prepare data
                    byte[] cipher = new byte[dataLength];
                    Array.Copy( plain, 0, cipher, 0, plain.Length );

                    dataLength = plain.Length;
                    if ( RSAKeyTransform.SafeNativeMethods.CryptEncrypt( hKey, 0, 1, 0, cipher, ref dataLength, cipher.Length ) == 0 )
                    {
                        throw new PlatformNotSupportedException();
                    }

                    // CryptoAPI returns the ciphertext little-endian, while the managed RSA
                    // provider works big-endian, so the bytes are reversed to match what the other
                    // side expects.
                    Array.Reverse( cipher ); //Yeah, endianess
                    return cipher;
                }
                else
                {
                    return this._csp.Encrypt( plain, false );
                }
            }

            [System.Diagnostics.DebuggerStepThrough]
            public byte[] Decrypt( byte[] cipher )
            {
                // The input is cloned so the caller's array is left unchanged. It is then reversed
                // to CryptoAPI's little-endian order and decrypted in place, and dataLength
                // shrinks to the plain length, which is used to cut off the result.
                if ( _needsHack == true )
                {
                    IntPtr hKey = RSAKeyTransform.GetHandle( this._csp );

                    byte[] data = (byte[])cipher.Clone();
                    Array.Reverse( data ); //Yeah, endianess
                    int dataLength = cipher.Length;

                    if ( RSAKeyTransform.SafeNativeMethods.CryptDecrypt( hKey, 0, 1, 0, data, ref dataLength ) == 0 )
                    {
                        throw new PlatformNotSupportedException();
                    }

                    byte[] plain = new byte[dataLength];
                    Array.Copy( data, 0, plain, 0, dataLength );
                    return plain;
                }
                else
                {
                    return this._csp.Decrypt( cipher, false );
                }
            }
            #endregion Instance Methods 

            #region Static Methods (2) 

            [System.Diagnostics.DebuggerStepThrough]
            private static IntPtr GetHandle( RSACryptoServiceProvider csp )
            {
                // The handle comes from whichever private member FillInfo found: the hKey property
                // if it exists, otherwise the _hKey field.
                if ( RSAKeyTransform._keyProp != null )
                {
                    return (IntPtr)RSAKeyTransform._keyProp.GetValue( csp, null );
                }
                else
                {
                    return (IntPtr)RSAKeyTransform._keyField.GetValue( csp );
                }
            }

            [System.Diagnostics.DebuggerStepThrough]
            private static void FillInfo()
            {
                // FillInfo uses double-checked locking on the nested type. The managed path is
                // chosen on Windows 2000 or later; otherwise it looks for the private hKey
                // property, then the _hKey field, and falls back to the managed path if neither
                // exists. The done flag is set last.
                if ( RSAKeyTransform._fillInfoDone == false )
                {
                    lock ( typeof( ServiceAgent.RSAKeyTransform ) )
                    {
                        if ( RSAKeyTransform._fillInfoDone == false )
                        {
                            if ( OSHelper.IsWin2000OrHigher == true )
                            {
                                RSAKeyTransform._needsHack = false;
                            }
                            else
                            {
                                RSAKeyTransform._needsHack = true;
                            }

                            if ( RSAKeyTransform._needsHack == true )
                            {
                                Type type = typeof( RSACryptoServiceProvider );
                                RSAKeyTransform._keyProp = type.GetProperty( "hKey", BindingFlags.NonPublic | BindingFlags.Instance );
                                if ( RSAKeyTransform._keyProp == null )
                                {
                                    RSAKeyTransform._keyField = type.GetField( "_hKey", BindingFlags.NonPublic | BindingFlags.Instance );
                                    if ( RSAKeyTransform._keyField == null )
                                    {
                                        RSAKeyTransform._needsHack = false;
                                    }
                                }
                            }

                            RSAKeyTransform._fillInfoDone = true;
                        }
                    }
                }
            }
            #endregion Static Methods 
        }
        #endregion

        #region Instance Fields (10)

        /// <summary>
        /// The license file lives in the application folder, and its path is worked out once when
        /// the type is first used.
        /// </summary>
        private static readonly string LicenseFile = Path.Combine( AppSetting.ApplicationPath, LICENSE_FILE );
        /// <summary>
        /// These cache fields are static, so every ServiceAgent in the process shares one license,
        /// one validity verdict and one component list.
        /// </summary>
        private static ILicenseInfo _licenseInfo;
        private static bool _validationChecked;
        private static bool _isValid;
        private static IUpdatableItemCollection _updatableComponents;

        /// <summary>
        /// Event subscribers are stored per instance and are changed only through the synchronized
        /// add and remove accessors.
        /// </summary>
        private ActivationCompleteEventHandler _activateHandler;
        private CheckUpdateCompleteEventHandler _checkUpdateHandler;
        private DownloadProgressEventHandler _downloadProgressHandler;
        private DownloadCompleteEventHandler _downloadCompleteHandler;
        private EventHandler _updatingHandler;
        private UpdateCompleteEventHandler _updateCompleteHandler;
        private EventHandler _pausedHandler;
        private EventHandler _resumedHandler;
        private EventHandler _abortHandler;

        private bool _isDisposed;
        /// <summary>
        /// _state starts at its default enum value and is changed by the operations, their
        /// completion raisers, and the two license getters.
        /// </summary>
        private EngineState _state;
        private Thread _workerThread;
        private IUpdatableItemCollection _updates;

        /// <summary>
        /// This state is used only during downloads. OnUpdateComplete resets everything except
        /// _downloader, which keeps pointing at the last transfer until the next Download.
        /// </summary>
        private string _currentFile;
        private HttpDownloader _downloader;
        private IDictionary _downloadStore;
        private bool _isRetry;
        #endregion Instance Fields 

        #region Instance constants (12) 

        private const string LICENSE_FILE = "license.bin";
        /// <summary>
        /// SERVICE_NAMESPACE is used only to find the error code and message inside SOAP fault
        /// details; the other three namespaces qualify the requests and the license XML.
        /// </summary>
        private const string SERVICE_NAMESPACE = @"https://www.productservices.example/services/";
        private const string ActivationRequestSchemaNamespace = "https://www.productservices.example/services/activationRequest.xsd";
        private const string LicenseSchemaNamespace = "https://www.productservices.example/services/license.xsd";
        private const string UpdateRequestSchemaNamespace = "https://www.productservices.example/services/updateRequest.xsd";
        /// <summary>
        /// These are the minimum service pack major versions that HasHighEncryptionSupport requires
        /// for Windows 2000 and NT4.
        /// </summary>
        private const int MINIMUM_WIN2000_SP_VERSION = 2;
        private const int MINIMUM_NT4_SP_VERSION = 6;
        /// <summary>
        /// These user-facing messages are instance fields, not constants. They are passed into
        /// completion events, or thrown as ApplicationException text from ReconcileLicense.
        /// </summary>
        private string NO_NET_CON_MSG = "Internet connection not found. If you are using any personal firewall, please ensure that it allows SpywareKill\u2122 to access the internet.";
        private string TIMEOUT_NET_CON_MSG = "Connection timeout. Unable to connect to SpywareKill\u2122 Server. Please try again later.";
        private string SERVER_ERROR_MSG = "An unexpected error has occurred in SpywareKill\u2122 Server. Please try again later. If the problem persists, contact the SpywareKill\u2122 support.";
        private string UNKNOWN_ERROR_ACTIVATION_MSG = "An unknown error has occurred while activating the license. Check the ActivationError.log file for details.";
        private string UNKNOWN_ERROR_ONLINE_UPDATE_MSG = "An unknown error has occurred while checking the update(s). Check the OnlineUpdateError.log file for details.";
        #endregion Instance constants 
    }
}
