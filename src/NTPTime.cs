using System;
using System.Net;
using System.Net.Sockets;
using TelraTia.Utilities.Timing;
using UnityEngine;

/// <summary>
/// Only one request runs at a time. State is kept in static fields shared between socket callbacks
/// on worker threads and Update on the main thread.
/// </summary>
public class NtpClient
{
    private const string NTP_SERVER = "2.pool.ntp.org";
    /// <summary>
    /// The server asked: the host in the NTP_SERVER environment variable and the port in NTP_PORT when they are set,
    /// else the public pool's host on the NTP port.
    /// </summary>
    private static string Server { get { return Environment.GetEnvironmentVariable("NTP_SERVER") ?? NTP_SERVER; } }
    private static int Port { get { return int.Parse(Environment.GetEnvironmentVariable("NTP_PORT") ?? "123"); } }
    /// <summary>
    /// Each timeout or failed receive uses one attempt. When the count reaches this value, the
    /// request gives up and calls onTimeout.
    /// </summary>
    private const int MAX_ATTEMPTS = 20; // Max Number of attemps before timing out

    private static System.Action<DateTime> m_OnTimeUpdated;

    private static System.Action m_OnTimeout = null;

    private static bool m_DidUpdateTime;
    private static bool m_DidFailAttempt;
    private static bool m_IsGettingHostEntry;
    private static bool m_IsUpdatingTime;

    private static byte[] m_NtpData;
    private static DateTime m_NetworkTime;

    private static Socket m_Socket;
    private static Timer m_TimeoutTimer;
    private static int m_CurrentAttempts;

    private static IPAddress[] m_Addresses;

    /// <summary>
    /// Request the internet time
    /// </summary>
    /// <param name="onComplete"></param>
    /// <param name="onTimeout"></param>
    /// <param name="timeout"></param>
    public static void RequestInternetTime(System.Action<DateTime> onComplete = null, System.Action onTimeout = null, float timeout = 0.05f)
    {
        try
        {
            // A new request is ignored while one is already in progress, and the callbacks from
            // the first call are kept.
            if (!m_IsUpdatingTime && !m_IsGettingHostEntry)
            {
                // Set flag indicating that we are updating the time form the server
                m_IsUpdatingTime = true;

                // Set miscellaneous Delegates
                m_OnTimeout = onTimeout;
                m_OnTimeUpdated = onComplete;

                // Start the timeout
                if (timeout > 0)
                {
                    if (m_TimeoutTimer == null)
                    {
                        // The timer is created only once, so the timeout value from the first call
                        // is used for all later requests.
                        m_TimeoutTimer = new Timer(timeout, false);
                        m_TimeoutTimer.m_OnDone = OnTimeoutElapsed; //  We need to subscribe to this in case the timer gets to zero ( time out )
                    }

                    // Start timer which will count down and timeout the call
                    m_TimeoutTimer.Start();
                }

                // Subscribe to any updates, this update method will handle all of the networking
                UpdateRunner.UpdateCallback -= Update;
                // Removing the handler before adding it prevents Update from being registered
                // twice when requests are repeated.
                UpdateRunner.UpdateCallback += Update;

                // Construct the NTP data
                m_NtpData = new byte[48]; // Datagram size. all values = 0
                // 0x1B is 00 011 011 in binary: no leap warning, version 3, client mode.
                m_NtpData[0] = 0x1B; // LeapIndicator = 0 | Version Number = 3 | Mode = 3 ( 0x1b )

                // Get the Host Entry
                GetHostEntryAsync(Server);
            }
        }
        catch (SocketException)
        {
            Debug.LogError("Socket Exception in Request Internet Time");
        }
    }

