namespace Miroria.QXDM
{
  /// <summary>
  /// Connection state as returned by the QXDM automation GetServerState().
  /// </summary>
  public enum ServerState
  {
    Disconnected = 0,
    Connecting = 1,
    Connected = 2,
    Disconnecting = 3,
    Error = 4,
    PlayingBack = 5,
  }

  /// <summary>
  /// Item type as returned by the QXDM automation item GetItemType().
  /// </summary>
  public enum ItemType
  {
    DiagTx = 0,
    DiagRx = 1,
    Event = 2,
    Log = 3,
    Message = 4,
    String = 5,
    SubsysTx = 6,
    SubsysRx = 7,
  }
}
