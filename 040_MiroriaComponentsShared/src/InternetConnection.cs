/*
 * Reports whether the machine is online. It first asks wininet's InternetGetConnectedState and,
 * only if that says no, asks the Windows Mobile Broadband COM API whether any connection is
 * activated. The fallback returns false on older Windows versions, on a null connection list and
 * on any exception. The MbnApi namespace declares the small COM interop surface the fallback uses:
 * the activation-state enum, the connection manager and the connection.
 */
using System;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Miroria.Components.Shared
{
  public static class InternetConnection
  {
    [DllImport("wininet.dll")]
    static extern bool InternetGetConnectedState(out int Description, int ReservedValue);

    public static bool IsConnectedToInternet()
    {
      bool connect = false;
      int desc;
      // The reserved argument must be 0; the flags returned in desc are not used.
      connect = InternetGetConnectedState(out desc, 0);
      if (!connect)
      {
        connect = IsMobileBroadbandConnected();
      }
      return connect;
    }

    // Verify whether Mobile broadband connection exists using MbnApi.dll.
    
    private static bool IsMobileBroadbandConnected()
    {
      try
      {
        // Mobile broadband needs Windows 6.1 or later: 5.x returns here, 6.0 returns below, and
        // 6.1 or 10.0 go on.
        if (Environment.OSVersion.Version.Major < 6)
        {
          // OS doesn't support the MbnApi.dll
          return false;
        }

        if (Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor < 1)
        {
          // OS doesn't support the MbnApi.dll
          return false;
        }

        // Creates the connection manager from its COM class ID; any failure to create it lands in
        // the catch below.
        MbnApi.IMbnConnectionManager mbnConnectionManager = (MbnApi.IMbnConnectionManager)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("BDFEE05C-4418-11DD-90ED-001C257CCFF1")));
        // The as cast yields null when the returned array is not of this element type, which is
        // handled just below.
        MbnApi.IMbnConnection[] mbnConnections = mbnConnectionManager.GetConnections() as MbnApi.IMbnConnection[];

        if (mbnConnections == null)
        {
          return false;
        }

        string profileName;
        MbnApi.MBN_ACTIVATION_STATE mbnState;

        // The first connection found in the activated state ends the search with true; the profile
        // name is read but ignored.
        foreach (MbnApi.IMbnConnection mbnConnection in mbnConnections)
        {
          mbnConnection.GetConnectionState(out mbnState, out profileName);
          if (mbnState == MbnApi.MBN_ACTIVATION_STATE.MBN_ACTIVATION_STATE_ACTIVATED)
          {
            return true;
          }
        }
      }
      catch (Exception)
      {
        return false;
      }

      return false;
    }
  }
}

namespace MbnApi
{
  [TypeIdentifier("dcbbbab6-0001-4bbb-aaee-338e368af6fa", "MbnApi.MBN_ACTIVATION_STATE")]
  [Guid("efb7c00d-bdcd-11dc-a8a8-001321f1405f")]
  public enum MBN_ACTIVATION_STATE
  {
    /// <summary>
    /// Values run from 0 to 4 in declaration order and are compared against the state returned by
    /// GetConnectionState.
    /// </summary>
    MBN_ACTIVATION_STATE_NONE,
    MBN_ACTIVATION_STATE_ACTIVATED,
    MBN_ACTIVATION_STATE_ACTIVATING,
    MBN_ACTIVATION_STATE_DEACTIVATED,
    MBN_ACTIVATION_STATE_DEACTIVATING
  };

  [ComImport]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [TypeIdentifier]
  [Guid("dcbbbab6-201d-4bbb-aaee-338e368af6fa")]
  public interface IMbnConnectionManager
  {
    /// <summary>
    /// The result is marshalled from a SAFEARRAY of IUnknown pointers whose elements are typed as
    /// IMbnConnection.
    /// </summary>
    [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN, SafeArrayUserDefinedSubType = typeof(IMbnConnection))]
    [MethodImpl(MethodImplOptions.InternalCall)]
    global::System.Array GetConnections();
  }

  [ComImport]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [TypeIdentifier]
  [Guid("dcbbbab6-200d-4bbb-aaee-338e368af6fa")]
  public interface IMbnConnection
  {
    [MethodImpl(MethodImplOptions.InternalCall)]
    void GetConnectionState(out MBN_ACTIVATION_STATE ConnectionState, [MarshalAs(UnmanagedType.BStr)] out string ProfileName);
  }
}