    /// <summary>
    /// Polling Update
    /// </summary>
    static void Update()
    {
        //
        // Check if the network time has been received, and ensure we destruct the object when the time has been updated
        // This should be called on the MAIN thread
        //
        if (m_DidUpdateTime)
        {
            // This flag is set on a socket thread and read here, so user callbacks always run on
            // the main thread.
            m_DidUpdateTime = false;
            m_IsUpdatingTime = false;
            StopTimeout();
            if (m_OnTimeUpdated != null)
            {
                m_OnTimeUpdated(m_NetworkTime);
            }
        }
        else if (m_DidFailAttempt)
        {
            // A failed receive is flagged on a socket thread and retried or given up here.
            m_DidFailAttempt = false;
            OnTimeoutElapsed();
        }
        else if (m_IsUpdatingTime)
        {
            // Count down the timeout while waiting for the internet time
            if (m_TimeoutTimer != null)
            {
                m_TimeoutTimer.Update();
            }
        }
        else
        {
            // When no request is active, this unsubscribes so Update stops polling.
            StopTimeout();
        }
    }
    #region Async Methods
    /// <summary>
    /// Use DNS class to get the correct address for the ntp server.
    /// </summary>
    public static void GetHostEntryAsync(string serverName)
    {
        m_IsGettingHostEntry = true;
        AsyncCallback callback = new AsyncCallback(OnHostEntryCallback);

        // Start asynchronous call to resolve the server name
        Dns.BeginGetHostEntry(serverName, callback, "Internet Time server querry.");
    }

    /// <summary>
    /// Important!  You MUST close or end all things that you open in a method
    /// You cannot rely on the GC to clean up your sockets, memory, etc.
    /// </summary>
    /// <param name="ar"></param>
    public static void OnHostEntryCallback(IAsyncResult ar)
    {
        m_IsGettingHostEntry = false;

        // Get the host enrty list
        var hostEntryList = Dns.EndGetHostEntry(ar);
        m_Addresses = hostEntryList.AddressList;
        // The modulo spreads retries across the resolved addresses; an empty address list would
        // fail here with a divide-by-zero.
        StartSocketFromAddress(m_Addresses[m_CurrentAttempts % m_Addresses.Length]);
    }

    /// <summary>
    /// Start the socket by passing in a list of Ip addresses
    /// </summary>
    static void StartSocket(IPAddress[] addresses)
    {
        // Using the AddressList passed into this method, since the host may not have IPv4.
        var endPoint = new IPEndPoint(addresses[0], 123);

        // Create new Socket with a Datagram(UDP) connection
        m_Socket = new Socket(
            endPoint.AddressFamily,
            SocketType.Dgram,
            ProtocolType.Udp);

        var args = new SocketAsyncEventArgs();
        args.Completed += OnSocketConnected;
        args.RemoteEndPoint = endPoint;
        // For UDP, connect only fixes the remote endpoint, so no packet is exchanged yet.
        m_Socket.ConnectAsync(args);
    }

    /// <summary>
    /// Start the socket information, passes in an Ip Address directly.
    /// </summary>
    static void StartSocketFromAddress(IPAddress address)
    {
        // Using the AddressList passed into this method, since the host may not have IPv4.
        var endPoint = new IPEndPoint(address, Port);

        // Create new Socket with a Datagram(UDP) connection
        m_Socket = new Socket(
            endPoint.AddressFamily,
            SocketType.Dgram,
            ProtocolType.Udp);

        var args = new SocketAsyncEventArgs();
        args.Completed += OnSocketConnected;
        args.RemoteEndPoint = endPoint;
        if (!m_Socket.ConnectAsync(args)) OnSocketConnected(m_Socket, args); // .NET raises no Completed when it completes at once
    }

    /// <summary>
    /// Start sending the ntp data to the ntp server
    /// </summary>
    static void OnSocketConnected(object sender, SocketAsyncEventArgs saeaArgs)
    {
        var args = new SocketAsyncEventArgs();
        args.Completed += OnSocketSend;
        // The request is sent from m_NtpData, and the same buffer receives the reply, which
        // overwrites it.
        args.SetBuffer(m_NtpData, 0, 48);
        if (!m_Socket.SendAsync(args)) OnSocketSend(m_Socket, args);
    }

    /// <summary>
    /// Start receiving the ntp data from the ntp server
    /// </summary>
    static void OnSocketSend(object sender, SocketAsyncEventArgs saeaArgs)
    {
        var args = new SocketAsyncEventArgs();
        args.Completed += OnSocketReceive;
        args.SetBuffer(m_NtpData, 0, 48);
        if (!m_Socket.ReceiveAsync(args)) OnSocketReceive(m_Socket, args);
    }

    /// <summary>
    /// Read the transmit timestamp from the received ntp data
    /// </summary>
    static void OnSocketReceive(object sender, SocketAsyncEventArgs saeaArgs)
    {
        // Check for no socket errors
        if (saeaArgs.SocketError == SocketError.Success)
        {
            // Get the seconds from the Local Server and the Milliseconds
            ulong seconds = ((ulong)m_NtpData[40] << 24) | ((ulong)m_NtpData[41] << 16) | ((ulong)m_NtpData[42] << 8) | m_NtpData[43];
            // Bytes 40-47 hold the server transmit timestamp: seconds, then the fraction in 1/2^32
            // units.
            ulong milliseconds = ((ulong)m_NtpData[44] << 24) | ((ulong)m_NtpData[45] << 16) | ((ulong)m_NtpData[46] << 8) | m_NtpData[47];

            // Get the seconds part from the NTP time into MILLISECONDS
            ulong millis = ((ulong)(seconds * 1000) + (ulong)(milliseconds * 1000) / (0x100000000L)); // In milliseconds

            // If the miliseconds were not Zero or less.
            if ((float)millis > 0f)
            {
                // Close the connection, we got our time
                m_Socket.Close();

                // Add the milliseconds to the Date Time derived from 1900
                m_NetworkTime = new DateTime(1900, 1, 1).AddMilliseconds((long)millis);

                // Client successfully got the the time from the server, no longer a need to store current attempts
                m_CurrentAttempts = 0;

                // Indicate that we did update the time
                m_DidUpdateTime = true;
            }
            else
            {
                // Log the milliseconds that were given
                UnityEngine.Debug.LogWarning("Returned milliseconds of " + millis + " when receiving NTP Time.");

                // A zero timestamp is treated the same as a timeout, so the request is retried or
                // given up.
                m_DidFailAttempt = true;
            }
        }
        else if (saeaArgs.SocketError != SocketError.OperationAborted) // not the receive that OnTimeoutElapsed aborts by closing the socket
        {
            // Print out the socket error that was received and append the current time
            UnityEngine.Debug.LogWarning("Socket Error when receiving NTP Time " + saeaArgs.SocketError + " " + m_NetworkTime);
            m_DidFailAttempt = true;
        }
    }

    static void OnTimeoutElapsed()
    {
        // we have timed out, we should only use the local time

        // Dont wanna keep trying infinitely!
        m_CurrentAttempts++;

        // If a socket was opened close it!
        if (m_Socket != null)
        {
            m_Socket.Close();
        }

        // if the attempts are lower than the max attempts
        // attempt to connect to the server again. NO INFINITE LOOPS!
        if (m_CurrentAttempts < MAX_ATTEMPTS)
        {
            // turn back on the timeout and try again
            if (m_TimeoutTimer != null)
            {
                // The timeout is restarted for every retry, so each attempt gets the full timeout
                // window.
                m_TimeoutTimer.Start();
            }

            // if we have an address list of addrresses loop through each item
            if (m_Addresses != null)
            {
                // If DNS never completed, m_Addresses is null and no new socket is started; only
                // the attempt counter advances.
                StartSocketFromAddress(m_Addresses[m_CurrentAttempts % m_Addresses.Length]);
            }
        } // We reached to many attempts to connect to the NTP server, just finish off by giving local time
        else
        {
            // Client could not use the server, we will just use the local time.
            m_IsGettingHostEntry = false;
            // Clearing this flag and the attempts lets the next RequestInternetTime call start again.
            m_IsUpdatingTime = false;
            m_CurrentAttempts = 0;
            if (m_OnTimeout != null)
            {
                m_OnTimeout();
            }
        }
    }

    static void StopTimeout()
    {
        if (m_TimeoutTimer != null)
        {
            m_TimeoutTimer.Stop();
        }

        // The timeout callback is dropped so a later request without onTimeout does not call an
        // old handler.
        m_OnTimeout = null;
        UpdateRunner.UpdateCallback -= Update;
    }
    #endregion
}
